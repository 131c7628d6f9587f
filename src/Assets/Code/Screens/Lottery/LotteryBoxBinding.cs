using Assets.Code.Screens.Bindings;
using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Screens.Lottery {
  /// <summary>A lottery box: shaking and glittering while closed, then the car that it held.</summary>
  public class LotteryBoxBinding : MonoBehaviour {
    public GameObject box;
    public DOTweenAnimation boxDoTween, boxShake;
    public ParticleSystem glitter, openingFlash, openingFlashBang;
    public Transform spinningShine;
    public CarButton carButton;
    [System.NonSerialized] public bool opened;
  }
}
