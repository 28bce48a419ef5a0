// A plain stand-in for the Unity engine's UI: Text and Image keep what is set on them and draw nothing.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}
