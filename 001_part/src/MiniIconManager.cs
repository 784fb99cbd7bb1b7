/*
 * Lazy singleton that puts an icon on a widget. A UITexture gets a texture loaded from Resources
 * by the path without its extension, cached under the name as given. A UISprite only gets its
 * spriteName set. The widget can then be made pixel-perfect.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

//小图标(icon/xxx.png)的加载和缓存
public class MiniIconManager
{
	private static MiniIconManager instance = null;
	public static MiniIconManager Manager()
	{
		if (instance == null)
		{
			instance = new MiniIconManager();
		}
		return instance;
	}

	private Dictionary<string, Texture> iconCache = new Dictionary<string, Texture>();

	//UITexture 换贴图, UISprite 换图片名
	public void LoadSpriteByName(string fileName, GameObject obj, bool isPixelPerfect = false)
	{
		UIBasicSprite widget = null;
		UITexture texture = obj.GetComponent<UITexture>();
		if (texture != null)
		{
			Texture tex = null;
			if (!iconCache.TryGetValue(fileName, out tex))
			{
				// "icon/a.png" becomes "icon/a", because Resources.Load takes paths without an
				// extension.
				string path = Path.ChangeExtension(fileName, null);
				tex = (Texture)Resources.Load(path, typeof(Texture));
				// The result is cached even when the load finds nothing, so a missing file is not
				// searched for again.
				iconCache.Add(fileName, tex);
			}
			texture.mainTexture = tex;
			widget = texture;
		}
		else
		{
			UISprite sprite = obj.GetComponent<UISprite>();
			if (sprite != null)
			{
				// "icon/a.png" becomes the sprite name "a", so the sprite must sit in the atlas
				// under that bare name.
				sprite.spriteName = Path.GetFileNameWithoutExtension(fileName);
				widget = sprite;
			}
		}
		if (widget != null && isPixelPerfect)
		{
			widget.MakePixelPerfect();
		}
	}
}
