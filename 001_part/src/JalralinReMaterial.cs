/*
 * Replaces this renderer's shared materials with the ones the shared time controller returns for
 * the chosen flags. When second is set, both slots are filled. Otherwise only first is applied,
 * and only if the controller exists and returns a material.
 */
using UnityEngine;

public class JalralinReMaterial : MonoBehaviour
{
    public JalralinTimerMaterialCtrl.tPublicMaterial first = JalralinTimerMaterialCtrl.tPublicMaterial.kNull;
    public JalralinTimerMaterialCtrl.tPublicMaterial second = JalralinTimerMaterialCtrl.tPublicMaterial.kNull;
    protected Renderer _render;

    void Awake()
    {
        _render = GetComponent<Renderer>();
       
        if(second != JalralinTimerMaterialCtrl.tPublicMaterial.kNull)
        {
            Material[] ms = new Material[2];
            ms[0] = JalralinTimerMaterialCtrl.shared.GetMaterialByFlag(first);
            ms[1] = JalralinTimerMaterialCtrl.shared.GetMaterialByFlag(second);
            _render.sharedMaterials = ms;
        }
        else if(JalralinTimerMaterialCtrl.shared != null)
        {
            Material m = JalralinTimerMaterialCtrl.shared.GetMaterialByFlag(first);
            if (m != null)
            {
                _render.sharedMaterial = m;
            }
        }
    }
}
