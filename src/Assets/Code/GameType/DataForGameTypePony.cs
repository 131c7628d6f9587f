/*
 * Game data for the pony flavor, adding its customize screen prefab.
 */
using Assets.Code.Screens;

namespace Assets.Code.GameType {
  public class DataForGameTypePony : DataForGameType {
    public PonyCustomizeScreen ponyScreenPrefab;
  }
}
