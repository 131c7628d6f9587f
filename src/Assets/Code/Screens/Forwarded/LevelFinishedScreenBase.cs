/*
 * Base for the end-of-level result screen. It turns the screen's button clicks into screen events
 * and passes ad requests to outside subscribers through two observables. refresh shows the won or
 * lost root and hides every button. Subclasses reveal the buttons later with showButtons or
 * showInterstitialAndButtons. When revealed, the buttons grow from zero scale in two tween chains
 * that run side by side, one for the won layout and one for the lost layout.
 */
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Utils;
using AdvancedInspector;
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.Screens.Forwarded {
  public abstract class LevelFinishedScreenBase : ForwardedScreen {
    [SerializeField, FormerlySerializedAs("restart")]
    protected UIClickForwarder restartOnWin;
    [SerializeField, FormerlySerializedAs("restart2")]
    protected UIClickForwarder restartOnLose;
    [SerializeField, FormerlySerializedAs("home")]
    protected UIClickForwarder homeOnWin;
    [SerializeField, FormerlySerializedAs("home2")]
    protected UIClickForwarder homeOnLose;
    [SerializeField]
    protected UIClickForwarder next;
    [Group("Optional"), SerializeField]
    private SinusoidScale _playButtonSinScale;
    [Group("Optional"), SerializeField]
    private SinusoidScale _restart2ButtonSinScale;
    [SerializeField]
    private GameObject wonGO, lostGO;

    /// <summary>
    /// Gets one push for each showInterstitialAd call, and showInterstitial exposes it to outside
    /// subscribers.
    /// </summary>
    protected Subject<Unit> _showInterstitial = new Subject<Unit>();
    /// <summary>
    /// Carries the promise created by showIncentivizedAd to outside subscribers through
    /// showIncentivized.
    /// </summary>
    protected Subject<Promise<Option<Future<bool>>>> _showIncentivized = new Subject<Promise<Option<Future<bool>>>>();
    private Option<SinusoidScale> playButtonSinScale => F.opt(_playButtonSinScale);
    private Option<SinusoidScale> restart2ButtonSinScale => F.opt(_restart2ButtonSinScale);
    protected abstract ScreenEvent onHomeClicked { get; }

    public IObservable<Unit> showInterstitial => _showInterstitial;
    public IObservable<Promise<Option<Future<bool>>>> showIncentivized => _showIncentivized;

    protected override void init() {
      base.init();
      // Restart events come from both restart buttons and from pressing R, combined into one
      // subscription that pushes a single restart event type.
      var restartKeyPressed =
        Observable.everyFrame.filter(_ => Input.GetKeyDown(KeyCode.R));
      restartOnWin.onClick
                  .joinDiscard(restartOnLose.onClick)
                  .joinDiscard(restartKeyPressed)
                  .subscribe(_ => eventStream.push(ScreenEventRestartClicked.instance));
      next.onClick.subscribe(_ => eventStream.push(ScreenEventNextLevelClicked.instance));
      // Each subclass chooses which event home pushes; the no-coins screen, for example, pushes
      // car select.
      homeOnWin.onClick.join(homeOnLose.onClick).subscribe(_ => eventStream.push(onHomeClicked));
    }

    /// <summary>
    /// Hides every button on each refresh, so a subclass must later call showButtons or
    /// showInterstitialAndButtons, or the screen stays without buttons.
    /// </summary>
    public virtual void refresh(
      LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult,
      Option<Tpl<GameCoinsModel, Currency.GameCoinsView>> gameCoinsTpl
    ) {
      wonGO.SetActive(data.won);
      lostGO.SetActive(!data.won);
      setButtonsActive(false);
    }

    protected void showInterstitialAndButtons() {
      showInterstitialAd();
      showButtons();
    }

    protected void showInterstitialAd() => _showInterstitial.push(F.unit);

    protected void showButtons() {
      // This is the Unity check for a destroyed object. showButtons may run after a delay, by
      // which time the screen can be gone.
      if (Equals(null)) return;
      setButtonsActive(true);
    }

    protected Future<Option<Future<bool>>> showIncentivizedAd() => Future.a<Option<Future<bool>>>(
      p => _showIncentivized.push(p)
    );

    /// <summary>
    /// Hiding and showing both switch off the optional sine pulses first. This stops a pulse from
    /// fighting the scale-in tween, and stops a pulse left over from an earlier showing.
    /// </summary>
    private void setButtonsActive(bool active) {
      homeOnWin.gameObject.SetActive(active);
      homeOnLose.gameObject.SetActive(active);
      restartOnWin.gameObject.SetActive(active);
      restartOnLose.gameObject.SetActive(active);
      next.gameObject.SetActive(active);
      foreach (var sinScale in playButtonSinScale) sinScale.enabled = false;
      foreach (var sinScale in restart2ButtonSinScale) sinScale.enabled = false;
      if (active) {
        // Buttons start from zero scale so the tweens below grow them in.
        homeOnWin.transform.localScale = Vector3.zero;
        homeOnLose.transform.localScale = Vector3.zero;
        restartOnWin.transform.localScale = Vector3.zero;
        restartOnLose.transform.localScale = Vector3.zero;
        next.transform.localScale = Vector3.zero;

        // Won chain: home, restart and next each take 0.25s in turn, so next reaches full size
        // after 0.75s. Only then is the play button's pulse switched on.
        homeOnWin.transform.DOScale(Vector3.one, 0.25f).OnComplete(() =>
        restartOnWin.transform.DOScale(Vector3.one, 0.25f).OnComplete(() =>
        next.transform.DOScale(Vector3.one, 0.25f).OnComplete(() => {
          foreach (var sinScale in playButtonSinScale) {
            sinScale.enabled = true;
          }
        }).Play()).Play()).Play();
        // Lost chain runs at the same time as the won chain. Home and restart take 0.5s in total,
        // then the second restart button's pulse starts.
        homeOnLose.transform.DOScale(Vector3.one, 0.25f).OnComplete(() =>
        restartOnLose.transform.DOScale(Vector3.one, 0.25f).OnComplete(() => {
          foreach (var sinScale in restart2ButtonSinScale) {
            sinScale.enabled = true;
          }
        }).Play()).Play();
      }
    }
  }
}
