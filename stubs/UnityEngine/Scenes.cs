// Stand-in for the Unity engine: the scene namespace that the client's usings name (the client loads no scene through it).
namespace UnityEngine.SceneManagement { static class Namespace { } }
