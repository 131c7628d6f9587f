/*
 * Makes the play screen lose when a collider on the car body layer enters the trigger; wheels and
 * other layers are ignored, and nothing happens with no play screen.
 */
using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Components.Interfaces;
using UnityEngine;

namespace Assets.Code.Utils
{
    public class DieOnTrigger : MonoBehaviour, IMB_OnTriggerEnter2D
    {
        public void OnTriggerEnter2D(Collider2D collision)
        {
            if (!enabled) return;
            if (collision.gameObject.layer == (int) SRLayers.Body) {
                foreach (var instance in PlayScreen.instance)
                    instance.lose();
            }
        }
    }
}
