// Stand-in for DOTween Pro's DOTweenAnimation (DG.Tweening): a tween set up on an object and replayed by its owner.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
  public class DOTweenAnimation : MonoBehaviour {
    public enum AnimationType { LocalMove, Scale, Fade }

    // Set up on the object: what moves, to where, and for how long.
    public AnimationType animationType;
    public Vector3 endValueV3;
    public float endValueFloat;
    public float duration = 1;

    public Tween tween;

    void Awake() {
      if (tween == null) CreateTween();
    }

    /// <summary>Makes a new tween from the current values, dropping the old one; it plays at once
    /// and is kept when complete so that it can be replayed.</summary>
    public void CreateTween() {
      if (tween != null) tween.killed = true;
      tween =
        animationType == AnimationType.Scale ? transform.DOScale(endValueV3, duration) :
        animationType == AnimationType.Fade ? GetComponent<Graphic>().DOFade(endValueFloat, duration) :
        transform.DOLocalMove(endValueV3, duration);
      tween.autoKill = false;
    }

    public void DORestart(bool fromHere = false) {
      if (tween == null) CreateTween();
      tween.Restart();
    }

    public void DOPlayBackwards() => tween?.playBackwards();
  }
}
