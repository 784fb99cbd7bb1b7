/*
 * Declares an EventBase subclass in EldaTix.Scenes built from a TESceneMagBase.SceneState.
 */
namespace EldaTix.Scenes
{
	//加载界面关闭事件
	public class LoadingFinishEvent : EventBase
	{
		public LoadingFinishEvent(TESceneMagBase.SceneState oldState)
		{
		}
	}
}
