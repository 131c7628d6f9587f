using System;
using Assets.Code.Sounds;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Code {
  /// <summary>The part of a world that its level scenes point at (Level.worldBindingLp): the sounds of play.</summary>
  public class WorldBindingLevelPart : ScriptableObject {
    [Serializable]
    public class HitSound {
      /// <summary>The sprite of what the car hits.</summary>
      public Sprite sprite;
      public SoundInfo sound;
    }

    [Serializable]
    public class DriveSound {
      /// <summary>The sprite of the surface under the wheels.</summary>
      public Sprite sprite;
      public ContinuousSoundInfo sound;
    }

    public SoundInfo carShakeSound, customCoinSound, finishSound;
    public HitSound[] hitSoundData = new HitSound[0];
    public DriveSound[] driveSoundData = new DriveSound[0];
    public AudioMixerGroup carAudioGroup;
    /// <summary>The splash that water in this world's levels makes.</summary>
    public ParticleSystem splashParticles;

    [Header("Sound effects fade with their distance from the camera")]
    public bool useSoundEffectPlayerDistance;
    public AnimationCurve soundDistanceCurve;
    public float soundMaxDistance = 30;
  }
}
