/*
 * Component that owns a model's renderer and swaps its skin texture. Init fills in the renderer
 * from the children and ToModelObj from this object when they are unset. Both skin loaders go
 * through LoadSkin, which takes a texture already cached by the resource loader and puts it on a
 * new material. LoadSkin returns false when there is no renderer, no bundle name or no cached
 * texture.
 */
using UnityEngine;

//模型: 蒙皮渲染器和换皮(按品级或时装), 皮肤贴图在包bundleName的"pj/skin<品级>"和"pj/skinEx"
public class ModelPacker : MonoBehaviour
{
	public Renderer skinRenderer;
	//镜像翻转的节点
	public GameObject ToModelObj;
	public string bundleName;

	public virtual void Init()
	{
		if (skinRenderer == null)
		{
			skinRenderer = GetComponentInChildren<Renderer>();
		}
		if (ToModelObj == null)
		{
			ToModelObj = gameObject;
		}
	}

	protected virtual void OnDestroy()
	{
	}

	public virtual bool loadSkinByLv(int lv)
	{
		// Level 3 loads the asset "pj/skin3".
		return LoadSkin("pj/skin" + lv);
	}

	public virtual bool loadExSkin()
	{
		return LoadSkin("pj/skinEx");
	}

	protected bool LoadSkin(string assetName)
	{
		if (skinRenderer == null || string.IsNullOrEmpty(bundleName))
		{
			return false;
		}
		Texture tex = (Texture)JalralinResLoaderManager.Shared().GetCacheAsset(bundleName, assetName, typeof(Texture));
		if (tex == null)
		{
			return false;
		}
		// The new material copies the current shared one, so other renderers that shared the old
		// material keep their texture.
		Material mat = skinRenderer.sharedMaterial == null ? new Material((Shader)null) : new Material(skinRenderer.sharedMaterial);
		mat.mainTexture = tex;
		skinRenderer.sharedMaterial = mat;
		return true;
	}

	public virtual void SetRenderEnabled(bool swichOn)
	{
		if (skinRenderer != null)
		{
			skinRenderer.enabled = swichOn;
		}
	}
}
