/*
 * On Start, goes through every Ferr2DT_PathTerrain in the active scene and moves any terrain on
 * the Default layer to the Terrain layer. For terrains that create a collider, it also resets x
 * and y rotation to zero while keeping z. It then raises the static onLevelStart event with this
 * level. finishDelaySeconds is shown in the inspector only while useFinishDelay is set.
 */
using AdvancedInspector;
using UnityEngine;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine.SceneManagement;


namespace Assets.Code {
	[AdvancedInspector]
	public class Level : MonoBehaviour {
		public float bottomLineZ = 0;
		public bool useFinishDelay = false;

		public WorldBindingLevelPart worldBindingLp;
		
		/// <summary>
		/// The inspector shows this field only while useFinishDelayProp returns true.
		/// </summary>
		[Inspect("useFinishDelayProp")]
		public float finishDelaySeconds = 0.5f;
		
		bool useFinishDelayProp { get { return useFinishDelay; } }

		public static event Act<Level> onLevelStart;

		internal void Start () {
			var scene = SceneManager.GetActiveScene ();
			var foundTerrains = scene.findObjectsOfTypeAll<Ferr2DT_PathTerrain>();
			foreach (var terrain in foundTerrains) {
				if (terrain.gameObject.layer == (int) SRLayers.Default) terrain.gameObject.layer = (int)SRLayers.Terrain;

				// Every terrain gets the layer fix, but only collider-producing terrains get the
				// rotation correction.
				if(!terrain.createCollider) continue;

				Vector3 rot = terrain.transform.localRotation.eulerAngles;
				// For example, euler angles (10, 0, 30) become (0, 0, 30), and the change is
				// logged at info level.
				if (rot.x != 0 || rot.y != 0) {
					if (Log.isInfo) Log.info($"Bad terrain rotation: {terrain.name}, x={rot.x} y={rot.y}");
					terrain.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, rot.z));
				}
			}

			// The null-conditional call allows the event to have no subscribers. The event is
			// static, so it is shared by every Level.
			onLevelStart?.Invoke(this);
		}
	}
}
