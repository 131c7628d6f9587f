// Stand-in for the maker's general library: forwards the clicks on its object as an observable.
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.beltelor.LORVARELLib.Components {
  public class UIClickForwarder : MonoBehaviour, IPointerClickHandler {
    readonly Subject<Unit> _onClick = new Subject<Unit>();
    public IObservable<Unit> onClick => _onClick;

    public void OnPointerClick(PointerEventData eventData) => _onClick.push(Unit.instance);
  }
}
