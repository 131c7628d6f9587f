/*
 * Forwards commands to the car held in PlayScreen.carInstance and sets camera overrides on the
 * PlayScreen instance. The car commands read the car option once, log an error when there is no
 * car, and otherwise apply the call to that car. The camera setters store a value wrapped with
 * some() to override a camera setting, the reset methods store none, and a warning is logged when
 * no screen exists. The component keeps no state of its own, so every call reads the static
 * properties again.
 */
using System;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using Assets.Code.Screens;
using com.beltelor.LORVARELLib.Functional;


namespace Assets.Code {
    public class CarFunctions : MonoBehaviour {

        /// <summary>
        /// This is an expression-bodied property, so it is evaluated again on every access; each
        /// method copies it into a local first.
        /// </summary>
        static Option<BaseCar> carOpt => PlayScreen.carInstance;

        public void setControlsActive(bool active) {
            // Taking one local copy keeps the empty check and the loop below on the same car
            // value.
            var carOpt_ = carOpt;
            if (carOpt_.isEmpty) logNoCarError($"{nameof(setControlsActive)}({active})");

            // Iterating the option runs the call only when a car is present, so an empty option
            // only produces the error log above.
            foreach (var car in carOpt_) car.setControlsActive(active);
        }
        public void lockWheelPositions(bool locked) {
            var carOpt_ = carOpt;
            if (carOpt_.isEmpty) logNoCarError($"{nameof(lockWheelPositions)}({locked})");

            foreach (var car in carOpt_) car.lockWheelPositions(locked);
        }
        public void setMaterial(Material mat) {
            var carOpt_ = carOpt;
            if (carOpt_.isEmpty) logNoCarError($"{nameof(setMaterial)}({mat})");

            foreach (var car in carOpt_) car.setMaterial(mat);
        }
        public void restoreMaterial() {
            var carOpt_ = carOpt;
            if (carOpt_.isEmpty) logNoCarError($"{nameof(restoreMaterial)}()");

            foreach (var car in carOpt_) car.restoreMaterial();
        }
        public void gameOver() {
            var carOpt_ = carOpt;
            if (carOpt_.isEmpty) logNoCarError($"{nameof(gameOver)}()");

            // Game over is signalled by setting the car's lost flag, not by calling a method on
            // the car.
            foreach (var car in carOpt_) car.lost = true;
        }
        /// <summary>
        /// For example, logNoCarError("fadeOut(2)") logs "CarFunctions - fadeOut(2): no car
        /// instance found!".
        /// </summary>
        static void logNoCarError(string s) => Log.error($"{nameof(CarFunctions)} - {s}: no car instance found!");
        public void setCameraMove(bool move)
        {
            // The return inside the loop ends the method once the screen is handled, so the
            // warning below can only be reached when the loop body did not run.
            foreach (var ps in PlayScreen.instance) { ps.moveCamera = move; return; }
            // Log.isWarn is checked first, so the interpolated message is built only when warnings
            // are actually logged.
            if (Log.isWarn && PlayScreen.instance.isEmpty)
                Log.warn($"{nameof(CarFunctions)}.{nameof(setCameraMove)}({move}): {nameof(PlayScreen)} is empty!");
        }

        public void setCameraMoveSpeed(float speed)
        {
            // Wrapping the speed in some() marks it as an override; resetCameraMoveSpeed stores
            // none to clear it.
            foreach (var ps in PlayScreen.instance) { ps.customCameraMoveSpeed = speed.some(); return; }
            if (Log.isWarn && PlayScreen.instance.isEmpty)
                Log.warn(
                    $"{nameof(CarFunctions)}.{nameof(setCameraMoveSpeed)}({speed}): {nameof(PlayScreen)} is empty!"
                );
        }
        public void resetCameraMoveSpeed()
        {
            // Storing none removes the custom move speed that setCameraMoveSpeed stored.
            foreach (var ps in PlayScreen.instance) { ps.customCameraMoveSpeed = F.none<float>(); return; }
            if (Log.isWarn && PlayScreen.instance.isEmpty)
                Log.warn($"{nameof(CarFunctions)}.{nameof(resetCameraMoveSpeed)}(): {nameof(PlayScreen)} is empty!");
        }

        public void setCameraZoom(float value)
        {
            // Sets the zoom override; resetCameraZoom clears it by storing none.
            foreach (var ps in PlayScreen.instance) { ps.customCameraZoom = value.some(); return; }
            if (Log.isWarn && PlayScreen.instance.isEmpty)
                Log.warn(
                    $"{nameof(CarFunctions)}.{nameof(setCameraZoom)}({value}): {nameof(PlayScreen)} is empty!"
                );
        }
        public void resetCameraZoom()
        {
            foreach (var ps in PlayScreen.instance) { ps.customCameraZoom = F.none<float>(); return; }
            if (Log.isWarn && PlayScreen.instance.isEmpty)
                Log.warn($"{nameof(CarFunctions)}.{nameof(resetCameraZoom)}(): {nameof(PlayScreen)} is empty!");
        }

        public void setCameraZoomSpeed(float value)
        {
            foreach (var ps in PlayScreen.instance) { ps.customCameraZoomSpeed = value.some(); return; }
            if (Log.isWarn && PlayScreen.instance.isEmpty)
                Log.warn(
                    $"{nameof(CarFunctions)}.{nameof(setCameraZoomSpeed)}({value}): {nameof(PlayScreen)} is empty!"
                );
        }
        public void resetCameraZoomSpeed()
        {
            foreach (var ps in PlayScreen.instance) { ps.customCameraZoomSpeed = F.none<float>(); return; }
            if (Log.isWarn && PlayScreen.instance.isEmpty)
                Log.warn($"{nameof(CarFunctions)}.{nameof(resetCameraZoomSpeed)}(): {nameof(PlayScreen)} is empty!");
        }

        public void fadeOut(float time) {
            var carOpt_ = carOpt;
            if (carOpt_.isEmpty) logNoCarError($"{nameof(fadeOut)}({time})");

            // Fades are delegated to the car's carSprites, and time is passed through unchanged.
            foreach (var car in carOpt_) car.carSprites.fadeOut(time);
        }
        public void fadeIn(float time) {
            var carOpt_ = carOpt;
            if (carOpt_.isEmpty) logNoCarError($"{nameof(fadeIn)}({time})");

            foreach (var car in carOpt_) car.carSprites.fadeIn(time);
        }
    }
}
