// Stand-in for the game engine's UI, events and scene namespaces (UnityEngine.UI, .Events, .EventSystems,
// .SceneManagement): the controls the app uses, with their values and events, nothing drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => calls.ToArray().ForEach(c => c());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) => calls.ToArray().ForEach(c => c(arg0));
    }

    static class Each
    {
        internal static void ForEach<T>(this T[] items, System.Action<T> action)
        {
            foreach (var i in items)
                action(i);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 delta;
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scenes are built by the host; nothing of this is called.</summary>
    public static class SceneManager { }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Image : Graphic
    {
        public float fillAmount = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on = true;
        ToggleGroup inGroup;

        public ToggleGroup group
        {
            get => inGroup;
            set
            {
                inGroup?.toggles.Remove(this);
                inGroup = value;
                inGroup?.toggles.Add(this);
            }
        }

        public bool isOn
        {
            get => on;
            set
            {
                // The last toggle on in a group stays on unless the group allows switching off.
                if (on == value || !value && inGroup != null && !inGroup.allowSwitchOff && !inGroup.toggles.Exists(t => t != this && t.on))
                    return;
                on = value;
                if (value && inGroup != null)
                    inGroup.toggles.FindAll(t => t != this).ForEach(t => t.isOn = false);
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>Toggles of one group: switching one on switches the others off.</summary>
    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Slider : Selectable, IDragHandler
    {
        float v;
        public float value { get => v; set => v = Mathf.Clamp(value, 0f, 1f); }

        // The handle follows the pointer; the stand-in's slider is 100 units wide.
        public virtual void OnDrag(PointerEventData eventData) => value += eventData.delta.x / 100f;
    }
}
