using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;

namespace Assets.Code.Utils {
  /// <summary>What its object meets, as observables, for code that lives on another object.</summary>
  public class Collision2DObs : MonoBehaviour {
    readonly Subject<Collision2D> _collisionEnter = new Subject<Collision2D>(), _collisionEnterStay = new Subject<Collision2D>();
    readonly Subject<Collider2D> _triggerEnter = new Subject<Collider2D>();
    public IObservable<Collision2D> collisionEnter => _collisionEnter;
    /// <summary>Each collision when it starts and on every physics step while it lasts.</summary>
    public IObservable<Collision2D> collisionEnterStay => _collisionEnterStay;
    public IObservable<Collider2D> triggerEnter => _triggerEnter;

    void OnCollisionEnter2D(Collision2D collision) {
      _collisionEnter.push(collision);
      _collisionEnterStay.push(collision);
    }

    void OnCollisionStay2D(Collision2D collision) => _collisionEnterStay.push(collision);

    void OnTriggerEnter2D(Collider2D other) => _triggerEnter.push(other);
  }
}
