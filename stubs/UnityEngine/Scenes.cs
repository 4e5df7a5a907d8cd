// Stand-in for the Unity engine: scene loading (through Engine.sceneLoader), video and serialization names.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { Engine.RequestScene(sceneName, mode == LoadSceneMode.Additive); }
        /// <summary>
        /// Just forwards to LoadScene and returns nothing, unlike Unity, whose version returns an
        /// AsyncOperation.
        /// </summary>
        public static void LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(sceneName, mode); }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public string url;
        public void Play() { }
        public void Stop() { }
    }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : System.Attribute { }
}

namespace TMPro
{
    using UnityEngine;

    public class TMP_Text : Behaviour
    {
        string content = string.Empty;

        public string text
        {
            get { return content; }
            set
            {
                content = value ?? string.Empty;
                System.Console.WriteLine($"{gameObject.name}: {content}");
            }
        }

        public float preferredWidth => content.Length * 20f;
        public int maxVisibleCharacters = 99999;
    }
}
