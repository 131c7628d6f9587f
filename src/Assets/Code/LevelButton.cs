using Assets.Code.Models;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code {
  /// <summary>A level of the level select: its number, and a lock while it can't be played.</summary>
  public class LevelButton : MonoBehaviour {
    public Text label;
    public Image lockImage;
    public Image background;

    LevelId levelId;

    /// <summary>The level of each click.</summary>
    public IObservable<LevelId> onClick => gameObject.uiClick().map(_ => levelId);

    /// <summary>Levels are numbered from 1.</summary>
    protected void setLevelId(LevelId levelId) {
      this.levelId = levelId;
      label.text = (levelId.value + 1).ToString();
      name = "Level " + label.text;
    }

    public virtual void setWorld(WorldModel world, LevelId levelId) {
      setLevelId(levelId);
      if (lockImage) lockImage.gameObject.SetActive(!world.canPlayLevel(levelId));
    }
  }
}
