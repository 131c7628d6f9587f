using UnityEngine;

namespace Assets.Code.Sounds {
  /// <summary>The sound a car's hit on this body makes, instead of the one its sprite maps to.</summary>
  public class SoundOnCarCollision : MonoBehaviour {
    public SoundInfo sound;
  }
}
