using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.LORVARELLib.Extensions;
using Assets.Code.Screens.Events;
using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Reactive;
using static Assets.Code.Settings;

namespace Assets.Code.Screens.Bindings
{
    /// <summary>
    /// One of a pair of buttons. Each sets the tilt setting to its own value when clicked.
    /// </summary>
    public class AccelerometerToggle : ToggleBinding, IMB_Start
    {
        public bool enablesAccelerometer;
        public void Start()
        {
            uiClick.subscribe(_ => accelerometerControls.value = enablesAccelerometer);
            // The XOR makes the toggle show as enabled exactly when the setting equals the value
            // this button sets.
            accelerometerControls.subscribeWhileAlive(this, b => setEnabled(b ^!enablesAccelerometer));
        }
    }
}
