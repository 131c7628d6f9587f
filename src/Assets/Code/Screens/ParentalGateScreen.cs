/*
 * Guards an action behind a multiplication question. init builds six answer buttons from a
 * template, firstInit must supply the controller and dialog factory before any click, and
 * init(onSuccess) picks a question. A click leaves the screen, reports to analytics, then runs
 * onSuccess or shows a wrong-answer dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Init;
using Assets.Code.Screens.Dialog;
using Assets.Code.Screens.Factories;
using TypeSafe;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Code.Screens {
	public class ParentalGateScreen : Screen {
		[SerializeField] private GameObject grid = null;
		[SerializeField] private ParentalButton button = null;
		[SerializeField] private Text questionText = null;

		private List<ParentalButton> buttons = new List<ParentalButton>();
		private Action onSuccess;
		private int answer;
		private ScreenController sc;
		private DialogFactory dialogFactory;

		protected override void init() {
			for (int i = 0; i < 6; i++) {
				var go = Instantiate(button);
				go.transform.SetParent(grid.transform, false);
				go.gameObject.SetActive(true);
				go.onClick.subscribe(clicked);
				buttons.Add(go);
			}
			button.gameObject.SetActive(false);
		}

		void clicked(int number) {
			// Clicks count only while this screen is active.
			if (sc.active.value != this) return;
			var good = number == answer;
			analytics.report(new AE_ParentalGate(good));
			sc.back();
			if (good) onSuccess();
			else dialogFactory.createShortInfo("Wrong answer", "Close", ModalDialog.ButtonColor.ORANGE);
		}

		public void firstInit(ScreenController sc, DialogFactory dialogFactory) {
			this.sc = sc;
			this.dialogFactory = dialogFactory;
		}

		public ParentalGateScreen init(Action onSuccess) {
			this.onSuccess = onSuccess;
			randomQuestion();
			return this;
		}

		private void randomQuestion() {
			string text = "";
			// Integer Range excludes its max, so a is 5 to 9; for example, a=7 shows "7 x 5 = ?"
			// with answer 35.
			var a = Random.Range(5, 10);
			var b = 5;
			answer = a * b;
			text += a + " x " + b + " = ?";

			questionText.text = text;

			var randomIndex = Random.Range(0, buttons.Count);
			for (int i = 0; i < buttons.Count; i++) {
				// Decoys fall in 10 to 99 and may repeat or equal the answer.
				var v = Random.Range(10, 100);
				if (i == randomIndex) {
					v = answer;
				}
				buttons[i].init(v);
			}
		}
	}
}
