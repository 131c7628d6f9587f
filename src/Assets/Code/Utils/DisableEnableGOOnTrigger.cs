/*
 * Activates or deactivates one GameObject when the car body or a wheel enters the trigger; enable
 * false, the default, hides it.
 */
using com.beltelor.LORVARELLib.Logger;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils
{
    public class DisableEnableGOOnTrigger : MonoBehaviour
    {
        public GameObject go;
        public bool enable = false;

        [UsedImplicitly]
        void Start()
        {
            if (go == null)
            {
                if (Log.isInfo) Log.info("GameObject not assigned: " + name);
                // Without a target the component removes itself at Start.
                Destroy(this);
            }
        }

        [UsedImplicitly]
        void OnTriggerEnter2D(Collider2D collision)
        {
            if (!enabled) return;
            if (collision.gameObject == null) return;
            if (collision.gameObject.layer == (int)SRLayers.Body || collision.gameObject.layer == (int)SRLayers.Wheel)
            {
                // Re-checked because the target may be destroyed after Start.
                if(go != null)
                    go.SetActive(enable);
            }
        }
    }
}
