using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Dialog;
using UnityEngine;

namespace Assets.Code.GameType {
  /// <summary>The data of one game flavor: its worlds with their cars, purchases, prefabs and music.</summary>
  public abstract class DataForGameType : ScriptableObject {
    [Serializable]
    public class World : IAPItem {
      public WorldBinding binding;
      /// <summary>Unlocked from the first start.</summary>
      public bool free;
      public Car[] cars;
    }

    [Serializable]
    public class Car : IAPItem {
      public CarSprites prefab;
      /// <summary>Unlocked from the first start.</summary>
      public bool free;
    }

    [Serializable]
    public class GamePrefabs {
      public DialogBinding dialogPrefab;
      public RectTransform backButton, settingsButton;
    }

    public World[] worlds;
    public GameIAPs gameIAPs;
    public GamePrefabs gamePrefabs;
    public GreedyGameData greedyGame;
    public GameObject logoUiPrefab;
    public AudioClip backgroundAudio;
    public float backgroundAudioVolume = 1;

    /// <summary>Every product the flavor sells, so that the store can be asked about all of them at start.</summary>
    public virtual IEnumerable<IAPItem> allIAPs() =>
      worlds.Concat<IAPItem>(worlds.SelectMany(w => w.cars))
      .Append(new IAPItem { iap = gameIAPs.noAds })
      .Append(new IAPItem { iap = gameIAPs.allContent });
  }

  /// <summary>The GreedyGame native ad units that the game shows.</summary>
  [Serializable]
  public class GreedyGameData {
    /// <summary>The unit ids of the float unit (the offerwall button) and of the main logo.</summary>
    public string floatUnit, mainLogoUnit;
  }
}
