// Stand-in for the Unity engine: scene loading (one scene; loading a scene renames it and clears nothing).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool isLoaded { get { return true; } }
		public bool IsValid() { return true; }
	}
	public enum LoadSceneMode { Single, Additive }
	public static class SceneManager
	{
		public static Scene GetActiveScene() { return new Scene { name = Application.loadedLevelName, buildIndex = Application.loadedLevel }; }
		public static int sceneCount { get { return 1; } }
		public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) { Application.loadedLevelName = name; }
		public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single) { Application.loadedLevel = index; }
		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(name); return new AsyncOperation(); }
	}
}
