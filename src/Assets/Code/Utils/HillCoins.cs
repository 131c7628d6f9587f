/*
 * Places coin prefabs along a generator's scaled hill curve, ahead of the main camera, during
 * fixed updates.
 */
using UnityEngine;

namespace Assets.Code.Utils {
public class HillCoins : MonoBehaviour {
  public HillGeneratorBase generator;
  public GameObject coinPrefab;
  public float interval = 100;
  public float spacing = 10;
  public float count = 10;
  public float coinOffset = 10;
  static float frameSize = 100;
  float lastGenerated = 0;
  // Use this for initialization
  public void Start() {
  }

  public void FixedUpdate() {
    Camera cam = Camera.main;
    if (cam == null) return;
    var camX = cam.transform.position.x;
    // Example of one batch: with lastGenerated 0 and the camera at 0 (which is > -100), curr skips
    // the interval to 100, then places 10 coins at x 110 through 200. lastGenerated becomes 200,
    // so the next batch waits until the camera passes 100.
    if (camX > lastGenerated - frameSize) {
      var curr = lastGenerated;
      curr += interval;
      for (int j = 0; j < count; j++) {
        curr += spacing;
        putCoin(new Vector2(curr, (float) generator.hillFunctionScaled(curr) + coinOffset));
      }
      lastGenerated = curr;
    }
  }

  void putCoin(Vector2 pos) {
    var coin = Instantiate(coinPrefab);
    coin.transform.position = pos;
  }
}
}
