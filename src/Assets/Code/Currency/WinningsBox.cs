using Assets.Code.Screens.Bindings;
using com.beltelor.LORVARELLib.Components;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  /// <summary>
  /// The reward box of the level-finished screen: closed, then open with its coins (which an ad can
  /// double) or with the car won.
  /// </summary>
  public class WinningsBox : MonoBehaviour {
    public GameObject boxClosed;
    public Image boxOpenCoins;
    public Text coinAmountText;
    public UIClickForwarder doubleCoins;
    public CarButton carButton;
    public Transform spinningShine;
    public ParticleSystem openingFlash, openingFlashBang, glitter;
    public DOTweenAnimation boxPopAnimation, doubleAdAnimation, doubleUpAnimation;
  }
}
