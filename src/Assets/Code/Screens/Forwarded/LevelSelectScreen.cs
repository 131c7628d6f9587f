/*
 * Turns level selection into level start events. The base screen reports every level button click
 * as a start. The advanced screen instead opens an info panel for a playable level and remembers
 * that level; it reports the start only from the panel's play button. A gas refill panel pushes
 * refill events carrying the chosen mode.
 */
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using JetBrains.Annotations;
using UnityEngine;
using com.beltelor.LORVARELLib.Reactive;
using AdvancedInspector;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.ScreenElements;

namespace Assets.Code.Screens.Forwarded {
  [AdvancedInspector(true)]
  public class LevelSelectScreen : ForwardedScreen {
    [SerializeField] protected LevelSelectPanelBase levelSelectPanel;

    public virtual Observable<LevelId> levelStart => levelSelectPanel.levelButtonClick;
  }

  [AdvancedInspector(true)]
  public class LevelSelectScreenAdvanced : LevelSelectScreen, IAdvancedScreenElement {
    public LevelInfoPanelBinding levelInfoPanel;
    public GasRefillPanelBinding gasRefillPanel;
    public GameObject refillButton;

    readonly Subject<LevelId> advancedPlayClick = new Subject<LevelId>();
    LevelId selectedLevelId;

    /// <summary>
    /// Replaces the base stream, so listeners of levelStart see only play-button presses.
    /// </summary>
    public override Observable<LevelId> levelStart => advancedPlayClick;

    protected override void init() {
      hidePanels();
      levelInfoPanel.playButton.uiClick().subscribe(_ => {
        hidePanels();
        advancedPlayClick.push(selectedLevelId);
      });
      levelSelectPanel.levelButtonClick.subscribe(levelId => {
        // Levels that the world says cannot be played are ignored.
        if (world.canPlayLevel(levelId)) {
          showLevelInfoPanel(levelId);
        }
      });
      
      levelInfoPanel.closeButton.uiClick().subscribe(_ => hidePanels());
      gasRefillPanel.closeButton.uiClick().subscribe(_ => hidePanels());

      gasRefillPanel.freeRefill.uiClick().subscribe(_ => eventStream.push(new ScreenEventRefillClicked(
        ScreenEventRefillClicked.Mode.Free
      )));
      gasRefillPanel.buyRefill.uiClick().subscribe(_ => eventStream.push(new ScreenEventRefillClicked(
        ScreenEventRefillClicked.Mode.Buy
      )));
      gasRefillPanel.watchVideo.uiClick().subscribe(_ => eventStream.push(new ScreenEventRefillClicked(
        ScreenEventRefillClicked.Mode.WatchAd
      )));

      refillButton.uiClick().subscribe(_ => showRefillPanel());
    }

    protected override void OnEnable() {
      base.OnEnable();
      hidePanels();
    }

    /// <summary>
    /// Back only closes an open panel; with no panel open it returns false without asking the base
    /// screen.
    /// </summary>
    public override bool handleBack() {
      if (levelInfoPanel.gameObject.activeSelf || gasRefillPanel.gameObject.activeSelf) {
        hidePanels();
        return true;
      }

      return false;
    }

    void hidePanels() {
      levelInfoPanel.gameObject.SetActive(false);
      hideRefillPanel();
    }

    /// <summary>
    /// Hiding both panels first keeps at most one open. selectedLevelId is the value the play
    /// button later pushes.
    /// </summary>
    public void showLevelInfoPanel(LevelId levelId) {
      hidePanels();
      selectedLevelId = levelId;
      levelInfoPanel.gameObject.SetActive(true);
      levelInfoPanel.setLevel(levelId, world);
    }

    public void showRefillPanel() {
      hidePanels();
      gasRefillPanel.gameObject.SetActive(true);
    }

    public void hideRefillPanel() {
      gasRefillPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes the refill panel as soon as current fuel reaches or passes maxFuel, even while the
    /// panel is open.
    /// </summary>
    public void initAdvanced(AdvancedGameModel model) {
      gasRefillPanel.freeRefillEnabled(model.freeRefills);
      model.currentFuel.subscribe(fuel => {
        if (fuel >= model.maxFuel) {
          hideRefillPanel();
        }
      });
    }
  }
}
