// Stand-in for the maker's general library: interfaces naming the engine's messages, so that a MonoBehaviour declares which ones it handles.
using UnityEngine;

namespace com.beltelor.LORVARELLib.Components.Interfaces {
  public interface IMB_Awake { void Awake(); }
  public interface IMB_Start { void Start(); }
  public interface IMB_OnEnable { void OnEnable(); }
  public interface IMB_Update { void Update(); }
  public interface IMB_FixedUpdate { void FixedUpdate(); }
  public interface IMB_OnValidate { void OnValidate(); }
  public interface IMB_OnTriggerEnter2D { void OnTriggerEnter2D(Collider2D other); }
  public interface IMB_OnTriggerExit2D { void OnTriggerExit2D(Collider2D other); }
}
