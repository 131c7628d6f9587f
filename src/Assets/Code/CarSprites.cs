using System.Collections;
using Assets.Code.Sounds;
using UnityEngine;

namespace Assets.Code {
  /// <summary>
  /// A car's look, apart from its physics: this object rides on the car's body and each wheel part
  /// on its wheel (BaseCar.addSprites). It may bring its own engine sound.
  /// </summary>
  public class CarSprites : MonoBehaviour {
    public Transform[] wheelParts = new Transform[0];
    /// <summary>Plays instead of the play screen's engine sound when set.</summary>
    public CarAudio customAudio;

    SpriteRenderer[] renderers;
    float alpha = 1;
    Coroutine fade;

    void Awake() { renderers = GetComponentsInChildren<SpriteRenderer>(true); }

    public void attachTo(Transform body, Transform[] wheels) {
      transform.SetParent(body, false);
      transform.localPosition = Vector3.zero;
      for (var i = 0; i < wheelParts.Length; i++) {
        wheelParts[i].SetParent(wheels[i], false);
        wheelParts[i].localPosition = Vector3.zero;
      }
    }

    public void fadeOut(float time) => fadeTo(0, time);
    public void fadeIn(float time) => fadeTo(1, time);

    void fadeTo(float target, float time) {
      if (fade != null) StopCoroutine(fade);
      fade = StartCoroutine(fading(target, time));
    }

    IEnumerator fading(float target, float time) {
      var from = alpha;
      for (var t = 0f; t < time; t += Time.deltaTime) {
        setAlpha(Mathf.Lerp(from, target, t / time));
        yield return null;
      }
      setAlpha(target);
    }

    void setAlpha(float a) {
      alpha = a;
      foreach (var r in renderers) {
        var c = r.color;
        c.a = a;
        r.color = c;
      }
    }
  }
}
