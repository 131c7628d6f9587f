/*
 * Number button: init writes the number into the label and stores it, and Awake builds onClick as
 * a stream that maps each UI click to the stored number.
 */
using System;
using com.beltelor.LORVARELLib.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace Assets.Code
{
    public class ParentalButton : MonoBehaviour
    {
        [SerializeField]
        private Text label = null;
        private int number;

        public com.beltelor.LORVARELLib.Reactive.IObservable<int> onClick;

        public void Awake()
        {
            // map reads number when the click happens, so calling init after Awake still changes
            // what clicks emit; onClick stays null until Awake runs.
            onClick = gameObject
                .uiClick()
                .map(_ => number);
        }

        public void init(int number)
        {
            this.label.text = number.ToString();
            this.number = number;
        }
    }
}
