/*
 * Swaps time-of-day textures into a bundle's materials whenever the shared time controller
 * changes. Awake gathers the bundle's tm materials, applies the current time and subscribes to the
 * static _onChange event. OnDestroy unsubscribes and clears the textures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JalralinReLightmap : MonoBehaviour
{
    public string _assetPath;

    private List<UnityEngine.Object> _timeMaterials;

    private bool _isLoad;

    public void Awake()
    {
        if (_assetPath != null)
        {
            _timeMaterials = JalralinResLoaderManager.Shared().GetCacheAssets(_assetPath, "tm", typeof(Material));
            TimeChange(JalralinTimerMaterialCtrl.shared.TimeService);
        }
        JalralinTimerMaterialCtrl._onChange += TimeChange;
    }

    private void OnDestroy()
    {
        // The event is static, so without this the destroyed object would keep receiving calls.
        JalralinTimerMaterialCtrl._onChange -= TimeChange;
        for (int i = 0; i < _timeMaterials.Count; i++)
        {
            Material mat = (Material)_timeMaterials[i];
            string[] strs = mat.name.Split('_');
            if (((Material)_timeMaterials[i]).shader.name.StartsWith("Jalralin"))
            {
                mat.SetTexture("_LightTex", null);
            }
            else
            {
                mat.SetTexture("_MainTex", null);
            }
            
        }
        _timeMaterials.Clear();
        _timeMaterials = null;
    }


    /// <summary>
    /// Maps DayTime to bt, Dusk to hh and any other value to hy; _isLoad returns early if a call
    /// arrives while another is still running.
    /// </summary>
    public void TimeChange(JalralinTimerMaterialCtrl.tTimeService time)
    {
        if (_isLoad)
            return;
        
        _isLoad = true;
        string key = string.Empty;
        if (time == JalralinTimerMaterialCtrl.tTimeService.DayTime)
        {
            key = "bt";
        }
        else if (time == JalralinTimerMaterialCtrl.tTimeService.Dusk)
        {
            key = "hh";
        }
        else
        {
            key = "hy";
        }
        for (int i = 0; i < _timeMaterials.Count; i++)
        {
            Material mat = (Material)_timeMaterials[i];
            // The second underscore-separated part of the material name selects the texture, e.g.
            // material tm_wall at dusk gets tm_wall_hh. Shaders whose name starts with Jalralin
            // receive it as _LightTex, and all others as _MainTex.
            string[] strs = mat.name.Split('_');
            if (((Material)_timeMaterials[i]).shader.name.StartsWith("Jalralin"))
            {
                mat.SetTexture("_LightTex", null);
                mat.SetTexture("_LightTex", (Texture2D)JalralinResLoaderManager.Shared().GetCacheAsset(_assetPath, "tm_" + strs[1] + "_" + key, typeof(Texture2D)));
            }
            else
            {
                mat.SetTexture("_MainTex", null);
                mat.SetTexture("_MainTex", (Texture2D)JalralinResLoaderManager.Shared().GetCacheAsset(_assetPath, "tm_" + strs[1] + "_" + key, typeof(Texture2D)));
            }
            
        }
        _isLoad = false;
    }
}
