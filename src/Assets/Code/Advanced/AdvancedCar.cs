using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Reactive;
using PlayState = Assets.Code.Screens.PlayScreen.PlayState;

namespace Assets.Code.Advanced {
  /// <summary>
  /// The Advanced flavor's car: it counts its whole turns in the air as backflips
  /// (counterclockwise, nose up) and frontflips, and a run stays perfect until the body hits something.
  /// </summary>
  public class AdvancedCar : Car {
    readonly RxRef<int> _backflips = new RxRef<int>(0), _frontflips = new RxRef<int>(0);
    readonly RxRef<bool> _perfectRun = new RxRef<bool>(true);
    public IRxVal<int> backflips => _backflips;
    public IRxVal<int> frontflips => _frontflips;
    public IRxVal<bool> perfectRun => _perfectRun;
    /// <summary>True from the first press of go or back.</summary>
    public bool startedDriving { get; private set; }

    IRxVal<PlayState> state = new RxRef<PlayState>(PlayState.PLAYING);
    /// <summary>Degrees turned since the wheels last touched, less the flips counted.</summary>
    float turned, lastRotation;

    /// <summary>Flips and crashes count only while <paramref name="state"/> is PLAYING.</summary>
    public void initAdvanced(IRxVal<PlayState> state) {
      this.state = state;
      lastRotation = body.rotation;
      body.gameObject.EnsureComponent<Collision2DObs>().collisionEnter.subscribe(_ => {
        if (state.value == PlayState.PLAYING) _perfectRun.value = false;
      });
    }

    public override void updatePhysicsInner(bool accelerate, bool goBack, float tilt) {
      if (accelerate || goBack) startedDriving = true;
      base.updatePhysicsInner(accelerate, goBack, tilt);

      var rotation = body.rotation;
      var delta = (rotation - lastRotation) % 360;
      if (delta > 180) delta -= 360;
      else if (delta < -180) delta += 360;
      lastRotation = rotation;
      if (!inAir || state.value != PlayState.PLAYING) {
        turned = 0;
        return;
      }
      turned += delta;
      if (turned >= 360) {
        turned -= 360;
        _backflips.value++;
      } else if (turned <= -360) {
        turned += 360;
        _frontflips.value++;
      }
    }
  }
}
