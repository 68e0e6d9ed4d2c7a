// Stand-in for Unity's UI, events, pointer handlers and scene loading (UnityEngine.UI,
// UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.SceneManagement). The host's part plays
// touches by calling the pointer handlers and clicks through Button.onClick.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        List<UnityAction> mListeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { mListeners.Add(call); }
        public void Invoke() { foreach (var call in mListeners.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        /// <summary>Sizes come from the art, which is not drawn here.</summary>
        public void SetNativeSize() { }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene s_active;
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return s_active; }

        /// <summary>
        /// Destroys what is not kept on load, builds the scene the host registered under this name
        /// (an empty one if none), then raises sceneLoaded.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.DestroyScene();
            s_active = new Scene { name = sceneName };
            System.Action build;
            if (Engine.scenes.TryGetValue(sceneName, out build)) build();
            if (sceneLoaded != null) sceneLoaded(s_active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            s_active = new Scene();
            sceneLoaded = null;
        }
    }
}
