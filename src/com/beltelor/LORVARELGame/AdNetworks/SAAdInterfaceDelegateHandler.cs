/*
 * Adapts the SuperAwesome ad callbacks into C# events: each interface method raises the matching
 * event with the placement id it received, and does nothing when no handler is subscribed.
 */
using System;
using SuperAwesome;

namespace com.beltelor.LORVARELGame.AdNetworks {
	class SAAdInterfaceDelegateHandler : SAAdInterface {
		public event Action<int> onAdWasShown;
		public event Action<int> onAdFailedToShow;
		public event Action<int> onAdWasClosed;
		public event Action<int> onAdWasClicked;
		public event Action<int> onAdHasIncorrectPlacement;

		/// <summary>
		/// The null check lets the SDK call back before anyone subscribes without throwing.
		/// </summary>
		public void adWasShown(int placementId) {
			if (onAdWasShown != null) onAdWasShown(placementId);
		}

		public void adFailedToShow(int placementId) {
			if (onAdFailedToShow != null) onAdFailedToShow(placementId);
		}

		public void adWasClosed(int placementId) {
			if (onAdWasClosed != null) onAdWasClosed(placementId);
		}

		public void adWasClicked(int placementId) {
			if (onAdWasClicked != null) onAdWasClicked(placementId);
		}

		public void adHasIncorrectPlacement(int placementId) {
			if (onAdHasIncorrectPlacement != null) onAdHasIncorrectPlacement(placementId);
    }
  }
}
