// Stand-in for the Unity engine's UI components, written from how the scripts call them.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Outline : MonoBehaviour
    {
        public Color effectColor { get; set; }
    }
}
