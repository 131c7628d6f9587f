using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Code.Sounds {
  /// <summary>A sound effect: one of its clips, picked at random, played once on an object of its own.</summary>
  public class SoundInfo : ScriptableObject {
    public AudioClip[] clips = new AudioClip[0];
    public float volume = 1;
    public AudioMixerGroup group;
    [Header("Collision sounds: by default 4 may overlap, each for 0.2 seconds")]
    public bool customDelay;
    public int maxSimultaneousSounds = 4;
    public float delayBetweenSounds = 0.2f;

    /// <summary>
    /// The source playing the sound; it is destroyed when the clip ends. It stays silent while
    /// sounds are off, or when the sound has no clip.
    /// </summary>
    public AudioSource play() {
      var source = new GameObject(name).AddComponent<AudioSource>();
      if (clips.Length > 0) source.clip = clips[Random.Range(0, clips.Length)];
      source.volume = volume;
      source.outputAudioMixerGroup = group;
      if (source.clip && Settings.soundsEnabled.value) source.Play();
      ASync.WithDelay(source.clip ? source.clip.length : 0, () => { if (source) Destroy(source.gameObject); });
      return source;
    }
  }
}
