/*
 * Holds the world model, screen event stream, analytics and game config that a screen needs, then
 * hands the world to each IScreenElement under it. The public init stores the four values first,
 * so the protected init hook that subclasses override can already use them. It also reaches
 * inactive children. By default handleBack does not consume the back action.
 */
using System.Collections.Generic;
using Assets.Code.Configuration;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using com.beltelor.LORVARELGame.Analytics;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine.EventSystems;

namespace Assets.Code.Screens.Forwarded {
    public class ForwardedScreen : UIBehaviour {
        protected WorldModel world;
        protected IObserver<ScreenEvent> eventStream;
        protected LORVARELAnalytics analytics;
        protected GameConfigBase gameConfig;
        protected virtual void init() {}

        public void init(
            WorldModel world, IObserver<ScreenEvent> eventStream, LORVARELAnalytics analytics, GameConfigBase gameConfig
        ) {
            this.world = world;
            this.eventStream = eventStream;
            this.analytics = analytics;
            this.gameConfig = gameConfig;
            init();
            // The list is a static buffer shared by all screens. It is cleared once the loop ends,
            // so it keeps no element references between calls.
            GetComponentsInChildren(true, list);
            foreach (var e in list) {
                e.init(world);
            }
            list.Clear();
        }

        private static readonly List<IScreenElement> list = new List<IScreenElement>();

        /// <summary>
        /// Returning true will mean that screen consumed the event, false - otherwise.
        /// </summary>
        public virtual bool handleBack() { return false; }
    }
}
