using UnityEngine;

namespace Assets.Code.Sounds {
  /// <summary>Gives an object without a sprite (a terrain) the sprite its sounds are mapped by.</summary>
  public class SpriteSoundReference : MonoBehaviour {
    public Sprite sprite;
  }
}
