using Assets.Code.Models;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace game_general.Utils {
  /// <summary>A world of the world select: its number and name, its stars, and a lock while it is locked.</summary>
  public class WorldButton : MonoBehaviour {
    public Text number, worldName, stars;
    public GameObject lockImage;

    WorldModel world;

    public IObservable<Unit> onClick => gameObject.uiClick();

    public void setIndex(int index) => number.text = index.ToString();

    public void setWorld(WorldModel world) {
      this.world = world;
      name = worldName.text = world.name;
      stars.text = world.totalStars.value.ToString();
      tick();
    }

    /// <summary>A world unlocked for a time locks again when the time is over.</summary>
    public void tick() => lockImage.SetActive(!world.isUnlocked && !world.isUnlockedTimed);
  }
}
