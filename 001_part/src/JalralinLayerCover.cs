/*
 * Builds a full-screen cover once as a child of this object. The cover is a sliced sprite sized
 * from the window size and UI scale, and it is tinted translucent, made opaque or hidden. It can
 * also forward clicks to a target method and carry a box collider that catches touches meant for
 * widgets below.
 */
using UnityEngine;

public class JalralinLayerCover : MonoBehaviour {

	//////////////////////////////
	// 遮罩设置
	/////////////////////////////
	
	public Vector3 LayerPos = Vector3.zero;					 			// 遮罩层的位置 
	public bool isHaveShade = true;										// 是否需要阴影
	public bool isHaveCollision = true;									// 是否需要碰撞(屏蔽下面的点击)
	/// <summary>
	/// Sprite depth of the cover, so it can sit under widgets with a higher depth.
	/// </summary>
	public int coverDepth = -10;										// 渲染层次
	public bool isTransparency = true;									// 是否透明化
	/// <summary>
	/// Used only when isTransparency is true; otherwise the same RGB is applied fully opaque.
	/// </summary>
	public Color transparencyColor = new Color(0.0f, 0.0f, 0.004f, 0.74509805f);	// 透明化的颜色值
	
	/// <summary>
	/// Only the target and methodName of this delegate are read, and they are passed on to a
	/// UIButtonMessage.
	/// </summary>
	public EventDelegate ClickEvent = new EventDelegate ();			// 回调事件
	
    void Start() 
	{
		// An existing child with the derived name means a cover is already present, so nothing
		// more is built.
		Transform shade = transform.Find (gameObject.name + "_shadeNode");
		if(shade != null) {
			return;
		}
			
		//////////////////////
		// Create a parent object
		GameObject target = new GameObject();
		target.transform.parent = transform;
		target.name = gameObject.name + "_shadeNode";
		target.transform.localPosition = LayerPos;
		target.transform.localScale = Vector2.one;	
		// Vector2.one converts to (1,1,0), so the resulting scale is (1.5,1.5,0).
		target.transform.localScale = target.transform.localScale * 1.5f;
		// Matching the layer lets the same cameras draw the cover and hit-test it.
		target.layer = gameObject.layer;		
		
		// Calculate the dimensions based on game's anchor
		float s = TESceneManager.getUIScale ();
		// Example: a 1280x720 window at UI scale 2 gives 640x360, then the margin makes it
		// 740x460.
		Vector2 res = TESceneManager.getWinSize() / s;;
		Vector2 size = new Vector2(res.x + 100, res.y + 100);
		////////////////////////
		// UISprite
		UISprite sprite = target.AddComponent<UISprite>();
        sprite.atlas = TkGameRoot.Shared.publicAtlas;
		sprite.spriteName = "panel_zj";
		sprite.depth = coverDepth;
		sprite.type = UIBasicSprite.Type.Sliced;
		if(isTransparency == true){
			sprite.color = transparencyColor;
		} else {
			sprite.color = new Color(0.0f, 0.0f, 0.004f, 255.0f/255.0f);
		}
		sprite.SetDimensions ((int)size.x, (int)size.y);
		// Hiding only the sprite keeps the collider and click handling, so the cover can block
		// input invisibly.
		if(!isHaveShade){
			sprite.enabled = false;			
		}
		
		///////////////////////
		// 添加事件
		if(ClickEvent.target != null){

            UIButtonMessage btnmsg = target.AddComponent<UIButtonMessage>();
			btnmsg.target = ClickEvent.target.gameObject;
			btnmsg.functionName = ClickEvent.methodName;
            btnmsg.IsPlayButSound = UIButtonMessage.TruesBtn.WinClose;
		}
		
		/////////////////////
		// Add the box collider
		if(isHaveCollision){
			BoxCollider box = target.AddComponent<BoxCollider>();		
			box.size = new Vector3 (size.x, size.y, 0.0f);
			box.size = box.size;
		}		
	}
}
