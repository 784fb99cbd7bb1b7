// Stand-in for NGUI's widgets (UIRect, UIWidget, UILabel, UISprite, UITexture, ...): they keep their values; nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom }
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	Color mColor = Color.white;
	int mWidth = 100, mHeight = 100;
	public int depth;
	public Pivot pivot = Pivot.Center;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;
	public bool autoResizeBoxCollider;

	public Color color { get { return mColor; } set { mColor = value; } }
	public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int width { get { return mWidth; } set { if (mWidth != value && keepAspectRatio != AspectRatioSource.BasedOnHeight) SetDimensions(value, mHeight); } }
	public int height { get { return mHeight; } set { if (mHeight != value && keepAspectRatio != AspectRatioSource.BasedOnWidth) SetDimensions(mWidth, value); } }

	// The widget's rectangle in its own space: x, y of the lower left corner, then the size.
	public Rect localRect
	{
		get
		{
			float px = (int)pivot % 3 * 0.5f, py = 1f - (int)pivot / 3 * 0.5f;
			return new Rect(-px * mWidth, -py * mHeight, mWidth, mHeight);
		}
	}

	public void SetDimensions(int w, int h)
	{
		if (mWidth == w && mHeight == h) return;
		mWidth = w;
		mHeight = h;
		if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
		else if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
		else if (mHeight != 0) aspectRatio = mWidth / (float)mHeight;
		if (autoResizeBoxCollider)
		{
			BoxCollider box = GetComponent<BoxCollider>();
			if (box != null)
			{
				Rect r = localRect;
				box.center = new Vector3(r.center.x, r.center.y, box.center.z);
				box.size = new Vector3(mWidth, mHeight, box.size.z);
			}
		}
	}

	public virtual void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced }
	public enum Flip { Nothing, Horizontally, Vertically }

	float mFillAmount = 1f;
	public Type type = Type.Simple;
	public Flip flip = Flip.Nothing;
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UISprite : UIBasicSprite
{
	string mSpriteName = "";
	public UIAtlas atlas;
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UILabel : UIWidget
{
	public enum Effect { None }

	string mText = "";
	public Effect effectStyle = Effect.None;
	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UIAtlas : MonoBehaviour { }

public class UIWidgetContainer : MonoBehaviour { }

// Plays a sprite's frames from its atlas; the art is not here, so it holds nothing to play.
[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour { }

// Floating texts over a unit; nothing is drawn, so a text added goes nowhere.
public class HUDText : MonoBehaviour
{
	public int fontSize = 20;
	public AnimationCurve scaleCurve;

	public void Add(object obj, Color c, float stayDuration) { }
}
