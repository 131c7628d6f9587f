// Stand-in for the Unity engine's UI (UnityEngine.UI): the widgets' values and click handling; nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
  public class Graphic : UIBehaviour {
    public Color color = Color.white;
  }

  public class Text : Graphic {
    public string text = "";
  }

  public class Image : Graphic {
    public Sprite sprite;
  }

  public class RawImage : Graphic {
    public Texture texture;
  }

  public class Selectable : UIBehaviour {
    public bool interactable = true;
    public bool IsInteractable() => interactable;
  }

  public class Button : Selectable, IPointerClickHandler {
    [Serializable] public class ButtonClickedEvent : UnityEvent { }
    public ButtonClickedEvent onClick = new ButtonClickedEvent();

    public void OnPointerClick(PointerEventData eventData) {
      // Unity's Button invokes onClick only for a left-button click; this stub ignores eventData
      // and invokes it for any call.
      if (IsActive() && IsInteractable()) onClick.Invoke();
    }
  }

  public class Slider : Selectable {
    float _value;
    public float value { get => _value; set => _value = Mathf.Clamp01(value); }
  }

  public class InputField : Selectable {
    public string text = "";
  }
}

namespace UnityEngine.EventSystems {
  public class UIBehaviour : MonoBehaviour {
    protected virtual void Awake() { }
    protected virtual void OnEnable() { }
    protected virtual void Start() { }
    protected virtual void OnDisable() { }
    protected virtual void OnDestroy() { }
    protected virtual void OnRectTransformDimensionsChange() { }
    public virtual bool IsActive() => isActiveAndEnabled;
  }

  public interface IEventSystemHandler { }
  public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
  public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
  public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

  public class EventSystem : UIBehaviour {
    public static EventSystem current => Object.FindObjectOfType<EventSystem>();
  }

  public class PointerEventData {
    /// <summary>
    /// The eventSystem argument is dropped here, while Unity keeps it on the event data.
    /// </summary>
    public PointerEventData(EventSystem eventSystem) { }
  }
}

namespace UnityEngine.Events {
  public delegate void UnityAction();

  /// Runtime listeners only (no persistent ones); a clone starts with none, as in Unity.
  [Serializable]
  public class UnityEvent {
    [NonSerialized] UnityAction listeners;
    public void AddListener(UnityAction call) => listeners += call;
    public void Invoke() => listeners?.Invoke();
  }
}
