//领取好友体力礼物
public class FreeGiftUI : JalralinUICtrl
{
	public static FreeGiftUI shared = null;

	public override void InstanceSelf()
	{
		shared = this;
		this.UpdateSelf();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Clears the static reference only while it still points at this window.
		if (shared == this)
		{
			shared = null;
		}
	}
}
