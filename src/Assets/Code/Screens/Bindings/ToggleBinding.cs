using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  /// <summary>A clickable that shows one of two looks, enabled or disabled.</summary>
  public class ToggleBinding : MonoBehaviour {
    public GameObject enabledLook, disabledLook;

    public IObservable<Unit> uiClick => gameObject.uiClick();

    public void setEnabled(bool enabled) {
      enabledLook.SetActive(enabled);
      disabledLook.SetActive(!enabled);
    }
  }
}
