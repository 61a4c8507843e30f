// Stand-in for the Unity engine: the UI parts the scripts set; nothing is drawn.
namespace UnityEngine
{
    public class RectTransform
    {
        public Vector2 sizeDelta;
        public Vector2 offsetMax;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public RectTransform rectTransform = new RectTransform();
    }
}
