// Stand-in for the Unity engine's cameras, renderers, sprites, particles, animators and audio: plain data, nothing drawn or heard.
using System;

namespace UnityEngine {
  public enum TransparencySortMode { Orthographic }

  public class Camera : Behaviour {
    public int cullingMask = -1;
    public float farClipPlane = 1000;
    public TransparencySortMode transparencySortMode;
    /// The first enabled camera tagged "MainCamera".
    public static Camera main {
      get {
        foreach (Camera c in Object.FindObjectsOfType(typeof(Camera))) if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
        return null;
      }
    }
  }

  public class Renderer : Component {
    public Material sharedMaterial;
  }

  public class SpriteRenderer : Renderer {
    public Sprite sprite;
    public Color color = Color.white;
  }

  public class Sprite : Object { }
  public class Material : Object { }
  public class Texture : Object { }
  public class Texture2D : Texture { }

  public class ParticleSystem : Component {
    public bool isPlaying { get; private set; }
    /// <summary>
    /// Each access returns a fresh, unconnected struct, so setting enabled or rate on it has no
    /// effect on this system. Unity's module writes through to the particle system.
    /// </summary>
    public EmissionModule emission => new EmissionModule();
    public float startSpeed { get; set; }

    public void Play() => Play(true);
    /// <summary>
    /// The withChildren argument is ignored and child systems stay untouched, unlike Unity, which
    /// also plays child particle systems when it is true.
    /// </summary>
    public void Play(bool withChildren) => isPlaying = true;
    public void Stop() => isPlaying = false;

    public struct EmissionModule {
      public bool enabled { get; set; }
      public MinMaxCurve rate { get; set; }
    }

    public struct MinMaxCurve {
      public float constant;
      public MinMaxCurve(float constant) { this.constant = constant; }
    }
  }

  public struct Keyframe {
    public float time, value;
  }

  /// Straight lines between the keys, held flat before the first and after the last.
  [Serializable]
  public class AnimationCurve {
    public Keyframe[] keys = new Keyframe[0];

    public float Evaluate(float time) {
      if (keys.Length == 0) return 0;
      if (time <= keys[0].time) return keys[0].value;
      for (var i = 1; i < keys.Length; i++)
        if (time <= keys[i].time) {
          Keyframe a = keys[i - 1], b = keys[i];
          return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
        }
      return keys[keys.Length - 1].value;
    }
  }

  public class Animator : Behaviour {
    public void SetTrigger(string name) { }
  }

  public class AudioClip : Object {
    public float length { get; set; }
  }

  public static class AudioListener {
    public static bool pause { get; set; }
  }

  public class AudioSource : Behaviour {
    public AudioClip clip;
    public float volume = 1, pitch = 1, time;
    public bool loop;
    public Audio.AudioMixerGroup outputAudioMixerGroup;
    public bool isPlaying { get; private set; }

    public void Play() { isPlaying = true; time = 0; }
    public void Stop() => isPlaying = false;
  }
}

namespace UnityEngine.Audio {
  public class AudioMixerGroup : Object { }
}
