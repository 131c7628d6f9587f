/*
 * Sets one behaviour's enabled flag to the configured value when the car body or a wheel enters
 * the trigger. Start removes the component if no behaviour was assigned, and optional debug
 * logging reports each change.
 */
using com.beltelor.LORVARELLib.Logger;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.Code.Utils
{
    public class DisableEnableBehaviourOnTrigger : MonoBehaviour
    {
        public bool logDebugStatements = false;
        public Behaviour behaviour;
        public bool enable;

        [UsedImplicitly]
        void Start()
        {
            if (behaviour == null)
            {
                if(Log.isInfo) Log.info("Behaviour not assigned: " + name);
                Destroy(this);
            }
        }

        [UsedImplicitly]
        void OnTriggerEnter2D(Collider2D collision)
        {
            if (!enabled) return;
            if(logDebugStatements && Log.isDebug) Log.rdebug($"{name}: TriggerEnter2D({collision}");
            // Checked again because the target can be destroyed after Start, and Unity's null
            // check treats destroyed objects as null.
            if (behaviour == null) return;
            // Body and wheel layers both count, so one car can fire this several times; setting
            // the same value again changes nothing.
            if (collision.gameObject.layer == (int)SRLayers.Body || collision.gameObject.layer == (int)SRLayers.Wheel)
            {
                if (logDebugStatements && Log.isDebug)
                    Log.rdebug($@"{name}: {behaviour} enabled = {behaviour.enabled} -> {enable}");
                behaviour.enabled = enable;
            }
        }
    }
}
