using System.Collections;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  /// <summary>The player's coins, with the button that opens the coin shop.</summary>
  public class GameCoinsView : MonoBehaviour {
    public Text amount;
    public Transform icon;
    public UIClickForwarder buyCoins;

    /// <summary>Where coins fly to when they are added.</summary>
    public Vector3 iconPosition => icon.position;

    public IObservable<Unit> onBuyCoinsClicked => buyCoins.onClick;

    /// <summary>Shows <paramref name="coins"/>, and is shown while <paramref name="visible"/>.</summary>
    public GameCoinsView init(IRxVal<int> coins, IRxVal<bool> visible) {
      coins.subscribe(c => amount.text = c.ToString());
      visible.subscribe(gameObject.SetActive);
      return this;
    }

    /// <summary>Moves <paramref name="current"/> evenly to <paramref name="target"/> over the duration, a step each frame.</summary>
    public static IEnumerator tweenCoins(RxRef<int> current, int target, Duration duration) {
      var from = current.value;
      for (var t = 0f; t < duration.seconds; t += Time.deltaTime) {
        current.value = Mathf.RoundToInt(Mathf.Lerp(from, target, t / duration.seconds));
        yield return null;
      }
      current.value = target;
    }
  }
}
