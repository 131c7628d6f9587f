using System.Collections.Generic;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.UI {
  /// <summary>
  /// Pages side by side, the selected one in the middle. Pages next to it are
  /// SpaceBetweenSelectedAndAdjacentPages away, each further one SpaceBetweenOtherPages more.
  /// </summary>
  public class Carousel : MonoBehaviour, IMB_Start {
    public List<GameObject> elements = new List<GameObject>();

    readonly RxRef<int> _page = new RxRef<int>(0);
    float adjacentSpace, otherSpace;

    /// <summary>The selected page, from 0.</summary>
    public IObservable<int> page => _page;

    public float SpaceBetweenSelectedAndAdjacentPages { set { adjacentSpace = value; layout(); } }
    public float SpaceBetweenOtherPages { set { otherSpace = value; layout(); } }

    public void Start() => layout();

    public void nextPage() => setPage(_page.value + 1);
    public void prevPage() => setPage(_page.value - 1);

    public void setPage(int index) {
      _page.value = Mathf.Clamp(index, 0, elements.Count - 1);
      layout();
    }

    void layout() {
      for (var i = 0; i < elements.Count; i++) {
        var d = i - _page.value;
        var x = d == 0 ? 0 : System.Math.Sign(d) * (adjacentSpace + (System.Math.Abs(d) - 1) * otherSpace);
        elements[i].transform.localPosition = new Vector3(x, 0);
      }
    }
  }
}
