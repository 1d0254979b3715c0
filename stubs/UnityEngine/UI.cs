// Stand-in for UnityEngine.UI (Text, Image, Button, Slider), UnityEngine.Events (UnityEvent),
// UnityEngine.EventSystems (an event system whose UI raycast finds nothing) and
// UnityEngine.SceneManagement (LoadScene asks the host's builder for the scene at the end of the frame).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        // Those the scene sets as it loads (the inspector's) run first and stay; RemoveAllListeners
        // takes only those added at run time.
        readonly List<UnityAction> persistent = new List<UnityAction>(), listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => (Engine.loading ? persistent : listeners).Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke()
        {
            // As in Unity, a listener's exception is logged and the others still run.
            foreach (UnityAction a in persistent.Concat(listeners).ToArray())
                try { a(); }
                catch (System.Exception e) { Debug.LogException(e); }
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : MonoBehaviour
    {
        float v;
        public float value { get => v; set => v = Mathf.Clamp01(value); }
    }
}

namespace UnityEngine.EventSystems
{
    public struct RaycastResult { }

    public class PointerEventData
    {
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();
        // Nothing is drawn here, so no UI element is under any point.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.pendingScene = sceneBuildIndex; }
        public static Scene GetActiveScene() => new Scene { buildIndex = Engine.activeScene };
    }
}
