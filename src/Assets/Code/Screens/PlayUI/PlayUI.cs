using com.beltelor.LORVARELLib.Concurrent;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Code.Screens.PlayUI {
  /// <summary>
  /// A level's controls on the play screen, cloned from the world's prefab: the go and back
  /// buttons, held down to drive, and the device's tilt when tilt controls are on.
  /// </summary>
  public class PlayUI : MonoBehaviour {
    public HoldButton goButton, backButton;
    float nextShot;

    /// <summary>The input for this physics step.</summary>
    public virtual PlayScreen.CarInput fixedUpdateControls() => new PlayScreen.CarInput(
      goButton.pressed, backButton.pressed, Settings.accelerometerControls.value ? Input.acceleration.x : 0
    );

    /// <summary>The car crossed the finish line: the driving controls go away.</summary>
    public virtual void completedLevel(float playTime) {
      goButton.gameObject.SetActive(false);
      backButton.gameObject.SetActive(false);
    }

    /// <summary>True when the UI took the back press; otherwise back leaves the level.</summary>
    public virtual bool handleBack() => false;

    /// <summary>
    /// Fires the car's weapon, unless it is still cooling down: the projectile flies off along the
    /// shot position's right, and pushes the car back.
    /// </summary>
    protected void shoot(CarProjectileBinding weapon, BaseCar car) {
      if (Time.time < nextShot) return;
      nextShot = Time.time + weapon.fireCooldown;
      var shot = weapon.shotPosition;
      var projectile = Instantiate(weapon.projectilePrefab, shot.position, shot.rotation);
      Vector2 direction = shot.right;
      projectile.body.AddForce(direction * weapon.fireForce, ForceMode2D.Impulse);
      car.body.AddForce(-direction * weapon.pushBackForce, ForceMode2D.Impulse);
      if (weapon.particles) weapon.particles.Play();
      ASync.WithDelay(weapon.projectileDecayTimer, () => { if (projectile) Destroy(projectile.gameObject); });
    }
  }

  /// <summary>An on-screen button that counts while it is held down.</summary>
  public class HoldButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    public bool pressed { get; private set; }

    public void OnPointerDown(PointerEventData eventData) { pressed = true; }
    public void OnPointerUp(PointerEventData eventData) { pressed = false; }
    void OnDisable() { pressed = false; }
  }
}
