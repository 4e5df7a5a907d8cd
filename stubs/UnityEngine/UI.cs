// Stand-in for the Unity engine: UnityEngine.UI components, which keep the state that scripts set.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
        public float fillAmount = 1f;
    }

    public class RawImage : Behaviour { }

    public class Toggle : Behaviour
    {
        /// <summary>
        /// Setting isOn fires no event here, unlike Unity's Toggle.
        /// </summary>
        public bool isOn;
    }
}
