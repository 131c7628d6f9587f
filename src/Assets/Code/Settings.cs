/*
 * Stores three player preferences under fixed keys and exposes them as reactive refs. Sounds and
 * music default to true, and accelerometer controls default to false.
 */
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Reactive;


namespace Assets.Code {
    internal static class Settings {
        public static RxRef<bool> soundsEnabled =
            PrefVal.player.boolean("sounds-enabled", true).toRxRef();
        public static RxRef<bool> musicEnabled =
            PrefVal.player.boolean("music-enabled", true).toRxRef();
        public static RxRef<bool> accelerometerControls =
            PrefVal.player.boolean("accelerometer-controls", false).toRxRef();
    }
}
