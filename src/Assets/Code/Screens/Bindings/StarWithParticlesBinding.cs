using DG.Tweening;
using UnityEngine;

namespace Assets.Code.Screens.Bindings {
  /// <summary>A result star that can also appear with its animation and a burst of particles.</summary>
  public class StarWithParticlesBinding : SmallStarBinding {
    public DOTweenAnimation appearAnimation;
    public ParticleSystem particles;

    public void animate() {
      setActive(true);
      appearAnimation.DORestart();
      particles.Play();
    }
  }
}
