using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>
  /// The water splash effects: the splash and smoke objects of the main scene, and the splash
  /// particles of the world whose level is playing.
  /// </summary>
  public static class WaterSplash {
    public static GameObject splash { get; private set; }
    public static GameObject smoke { get; private set; }
    public static ParticleSystem worldParticles { get; private set; }

    public static void init(GameObject splashGo, GameObject smokeGo) {
      splash = splashGo;
      smoke = smokeGo;
    }

    public static void initWorld(ParticleSystem splashParticles) {
      worldParticles = splashParticles;
    }
  }
}
