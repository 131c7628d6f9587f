/*
 * Sets Unity's time scale to the product of all active multipliers. Instances are made through a.
 * Activating one adds it to a shared static list and recomputes Time.timeScale, deactivating
 * removes it and recomputes, and changing the multiplier of an active instance also recomputes.
 * With no active instances the time scale is 1.
 */
using System.Collections.Generic;
using com.beltelor.LORVARELLib.Collection;

namespace Assets.Code.Utils
{
    public class TimeScaleMultiplier
    {
        private bool _active;
        private float _multiplier;

        private static readonly RandomList<TimeScaleMultiplier> list = new RandomList<TimeScaleMultiplier>();

        static void refresh()
        {
            // For example, active multipliers 0.5 and 2 give 1, and 0.5 and 0 give 0.
            float total = 1f;
            foreach (var timeScaleMultiplier in list)
                total *= timeScaleMultiplier._multiplier;

            UnityEngine.Time.timeScale = total;
        }

        public static TimeScaleMultiplier a(float multiplier, bool active = true)
        {
            // The constructor leaves _active false, so setting active to true here counts as a
            // false-to-true change and registers the instance.
            return new TimeScaleMultiplier(multiplier) { active = active };
        }

        private TimeScaleMultiplier(float multiplier)
        {
            _multiplier = multiplier;
        }

        public bool active
        {
            get { return _active; }
            set
            {
                // Only real state changes touch the list, so setting the same value twice adds or
                // removes nothing and each active instance is listed once.
                if(_active) {
                    if(!value) {
                        list.Remove(this);
                        refresh();
                    }
                }
                else {
                    if (value) {
                        list.Add(this);
                        refresh();
                    }
                }
                _active = value;
            }
        }

        public float multiplier
        {
            get { return _multiplier; }
            set
            {
                _multiplier = value;
                if (_active) refresh();
            }
        }
    }
}
