using Assets.Code.Models;
using com.beltelor.LORVARELLib.Functional;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Currency {
  /// <summary>The reward box after a race: the finishing place's trophy multiplies the coins.</summary>
  public class WinningBoxRc : WinningsBox {
    [System.Serializable]
    public class Trophy {
      public Sprite trophySprite, multiplierSprite;
      public int multiplier = 1;
    }

    [System.Serializable]
    public class Trophies {
      /// <summary>The first place's trophy first; places past the end get none.</summary>
      public Trophy[] byPlace = new Trophy[0];

      public Option<Trophy> trophyByPlace(FinishPlace place) =>
        place.place >= 1 && place.place <= byPlace.Length ? F.some(byPlace[place.place - 1]) : F.none<Trophy>();
    }

    public Trophies trophies;
    /// <summary>The coins of the race are divided by this before the trophy multiplies them.</summary>
    public int denominator = 1;
    public Image background, placeMultiplierImage;
    public Text placeText;
    public DOTweenAnimation amountAnimation, placeTextAnimation, placeMultiplierAnimation, finishMultiplierParticle;
    public ParticleSystem trophyMultiplierParticles;
    /// <summary>The path that the multiplier particles fly along, from the trophy to the amount.</summary>
    public Transform[] trophyParticlePositions;
    public GameObject wonButtons;
  }
}
