/*
 * Runs a rate-the-game prompt: a mascot with a small speech dialog appears once total play time
 * reaches a configured delay and no earlier answer is recorded. It then leads the player through
 * modal dialogs that either open the store link or collect written feedback. Play time is kept in
 * a player preference, refreshed every 60 seconds as the stored starting value plus Time.time.
 * Every public entry first calls the parameterless init, and the three-argument init later
 * supplies the store link and game config. show does nothing until that config has loaded; show
 * and hide toggle isActive, and finishHide does the actual teardown.
 */
using System;
using System.Linq;
using Assets.Code.Configuration;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.enums;
using Assets.Code.Utils;
using com.beltelor.LORVARELGame;
using com.beltelor.LORVARELGame.Configuration;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Configuration;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens {
  public class RateUs : MonoBehaviour {
    #region Public fields

    [SerializeField] GameObject mascot;
    [SerializeField] Animator mascotAnimator;
    [SerializeField] Transform mascotPosSmall;
    [SerializeField] Transform mascotPosBig;
    [SerializeField] RectTransform dialogPosSmall;

    #endregion

    /// <summary>
    /// Refreshes the stored total from getTotalPlayTime every 60 seconds, so totalTime.value can
    /// trail the live total by up to a minute between refreshes.
    /// </summary>
    public void Start() {
      init();
      ASync.EveryXSeconds(60f, () => {
        totalTime.value = getTotalPlayTime();
        return true;
      });
    }

    #region Private fields

    FloatingWindow mascotInfoWindow, mascotQuestionWindow;

    bool isActive;

    bool inited;

    bool cfgLoaded;

    IConfig underlying;

    GameConfigBase gameConfig;

    GameObjectPool<DialogBinding> pool;

    const float DELAY_BETWEEN_MASCOT_INFOS = 0.7f;

    /// <summary>
    /// Persisted total play time; init reads it once into beginTime, and after that it is only
    /// overwritten by the periodic refresh.
    /// </summary>
    PrefVal<Duration> totalTime;

    /// <summary>
    /// Animator trigger of the latest dialog step, replayed when the mascot lands at the big
    /// position.
    /// </summary>
    string lastTrigger = "";

    /// <summary>
    /// Play time saved by earlier sessions, read once in init.
    /// </summary>
    Duration beginTime;

    Duration rateUsDelay;

    /// <summary>
    /// Set once the player answers past the first question; show without forceShow stays silent
    /// while it is true.
    /// </summary>
    PrefVal<bool> completed;

    string rateUrl;

    #endregion

    /// <summary>
    /// Adds seconds since app start to the saved start value, e.g. 3600 s saved plus Time.time of
    /// 90 gives 3690 s. Using totalTime here instead of beginTime would count time twice, since
    /// totalTime is itself refreshed from this sum.
    /// </summary>
    Duration getTotalPlayTime() => beginTime + Duration.fromSeconds(Time.time);

    public void init() {
      // The inited guard makes prefs and timers set up once, even though Start, show, hide and the
      // three-argument init all call this.
      if (inited)
        return;
      inited = true;
      // closeAction serves every dialog as both a button action and the close callback, so every
      // dialog path ends in hide.
      closeAction = new ModalDialog.BA_Code(hide);
      totalTime = PrefVal.player.duration(TOTAL_TIME, new Duration(0), true);
      completed = PrefVal.player.boolean(RATE_US_COMPLETED, false, true);
      beginTime = totalTime.value;
      // The object is switched on around registering the eyes timer, which is tied to gameObject,
      // and switched off right after.
      gameObject.SetActive(true);

      // Mascot eyes animation
      ASync.EveryXSeconds(8, gameObject, () => {
        mascotAnimator.SetTrigger(MascotTriggers.eyes.ToString());
        return true;
      });

      gameObject.SetActive(false);
      mascot.setLayerRecursively(SRLayers.UI);
      mascot.SetActive(false);
    }

    #region Load

    #region Constants

    const string TOTAL_TIME = "total-time-v2";
    const string RATE_US_COMPLETED = "rate-us-completed";

    const string MASCOT_ANIM_TALK = "talk";
    const string MASCOT_ANIM_JUMP = "jump";
    const string MASCOT_ANIM_SCALE = "scale";
    const string MASCOT_ANIM_EYES = "eyes";
    const string MASCOT_ANIM_SAD = "sad";

    #endregion

    /// <summary>
    /// The pool is stored before anything else so dialogs can be built. Config-dependent setup
    /// waits for the future and is skipped entirely when there is no rate link, which leaves
    /// cfgLoaded false so show never displays.
    /// </summary>
    public void init(Future<LORVARELConfig> lorvarelConfig, GameConfigBase gameConfig, GameObjectPool<DialogBinding> pool) {
      this.pool = pool;
      init();
      lorvarelConfig.onComplete(lorvarelCfg => {
        // If there is no link do nothing
        if (string.IsNullOrEmpty(lorvarelCfg.links.rate)) return;

        rateUrl = lorvarelCfg.links.rate;
        this.gameConfig = gameConfig;
        underlying = lorvarelCfg.underlying;

        // Exceptions from onCfgLoad are caught and logged instead of escaping the completion
        // callback.
        var handler = F.doTry(onCfgLoad);
        foreach (var e in handler.exception)
          if (Log.isError) Log.error(e);
      });
    }

    /// <summary>
    /// Builds the two speech windows inside the small dialog and wires clicks on either the small
    /// mascot or the small dialog to open the question.
    /// </summary>
    void onCfgLoad() {
      cfgLoaded = true;
      rateUsDelay = gameConfig.rateUs.delayTime;

      mascotInfoWindow = makeMascotInfoWindow("Hello");
      mascotQuestionWindow = makeMascotInfoWindow("Do you like this game?");

      // rate us button hack
      mascotPosSmall.gameObject.EnsureComponent<UIEventsHack>();
      dialogPosSmall.gameObject.EnsureComponent<UIEventsHack>();
      mascotPosSmall.gameObject
        .uiClick()
        .join(dialogPosSmall.gameObject.uiClick())
        .subscribe(_ => {
          // Clicks only act while the small dialog is visible; moveMascotToBig hides it, so repeated
          // clicks do not reopen the question.
          if (dialogPosSmall.gameObject.activeSelf) {
            moveMascotToBig();
            askDoYouLike();
          }
        });

      gameObject.SetActive(false);
    }

    #endregion

    #region Dialog animations

    /// <summary>
    /// Creates a pooled window stretched to fill dialogPosSmall (anchors 0 to 1, zero size delta
    /// and offset) and leaves it hidden; animateIn decides which window shows.
    /// </summary>
    FloatingWindow makeMascotInfoWindow(string text) {
      var infoWindow = FloatingWindow.create(text, pool, Vector2.zero);
      var window = infoWindow.gameObject;
      var rectT = window.GetComponent<RectTransform>();
      rectT.SetParent(dialogPosSmall, false);
      rectT.anchorMin = Vector2.zero;
      rectT.anchorMax = Vector2.one;
      rectT.anchoredPosition = Vector2.zero;
      rectT.sizeDelta = Vector2.zero;
      window.SetActive(false);

      return infoWindow;
    }

    /// <summary>
    /// Slides the mascot 400 units left, reparents it to the big spot, slides it back to 0, then
    /// replays lastTrigger, since the trigger was set before the move finished. If the mascot is
    /// already at the big spot, only the small dialog is hidden.
    /// </summary>
    void moveMascotToBig() {
      dialogPosSmall.gameObject.SetActive(false);

      if (mascot.transform.parent != mascotPosBig) {
        DOTween
          .Sequence()
          .Append(
            mascot.transform.DOLocalMoveX(-400f, 0.5f)
          ).AppendCallback(() =>
            mascot.transform.SetParent(mascotPosBig, false)
          ).Append(
            mascot.transform.DOLocalMoveX(0, 0.5f)
          ).AppendCallback(() =>
            mascotAnimator.SetTrigger(lastTrigger)
          );
      }
    }

    void runMascotAnimation(string animation) {
      lastTrigger = animation;
      mascotAnimator.SetTrigger(animation);
    }

    /// <summary>
    /// No leads to the feedback form, Yes to the rating question.
    /// </summary>
    void askDoYouLike() {
      runMascotAnimation(MASCOT_ANIM_TALK);

      ModalDialog.run(
        "Do you like this game?",
        F.these(
          new ModalDialog.ButtonData("No", ModalDialog.ButtonColor.ORANGE, new ModalDialog.BA_Code(showForm)),
          new ModalDialog.ButtonData("Yes", ModalDialog.ButtonColor.GREEN, new ModalDialog.BA_Code(askWannaRate))
        ),
        pool, closeAction
      );
    }

    /// <summary>
    /// Completion is recorded as soon as the player says they like the game, so declining to rate
    /// still suppresses later prompts.
    /// </summary>
    void askWannaRate() {
      dialogCompleted();

      runMascotAnimation(MASCOT_ANIM_JUMP);

      ModalDialog.run(
        "Do you want to rate this game?",
        F.these(
          new ModalDialog.ButtonData("No", ModalDialog.ButtonColor.ORANGE, closeAction),
          new ModalDialog.ButtonData("Yes", ModalDialog.ButtonColor.GREEN, new ModalDialog.BA_Code(showStore))
        ),
        pool, closeAction
      );
    }

    void showForm() {
      dialogCompleted();

      runMascotAnimation(MASCOT_ANIM_SAD);

      ModalInputDialog.runInput(
        "Where can we improve?",
        "Write all your thoughts here...",
        F.these(
          new ModalInputDialog.ButtonData(new ModalDialog.ButtonCommonData("Close", ModalDialog.ButtonColor.ORANGE), _ => closeAction),
          new ModalInputDialog.ButtonData(
            new ModalDialog.ButtonCommonData("Submit", ModalDialog.ButtonColor.GREEN),
            formText => new ModalDialog.BA_Code(() => sendForm(formText))
          )
        ),
        pool,
        closeAction
      );
    }

    /// <summary>
    /// Opens the store link and shows the thank-you dialog one second later.
    /// </summary>
    void showStore() {
      Application.OpenURL(rateUrl);

      ASync.WithDelay(1, showSentRating);
    }

    void createThanksDialog() {
      runMascotAnimation(MASCOT_ANIM_SCALE);

      ModalDialog.run(
        "Thank you!",
        TheseBuilderExts.thiz(
          new ModalDialog.ButtonData("Close", ModalDialog.ButtonColor.GREEN, closeAction)
        ).t(),
        pool, closeAction, cancellable: false
      );
    }

    /// <summary>
    /// Whitespace-only feedback sends nothing but still thanks the player. A request is posted only
    /// when rate-us-form-url exists in the underlying config (the loop runs zero or one time), and
    /// the WWW object is never awaited, so its result goes unchecked.
    /// </summary>
    void sendForm(string text) {
      moveMascotToBig();

      dialogCompleted();

      text = text.Trim();
      if (text.Length > 0) {
        var url = underlying.optString("rate-us-form-url");
        foreach (var hostUrl in url) {
          var form = new WWWForm();
          form.AddField("auth_key", "AUTH_KEY_PLACEHOLDER");
          form.AddField("client_id", LORVARELGameAnalytics.clientId.value);
          form.AddField("data", $"[{LORVARELSettings.appName}] {text}");
          new WWW(hostUrl, form);
        }
      }

      createThanksDialog();
    }

    void showSentRating() {
      dialogCompleted();
      createThanksDialog();
    }

    void dialogCompleted() => completed.value = true;

    /// <summary>
    /// Slides the mascot in from 300 units left and pops the small dialog from scale 0 with an
    /// overshoot. After DELAY_BETWEEN_MASCOT_INFOS it swaps the greeting for the question and pops
    /// the dialog again from zero.
    /// </summary>
    void animateIn() {
      dialogPosSmall.transform.localScale = Vector3.zero;

      DOTween
        .Sequence()
        .Append(
          mascot.transform.DOLocalMoveX(-300f, 0.3f).From()
        ).Append(
          dialogPosSmall.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack)
        ).AppendInterval(
          DELAY_BETWEEN_MASCOT_INFOS
        ).AppendCallback(() => {
          mascotInfoWindow.gameObject.SetActive(false);
          mascotQuestionWindow.gameObject.SetActive(true);
          dialogPosSmall.transform.localScale = Vector3.zero;
        }).Append(
          DOTween.To(() => Vector3.zero, v => dialogPosSmall.transform.localScale = v, Vector3.one, 0.5f).SetEase(Ease.OutBack)
        );

    }

    #endregion

    #region Processing of clicks

    /// <summary>
    /// forceShow skips only the play-time and completion checks; the config and isActive guards
    /// still apply. Example: with delayTime of 10 minutes and 9 minutes played, a normal call
    /// returns quietly.
    /// </summary>
    public void show(bool forceShow = false) {
      try {
        init();

        if (!cfgLoaded) {
          if (Log.isDebug)
            Log.rdebug($"{nameof(RateUs)}#{nameof(show)}({nameof(forceShow)}={forceShow}) " +
                       "returning because config is not loaded yet.");
          return;
        }

        if (isActive) {
          if (Log.isDebug)
            Log.rdebug($"{nameof(RateUs)}#{nameof(show)}({nameof(forceShow)}={forceShow}) " +
                       "returning because it is already active.");
          return;
        }

        if (!forceShow) {
          if (getTotalPlayTime() < rateUsDelay) return;

          if (completed.value) return;
        }

        isActive = true;

        gameObject.SetActive(true);
        // Position is zeroed before reparenting with worldPositionStays false, which keeps local
        // values, so the mascot sits exactly at the small spot.
        mascot.transform.localPosition = Vector3.zero;
        mascot.transform.SetParent(mascotPosSmall, false);
        mascot.SetActive(true);
        dialogPosSmall.gameObject.SetActive(true);
        mascotInfoWindow.gameObject.SetActive(true);
        mascotQuestionWindow.gameObject.SetActive(false);

        animateIn();
      } catch (Exception e) {
        Log.error(e);
        hide();
      }
    }

    public void hide() {
      try {
        init();
        // A mascot at the big spot slides out first, and finishHide runs only after that.
        if (!isActive) return;

        // Move the mascot if it's not in small position but in big position.
        if (mascot.transform.parent == mascotPosBig)
          mascot.transform.DOLocalMoveX(-400f, 0.5f).OnComplete(finishHide);
        else
          finishHide();
      } catch (Exception e) {
        Log.error(e);
      }
    }

    /// <summary>
    /// Clears isActive, which is what lets show run again, then hides the mascot, both windows and
    /// the whole screen.
    /// </summary>
    void finishHide() {
      isActive = false;

      mascot.SetActive(false);
      mascotInfoWindow.gameObject.SetActive(false);
      mascotQuestionWindow.gameObject.SetActive(false);
      dialogPosSmall.gameObject.SetActive(false);

      gameObject.SetActive(false);
    }

    ModalDialog.ButtonAction closeAction;
    #endregion
  }
}
