/*
 * Shared base for level-select panels. Subclasses add buttons in level order and forward each
 * click through levelButtonClick. refresh rebinds every button to the world whenever the panel is
 * enabled.
 */
using System.Collections.Generic;
using Assets.Code.Models;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine.EventSystems;

namespace Assets.Code.Screens.ScreenElements {
  public abstract class LevelSelectPanelBase : UIBehaviour, IScreenElement {
    WorldModel world;
    protected readonly List<LevelButton> buttons = new List<LevelButton>();

    protected readonly Subject<LevelId> _levelButtonClick =
      new Subject<LevelId>();
    public Observable<LevelId> levelButtonClick { 
      get { return _levelButtonClick; } 
    }
    
    public void init(WorldModel world) {
      this.world = world;
    }
    
    protected override void OnEnable() {
      refresh();
    }

    protected void refresh() {
      for (var i = 0; i < buttons.Count; ++i) {
        // The level id is the button's list position, so buttons must be added in level order
        // starting at level 0.
        buttons[i].setWorld(world, new LevelId(i));
      }
    }
  }
}
