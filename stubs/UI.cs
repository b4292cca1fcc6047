// Stand-in for Unity's UI, event system and ad service, which are not rebuilt here.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color;
    }

    public class Image : Behaviour
    {
        public float fillAmount;
        public Color color;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        // No ad service here: it only tells where an ad would show.
        public static void Show()
        {
            System.Console.WriteLine("(an ad would show here)");
        }
    }
}
