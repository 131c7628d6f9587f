using UnityEngine;

namespace Assets.Code.Sounds {
  /// <summary>Plays a ContinuousSoundInfo in a loop on its object, at a volume that may change as it plays.</summary>
  public class ContinuousSoundPlayer : MonoBehaviour {
    ContinuousSoundInfo info;
    AudioSource source;

    public void init(ContinuousSoundInfo info, bool play) {
      this.info = info;
      source = gameObject.AddComponent<AudioSource>();
      source.clip = info.clip;
      source.loop = true;
      if (play) playWithVolume(1);
    }

    /// <summary>Starts the loop at <paramref name="volume"/> times the sound's own volume; silent while sounds are off.</summary>
    public void playWithVolume(float volume) {
      setVolume(volume);
      if (Settings.soundsEnabled.value) source.Play();
    }

    public void setVolume(float volume) { source.volume = info.volume * volume; }

    public void stop() { source.Stop(); }
  }
}
