using System;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>A clip and its volume, for AudioPlayer.play.</summary>
  [Serializable]
  public class Audio {
    public AudioClip clip;
    public float volume = 1;
  }

  /// <summary>A clip that fades in and out over the time it is played for; it may start anywhere in the clip and loop.</summary>
  [Serializable]
  public class AudioWithFade : Audio {
    public float fadeInDuration, fadeOutDuration;
    public bool startAtRandomAndLoop;
  }
}
