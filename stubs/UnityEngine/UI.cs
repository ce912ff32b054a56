// Stand-in for the Unity engine: the UI components and event interfaces the scripts use. Nothing
// is drawn; each component keeps its values for the host to read.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
        public Color color = Color.white;
    }

    public class Outline : MonoBehaviour
    {
        public Color effectColor = Color.black;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }

    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }

    public class StandaloneInputModule : MonoBehaviour { }
}

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour { }
}
