/*
 * Picks a lightmap texture for the current time of day and applies it to a fixed set of materials.
 * Awake reads the shared controller's TimeService and fetches lt_hy at night, lt_hh at dusk and
 * lt_bt otherwise, from the cached bundle named by assetName. Change writes that texture into
 * _LightTex of each listed material. OnDestroy clears that slot and unloads unused assets.
 */
using UnityEngine.Rendering;
using UnityEngine;

public class JalralinMatTimer : MonoBehaviour {

    public Material[] lightmapMaterials;
    public string assetName;
    protected Texture2D lightmap;
    public string flagName;

    void Awake()
    {
        switch (JalralinTimerMaterialCtrl.shared.TimeService)
        {
            case JalralinTimerMaterialCtrl.tTimeService.Night:
                lightmap = (Texture2D)JalralinResLoaderManager.Shared().GetCacheAsset(assetName, "lt_hy", typeof(Texture2D));
                break;
            case JalralinTimerMaterialCtrl.tTimeService.Dusk:
                lightmap = (Texture2D)JalralinResLoaderManager.Shared().GetCacheAsset(assetName, "lt_hh", typeof(Texture2D));
                break;
            default:
                lightmap = (Texture2D)JalralinResLoaderManager.Shared().GetCacheAsset(assetName, "lt_bt", typeof(Texture2D));
                break;
        }
    }

    protected void Change(JalralinTimerMaterialCtrl.tTimeService ser)
    {
        string keyName = "_LightTex";
        switch (ser)
        {
            case JalralinTimerMaterialCtrl.tTimeService.DayTime:
                break;
            case JalralinTimerMaterialCtrl.tTimeService.Dusk:
                break;
            case JalralinTimerMaterialCtrl.tTimeService.Night:
                break;
        }
        foreach(Material _mat in lightmapMaterials)
        {
            _mat.SetTexture(keyName, lightmap);
        }
    }

    void OnDestroy()
    {
        string keyName = "_LightTex";
        foreach (Material _mat in lightmapMaterials)
        {
            _mat.SetTexture(keyName, null);
        }
        // Runs after the slots are cleared, so the materials no longer reference the lightmap when
        // unused assets are unloaded.
        Resources.UnloadUnusedAssets();
    }

    private void SetFloat(Material mr, string path, float num)
    {
        mr.SetFloat(path, num);
    }

    private void SetColor(Material mr, string path, Color co)
    {
        // Expects channels in 0-255, e.g. (255, 128, 0, 255) becomes (1, about 0.502, 0, 1).
        mr.SetColor(path, new Color(co.r / 255.0f, co.g / 255.0f, co.b / 255.0f, co.a / 255.0f));
    }

    private void SetMap(Material mr, string path, Texture2D tex)
    {
        mr.SetTexture(path,tex);
    }

}
