using System.Collections.Generic;
using System.Linq;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Code {
  /// <summary>
  /// A car: its body and wheels, what they meet and the player's hold on it. The body (layer Body)
  /// and the wheels (layer Wheel) each report their collisions and triggers; a trigger tagged
  /// "Finish" is the finish line, every other one goes to carTrigger (coins, stars, ...).
  /// How the input moves the car is the subclass's updatePhysicsInner.
  /// </summary>
  public abstract class BaseCar : MonoBehaviour {
    const string FINISH_TAG = "Finish";
    /// <summary>A wheel that met nothing for longer than this is in the air.</summary>
    protected const float WHEEL_CONTACT_SECONDS = 0.06f;

    public Rigidbody2D body;
    public Rigidbody2D[] wheels = new Rigidbody2D[0];
    /// <summary>The car's look, when it has one of its own or got one from addSprites.</summary>
    public CarSprites carSprites;

    /// <summary>Set by level objects (CarFunctions.gameOver); the play screen then loses the level.</summary>
    public bool lost;
    public bool wheelPositionsLocked { get; private set; }
    protected bool controlsActive = true;
    /// <summary>Time.time of the last wheel contact.</summary>
    protected float lastWheelCollision = float.MinValue;
    float boostMultiplier = 1, boostUntil;
    Sprite wheelSurface, touchedSurface;
    readonly Dictionary<Renderer, Material> originalMaterials = new Dictionary<Renderer, Material>();

    readonly Subject<Collision2D> _collisions = new Subject<Collision2D>();
    readonly Subject<Option<Sprite>> _wheelTouch = new Subject<Option<Sprite>>();
    readonly Subject<Unit> _onFixedUpdate = new Subject<Unit>();
    readonly Subject<Collider2D> _finishTrigger = new Subject<Collider2D>(), _carTrigger = new Subject<Collider2D>();
    /// <summary>Whatever the body or a wheel hits.</summary>
    public IObservable<Collision2D> collisions => _collisions;
    /// <summary>The surface under the wheels when it changes: its sprite, or none in the air.</summary>
    public IObservable<Option<Sprite>> wheelTouch => _wheelTouch;
    /// <summary>After each physics step of the car.</summary>
    public IObservable<Unit> onFixedUpdate => _onFixedUpdate;
    public IObservable<Collider2D> finishTrigger => _finishTrigger;
    public IObservable<Collider2D> carTrigger => _carTrigger;

    public virtual bool disableCarAudio => false;

    /// <summary>The forward speed as a share of the top speed, 0 to 1.</summary>
    public abstract float getCurrentSpeedRatio();
    public abstract void updatePhysicsInner(bool accelerate, bool goBack, float tilt);

    void onTrigger(Collider2D c) {
      if (c.CompareTag(FINISH_TAG)) _finishTrigger.push(c);
      else _carTrigger.push(c);
    }

    /// <summary>
    /// Starts reporting what the body and the wheels meet. With <paramref name="initCarState"/> the
    /// car also starts a play afresh: standing, with the controls on, the wheels free, no boost and
    /// not lost.
    /// </summary>
    public virtual void init(bool initCarState = false) {
      var bodyObs = body.gameObject.EnsureComponent<Collision2DObs>();
      bodyObs.collisionEnter.subscribe(_collisions.push);
      bodyObs.triggerEnter.subscribe(onTrigger);
      foreach (var wheel in wheels) {
        var obs = wheel.gameObject.EnsureComponent<Collision2DObs>();
        obs.collisionEnter.subscribe(_collisions.push);
        obs.collisionEnterStay.subscribe(col => {
          lastWheelCollision = Time.time;
          touchedSurface = surfaceSprite(col.gameObject);
        });
        obs.triggerEnter.subscribe(onTrigger);
      }
      if (!initCarState) return;
      lost = false;
      controlsActive = true;
      wheelPositionsLocked = false;
      boostUntil = 0;
      body.velocity = Vector2.zero;
    }

    /// <summary>One physics step with the player's input; none while the controls are off or the wheels locked.</summary>
    public void updatePhysics(bool accelerate, bool goBack, float tilt) {
      var driving = controlsActive && !wheelPositionsLocked;
      updatePhysicsInner(driving && accelerate, driving && goBack, driving ? tilt : 0);

      var surface = inAir ? null : touchedSurface;
      if (surface != wheelSurface) {
        wheelSurface = surface;
        _wheelTouch.push(F.opt(surface));
      }
      _onFixedUpdate.push(Unit.instance);
    }

    protected bool inAir => Time.time - lastWheelCollision > WHEEL_CONTACT_SECONDS;
    /// <summary>The top speed and the acceleration are multiplied by this while a boost lasts.</summary>
    protected float boost => Time.time < boostUntil ? boostMultiplier : 1;

    /// <summary>Speeds the car up at once by <paramref name="multiplier"/>, and lets it go that much faster for <paramref name="duration"/> seconds.</summary>
    public void speedBoost(float multiplier, float duration) {
      boostMultiplier = multiplier;
      boostUntil = Time.time + duration;
      body.velocity *= multiplier;
    }

    public void setControlsActive(bool active) { controlsActive = active; }

    /// <summary>Locked wheels hold their place on the body and don't turn: the car doesn't drive.</summary>
    public void lockWheelPositions(bool locked) {
      wheelPositionsLocked = locked;
      if (!locked) return;
      foreach (var wheel in wheels) wheel.angularVelocity = 0;
    }

    /// <summary>Draws the whole car with <paramref name="material"/> until restoreMaterial.</summary>
    public void setMaterial(Material material) {
      foreach (var r in GetComponentsInChildren<Renderer>(true)) {
        if (!originalMaterials.ContainsKey(r)) originalMaterials[r] = r.sharedMaterial;
        r.sharedMaterial = material;
      }
    }

    public void restoreMaterial() {
      foreach (var pair in originalMaterials) if (pair.Key) pair.Key.sharedMaterial = pair.Value;
      originalMaterials.Clear();
    }

    /// <summary>
    /// Dresses the car in a clone of <paramref name="sprites"/>: its body part rides on the body,
    /// its wheel parts on the wheels; its own audio plays through <paramref name="audioGroup"/>.
    /// </summary>
    public void addSprites(CarSprites sprites, AudioMixerGroup audioGroup) {
      carSprites = Instantiate(sprites);
      carSprites.attachTo(body.transform, wheels.Select(w => w.transform).ToArray());
      if (carSprites.customAudio) carSprites.customAudio.init(audioGroup);
    }

    /// <summary>The sprite that stands for an object's surface: its renderer's or its SpriteSoundReference's.</summary>
    static Sprite surfaceSprite(GameObject go) {
      var r = go.GetComponent<SpriteRenderer>();
      if (r && r.sprite) return r.sprite;
      var reference = go.GetComponent<SpriteSoundReference>();
      return reference ? reference.sprite : null;
    }
  }
}
