using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using UnityEngine;

namespace Assets.Code.GamePlugins {
  /// <summary>An add-on to a world's play, put on the world's prefab; each level of the world starts it with its car.</summary>
  public abstract class BaseGamePlugin : MonoBehaviour {
    public abstract void init(WorldBinding world, PlayScreen playScreen, BaseCar car);
  }
}
