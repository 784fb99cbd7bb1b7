/*
 * SynInspector rebuilds _rendersObj from the objects holding a Renderer on this object or its
 * children, clearing the list first so repeated calls don't add duplicates.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class JalralinRenderBillboard : TkBehaviour
{
    public List<GameObject> _rendersObj = new List<GameObject>();
    public override void SynInspector()
    {
        base.SynInspector();
        _rendersObj.Clear();
        Renderer[] rends = base.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < rends.Length; i++ )
        {
            _rendersObj.Add(rends[i].gameObject);
        }
    }

}
