/*
 * Relays the level-finished screen outward: the screen comes from the world binding's finish
 * prefab, and its interstitial and incentivized ad requests are republished on this forwarder's
 * own subjects, so outside code listens to the forwarder rather than to a screen instance.
 */
using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
using com.beltelor.LORVARELLib.Reactive;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Functional;
using String = System.String;
using UnityEngine;

namespace Assets.Code.Screens {
	public class LevelFinishedScreenForwarder : ScreenForwarder<LevelFinishedScreenBase> {
		protected Subject<Unit> _showInterstitial = new Subject<Unit>();
		public IObservable<Unit> showInterstitial { get { return _showInterstitial; } }
		/// <summary>
		/// Each incentivized request carries a promise of an optional bool future, which whoever
		/// handles the request completes, not this class.
		/// </summary>
		protected Subject<Promise<Option<Future<bool>>>> _showIncentivized = new Subject<Promise<Option<Future<bool>>>>();
		public IObservable<Promise<Option<Future<bool>>>> showIncentivized { get { return _showIncentivized; } }
		public override bool recordInHistory { get { return false; } }
		protected override LevelFinishedScreenBase getScreen(WorldModel world) {
			return world.binding.finishScreenPrefab;
		}
		/// <summary>
		/// Both relays are joined into one subscription handed back to the base class.
		/// </summary>
		protected override ISubscription initScreen() {
			return currentScreen.showInterstitial.subscribe(_showInterstitial.push)
				.join(currentScreen.showIncentivized.subscribe(_showIncentivized.push));
		}
		protected override String screenName { get { return "Level Finished"; } }
		public void refresh(
			LevelId levelId, LevelCompletedData data, Option<AdvancedLevelResult> advancedResult,
			Option<Tpl<GameCoinsModel, Currency.GameCoinsView>> gameCoinsTpl
		) {
			// Level results pass straight to the current screen.
			currentScreen.refresh(levelId, data, advancedResult, gameCoinsTpl);
		}
	}
}
