using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Code.Sounds {
  /// <summary>A car's own engine sound (CarSprites.customAudio): a loop that revs up while driving.</summary>
  public class CarAudio : MonoBehaviour {
    public AudioSource engine;
    public float idlePitch = 0.8f, drivingPitch = 1.3f;

    public void init(AudioMixerGroup group) {
      engine.outputAudioMixerGroup = group;
      engine.loop = true;
      if (Settings.soundsEnabled.value) engine.Play();
    }

    public void fixedUpdate(bool isDriving) { engine.pitch = isDriving ? drivingPitch : idlePitch; }
  }
}
