//好友申请、礼物和赞的消息
public class FriendMeg : JalralinUICtrl
{
	public static FriendMeg sharde = null;

	public override void InstanceSelf()
	{
		sharde = this;
		this.UpdateSelf();
	}

	public override void OnDestroy()
	{
		base.OnDestroy();
		// Clears the static reference only if no newer window has replaced it.
		if (sharde == this)
		{
			sharde = null;
		}
	}
}
