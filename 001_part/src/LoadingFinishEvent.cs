namespace EldaTix.Scenes
{
	//加载界面关闭事件: 加载前的场景状态
	public class LoadingFinishEvent : EventBase
	{
		private TESceneMagBase.SceneState oldState;

		public LoadingFinishEvent(TESceneMagBase.SceneState oldState)
		{
			this.oldState = oldState;
		}

		public TESceneMagBase.SceneState OldState
		{
			get
			{
				return oldState;
			}
		}
	}
}
