using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Screens.Coins {
  /// <summary>The panel that counts bought coins down while they fly to the wallet.</summary>
  public class CoinTransferBinding : MonoBehaviour {
    public Text amount;
    public Transform spinningShine;
    public GameObject coinPrefab;
  }
}
