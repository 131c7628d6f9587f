/*
 * Switches the gas refill panel between two button layouts: the free refill button alone, or the
 * buy and watch-video buttons instead.
 */
using com.beltelor.LORVARELLib.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Bindings
{
    public class GasRefillPanelBinding : MonoBehaviour
    {
        public Text timeUntilRefill;
        public UIClickForwarder freeRefill;
        public UIClickForwarder buyRefill;
        public UIClickForwarder watchVideo;
        public GameObject closeButton;

        /// <summary>
        /// The free button is always in the opposite state to the other two, so only one layout is
        /// visible at a time.
        /// </summary>
        public void freeRefillEnabled(bool enabled)
        {
            freeRefill.gameObject.SetActive(enabled);
            buyRefill.gameObject.SetActive(!enabled);
            watchVideo.gameObject.SetActive(!enabled);
        }
    }
}
