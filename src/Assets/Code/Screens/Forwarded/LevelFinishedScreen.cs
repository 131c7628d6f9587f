/*
 * Counts the level time and score up from zero on a level-finished screen. refreshTimers queues
 * one linear tween per number. Each tween steps a reactive int, and the subscriptions set up in
 * init write that int into its text. Update advances every tween each frame and drops the ones
 * that are done. init also gives the win and lose images and the listed texts an outline and a
 * style from the world binding, and in the editor this is redone every frame. refreshTimers needs
 * init to have run first, because init creates the tween list.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Configuration;
using Assets.Code.Currency;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using DG.Tweening;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.UI;
using Unit = com.beltelor.LORVARELLib.Functional.Unit;

namespace Assets.Code.Screens.Forwarded {
    public abstract class LevelFinishedScreen : LevelFinishedScreenBase,
    IMB_Update
    {
        private readonly RxRef<int> timeCurrent = new RxRef<int>(0);
        private readonly RxRef<int> scoreCurrent = new RxRef<int>(0);
        [SerializeField] private Text timeText;
        [SerializeField] private Text coinsText;
        [SerializeField] private DOTweenAnimation[] stars;
        [SerializeField] private ParticleSystem[] starsParticles;
        [SerializeField] Text[] textsToModify;
        [SerializeField] Image winImage;
        [SerializeField] Image loseImage;

        protected List<LinearTweenData> numbers;

        protected override void init() {
            base.init();
            numbers = new List<LinearTweenData>();
            textOutlines(world);
            pictureOutline(world);
            timeCurrent.subscribe(v => timeText.text = string.Format("{0}s", v));
            scoreCurrent.subscribe(v => coinsText.text = v.ToString());
        }

        protected void refreshTimers(LevelCompletedData data, int score) {
            numbers.Clear();
            // Both values are zeroed before the tweens are built, because each tween works out its
            // step rate from the current value's distance to the target.
            timeCurrent.value = scoreCurrent.value = 0;
            // The time is floored to whole seconds, so 12.9 s counts up to 12.
            numbers.Add(new LinearTweenData(timeCurrent, Mathf.FloorToInt(data.time), null));
            numbers.Add(new LinearTweenData(scoreCurrent, score, null));
        }

        public virtual void Update() {
            // RemoveAll drops each tween whose update returned true, meaning it had already
            // reached its target.
            if (numbers.nonEmpty()) numbers.RemoveAll(tween => tween.update());

            // Reapplying the outlines and styles every editor frame makes changes to the style
            // bindings show up while the game runs.
            if (Application.isEditor) refreshOutlines(world);
        }

        void refreshOutlines(WorldModel world) {
            textOutlines(world);
            pictureOutline(world);
        }

        void pictureOutline(WorldModel world) {
            addOutline(world, winImage);
            addOutline(world, loseImage);
        }

        static void addOutline(WorldModel world, Image image) {
            var outline = image.gameObject.EnsureComponent<SuperOutline>();
            // Each outline is set to a distance of 7 on both axes, with 15 copies, and ignores the
            // graphic's alpha. textOutlines uses the same settings for the texts.
            outline.effectDistance = Vector2.one*7;
            outline.count = 15;
            outline.useGraphicAlpha = false;
            world.binding.levelFinishTopStyle.applyStyle(image);
        }

        void textOutlines(WorldModel world) {
            var outlines = textsToModify.map(t => t.gameObject.EnsureComponent<SuperOutline>());
            foreach (var outline in outlines) {
                outline.effectDistance = Vector2.one*7;
                outline.count = 15;
                outline.useGraphicAlpha = false;
            }
            foreach (var text in textsToModify) world.binding.levelFinishMiddleStyle.applyStyle(text);
        }

        protected override void OnEnable() {
            base.OnEnable();
            foreach (var star in stars) star.DORestart();
            foreach (var particles in starsParticles) particles.Play(true);
        }


        /// <summary>
        /// Moves an RxRef int toward a target one unit per step, so that the whole distance takes
        /// about the given duration; rate is the number of seconds per step.
        /// </summary>
        protected class LinearTweenData {
            public readonly Duration duration;
            readonly int target;
            readonly float rate;
            readonly RxRef<int> currentValue;
            readonly Option<Action> done;
            float delta;

            public LinearTweenData(RxRef<int> currentValue, int target, Duration duration, Action done = null) {
                this.currentValue = currentValue;
                this.target = target;
                this.done = F.opt(done);
                this.duration = duration;
                delta = 0;
                // For example, going from 0 to 40 over 2 s gives a rate of 0.05 s per step. With a
                // zero distance, rate goes unused, because update returns true at once.
                rate = duration.seconds/Math.Abs(currentValue.value - target);
            }

            /// <summary>
            /// If no duration is given, the tween uses a default of 2 seconds.
            /// </summary>
            public LinearTweenData(RxRef<int> currentValue, int target, Action done = null)
                : this(currentValue, target, 2.seconds(), done) {}

            public bool update() {
                // The done callback runs on the first update after the value has reached its
                // target. Returning true then lets Update remove the tween, so done runs once.
                if (currentValue.value == target) {
                    foreach (var d in done) d();
                    return true;
                }

                delta += Time.deltaTime;
                // When a frame is longer than rate, several steps happen in that frame. For
                // example, with a rate of 0.02 and deltaTime of 0.05, two steps are taken and 0.01
                // carries over.
                while (delta > rate) {
                    if (currentValue.value == target) break;
                    currentValue.value += 1*Math.Sign(target - currentValue.value);
                    delta -= rate;
                }

                return false;
            }
        }
    }
}
