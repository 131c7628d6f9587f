/*
 * Links the music toggle to the musicEnabled setting: a click flips the setting, and the toggle's
 * shown state follows the setting for as long as this component is alive.
 */
using com.beltelor.LORVARELLib.Components;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using UnityEngine.UI;
using com.beltelor.LORVARELLib.Extensions;
using Assets.Code.Screens.Events;
using Assets.Code.Screens;

namespace Assets.Code.Screens.Bindings
{
    public class MusicToggle : ToggleBinding, IMB_Start
    {

        public void Start()
        {
            uiClick.subscribe(_ => Settings.musicEnabled.value = !Settings.musicEnabled.value);
            Settings.musicEnabled.subscribeWhileAlive(this, setEnabled);
        }
    }
}
