/*
 * Fills in the advanced level result: the stars, achievement texts with icons and checkmarks, the
 * run time and best time, and a new-record badge. Star reveals are staggered through the starDelay
 * counter, which showStar and the new-record timing share. After a win the buttons and
 * interstitial appear once the last reveal has passed; after a loss they appear at once. The
 * new-record tween is built once in init and replayed on each refresh.
 */
using DG.Tweening;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Forwarded {
    public class LevelFinishedScreenAdvanced : LevelFinishedScreenBase {
        private const float DELAY_BETWEEN_STARS = 0.4f;
        private const float DELAY_AFTER_LAST_STAR = 1.5f;
        private const float NEW_RECORD_DELAY = 1f;

        [SerializeField]
        private StarWithParticlesBinding star1;

        [SerializeField]
        private StarWithParticlesBinding star2;

        [SerializeField]

        private StarWithParticlesBinding star3;

        [SerializeField]
        private StarWithParticlesBinding specialStar;

        [SerializeField]
        private AchievementInfoEndLevelBinding achievement1;

        [SerializeField]
        private AchievementInfoEndLevelBinding achievement2;

        [SerializeField]
        private AchievementInfoEndLevelBinding achievement3;

        [SerializeField]
        private Text timeText;

        [SerializeField]
        private Text bestTime;

        [SerializeField]
        private Text levelLabel;

        [SerializeField]
        private Text levelFailed;

        [SerializeField]
        private Image newRecord;

        /// <summary>
        /// Counts delay slots of DELAY_BETWEEN_STARS. Each star earned now takes the next slot, as
        /// does the new-record badge.
        /// </summary>
        private int starDelay;
        private Sequence newRecordTween;

        protected override void init() {
            base.init();
            achievement3.text.text = "Perfect Run";
            // The sequence is created paused and is not auto-killed, so the same sequence can be
            // restarted on every refresh.
            newRecordTween = DOTween.Sequence().Pause().SetAutoKill(false);

            newRecordTween.AppendCallback(() => newRecord.gameObject.SetActive(true));
            // At time 0, the badge scales from 5 down to 1 and fades in from transparent, both
            // over 0.4 s.
            newRecordTween.Insert(0, newRecord.transform.DOScale(1, DELAY_BETWEEN_STARS).ChangeStartValue(Vector3.one * 5).SetEase(Ease.InQuint));
            newRecordTween.Insert(0, newRecord.DOFade(1, DELAY_BETWEEN_STARS).ChangeStartValue(new Color(0, 0, 0, 0)).SetEase(Ease.Linear));
        }

        protected override ScreenEvent onHomeClicked {
            get { return ScreenEventHomeClicked.instance; }
        }

        public override void refresh(LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult, Option<Tpl<GameCoinsModel, GameCoinsView>> gameCoinsTpl) {
            base.refresh(levelId, data, advancedResult, gameCoinsTpl);
            foreach (var a in advancedResult) {
                // Starting at 1 means the first star earned now animates after 0.4 s, not at once.
                // Without an advanced result, starDelay keeps whatever value it last had.
                starDelay = 1;
                showStar(a.star1, star1);
                showStar(a.star2, star2);
                showStar(a.star3, star3);
                showStar(a.specialStar, specialStar);
                var levelAchievments = world.binding.getAchievements(levelId);
                achievement1.text.text = levelAchievments.achievement1.description();
                achievement2.text.text = levelAchievments.achievement2.description();
                // The first and second achievements follow star2 and star3, and the perfect run
                // follows specialStar.
                setCheckmarks(achievement1, a.star2);
                setCheckmarks(achievement2, a.star3);
                setCheckmarks(achievement3, a.specialStar);
                achievement1.setIconAchievement(levelAchievments.achievement1.type);
                achievement2.setIconAchievement(levelAchievments.achievement2.type);
                achievement3.setIconPerfect();
                timeText.text = timeFormat(data.time, true);
                bestTime.text = "BEST " + timeFormat(world.bestTime(levelId), true);

                newRecord.gameObject.SetActive(false);
                if (a.newRecord) {
                    // For example, with two stars earned now, starDelay is 3 here, so the badge
                    // appears at 3 × 0.4 + 1 = 2.2 s.
                    ASync.WithDelay(starDelay * DELAY_BETWEEN_STARS + NEW_RECORD_DELAY, () => newRecordTween.Restart() );
                    starDelay++;
                }
            }

            var level = (LevelNumber) levelId;
            levelLabel.text = string.Format("Level {0}", level.value);
            levelFailed.text = string.Format("Level {0} Failed", level.value);

            if (data.won) {
                // For example, with starDelay 4, the buttons appear at 4 × 0.4 + 1.5 = 3.1 s.
                ASync.WithDelay(starDelay * DELAY_BETWEEN_STARS + DELAY_AFTER_LAST_STAR, showInterstitialAndButtons);
            }
            else {
                showInterstitialAndButtons();
            }
        }

        private static void setCheckmarks(AchievementInfoEndLevelBinding view, AdvancedLevelResult.StarState starState) {
            view.checkActive.SetActive(starState == AdvancedLevelResult.StarState.GOT_NOW);
            view.checkGotPreviously.SetActive(starState == AdvancedLevelResult.StarState.GOT_BEFORE);
        }

        /// <summary>
        /// Rounds to tenths of a second, then splits the result into minutes, seconds and tenths.
        /// For example, 83.46 becomes 835 and gives "1:23.5". Minutes are not padded.
        /// </summary>
        public static string timeFormat(float floatTime, bool tenths) {
            var time = Mathf.RoundToInt(floatTime * 10f);
            var decimals = tenths ? string.Format(".{0:D1}", time % 10) : "";
            return string.Format("{0}:{1:D2}{2}", time / 10 / 60, time / 10 % 60, decimals);
        }

        void showStar(AdvancedLevelResult.StarState starState, StarWithParticlesBinding star) {
            // A star earned before is shown at once. A star earned now starts inactive and
            // animates later in its slot.
            star.setActive(starState == AdvancedLevelResult.StarState.GOT_BEFORE);
            if (starState == AdvancedLevelResult.StarState.GOT_NOW) {
                // The post-increment uses the current slot and moves the counter on to the next
                // one.
                ASync.WithDelay(starDelay++ * DELAY_BETWEEN_STARS, star.animate);
            }
        }
    }
}
