/*
 * Builds one button per world from a template and emits the clicked world through worldClick.
 * Every button is rebound to its world on init and on each enable. Ticks reach only the buttons
 * that are currently active. disableNoAds hides a configured set of objects.
 */
using System.Collections.Generic;
using game_general.Utils;
using System.Collections.Immutable;
using Assets.Code.Models;
using Assets.Code.Screens.Unlock;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Screens {
  public class WorldSelectScreen : Screen, IHasBuyWholeGameButton {
    [SerializeField] private GameObject grid = null;
    [SerializeField] private WorldButton button = null;
    public UIClickForwarder buyAll;
    public UIClickForwarder buyAllContent { get { return buyAll; } }
    private readonly List<WorldButton> buttons = new List<WorldButton>();

    private readonly Subject<WorldModel> _worldClick = 
      new Subject<WorldModel>();
    public Observable<WorldModel> worldClick { 
      get { return _worldClick; } 
    }

    private ImmutableArray<WorldModel> worlds;

    public void init(ImmutableArray<WorldModel> worlds) {
      this.worlds = worlds;
      for (var i = 0; i < worlds.Length; ++i) {
        var b = Instantiate(button);
        b.transform.SetParent(grid.transform, false);
        b.gameObject.SetActive(true);

        // The loop variable is copied because a for loop shares one variable across iterations;
        // capturing i directly would make every button index worlds.Length.
        var number = i;
        b.onClick.subscribe(_ => worldClicked(number));
        // Displayed numbers are 1-based, so the first world shows 1.
        b.setIndex(i + 1);

        buttons.Add(b);
      }
      button.gameObject.SetActive(false);
      refresh();
    }

    internal void OnEnable() {
      refresh();
    }

    void worldClicked(int number) {
      _worldClick.push(worlds[number]);
    }

    public void refresh() {
      // Button i belongs to world i, as built in init. This loop also re-activates any button that
      // was hidden.
      for (var i = 0; i < buttons.Count; ++i) {
        buttons[i].gameObject.SetActive(true);
        buttons[i].setWorld(worlds[i]);
      }
    }

    public override void tick() {
      foreach (WorldButton worldButton in buttons) {
        if (worldButton.gameObject.activeSelf) {
          worldButton.tick();
        }
      }
    }

    [SerializeField]
    private GameObject[] noAdsObjectsToDisable;
    
    public void disableNoAds() {
      foreach (GameObject o in noAdsObjectsToDisable) {
        o.SetActive(false);
      }
    }
  }
}
