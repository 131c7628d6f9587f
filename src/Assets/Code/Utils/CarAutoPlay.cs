/*
 * Drives a car without player input: Start initialises it and subscribes to its finish trigger,
 * and each FixedUpdate passes the go flag to updatePhysics. finished turns true once the finish
 * trigger fires and nothing here sets it back.
 */
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Code.Utils
{
    public class CarAutoPlay : MonoBehaviour, IMB_Start, IMB_FixedUpdate
    {
        [FormerlySerializedAs("boat")]
        public BaseCar car;
        public bool go;

        /// <summary>
        /// Written only by this component; others see the read-only finished view.
        /// </summary>
        private readonly IRxRef<bool> _finished = RxRef.a(false);
        public IRxVal<bool> finished => _finished;


        public void Start()
        {
            car.init(false);
            car.finishTrigger.subscribe(_ => _finished.value = true);
        }

        public void FixedUpdate()
        {
            car.updatePhysics(go, false, 0);
        }

        public void setGo(bool go)
        {
            this.go = go;
        }
    }
}
