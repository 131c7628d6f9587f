using System;
using Assets.Code.Models;
using Assets.Code.Screens.Forwarded;
using com.beltelor.LORVARELLib.Functional;
using UnityEngine;
using UnityEngine.Audio;

namespace Assets.Code.Screens.Bindings {
  /// <summary>
  /// A world's prefab: how its levels are played (camera, car, gravity, play UI), how its menus look
  /// and which achievements its levels have.
  /// </summary>
  public class WorldBinding : MonoBehaviour {
    /// <summary>What a level asks for besides finishing it; a star each.</summary>
    public enum AchievementType { TIME, BACKFLIPS, FRONTFLIPS, STARS }

    [Serializable]
    public class Achievement {
      public AchievementType type;
      /// <summary>Seconds at most for TIME, a count at least for the others.</summary>
      public int value;

      public string description() {
        switch (type) {
          case AchievementType.TIME: return $"Finish in {count("second")}";
          case AchievementType.BACKFLIPS: return $"Do {count("backflip")}";
          case AchievementType.FRONTFLIPS: return $"Do {count("frontflip")}";
          default: return $"Collect {count("star")}";
        }
      }

      string count(string what) => value == 1 ? "1 " + what : $"{value} {what}s";

      public bool achieved(LevelCompletedData data) {
        switch (type) {
          case AchievementType.TIME: return data.time <= value;
          case AchievementType.BACKFLIPS: return data.advancedData.exists(a => a.backflips >= value);
          case AchievementType.FRONTFLIPS: return data.advancedData.exists(a => a.frontflips >= value);
          default: return data.stars >= value;
        }
      }
    }

    [Serializable]
    public class LevelAchievments {
      public Achievement achievement1, achievement2;
    }

    /// <summary>A world's menu background: a sprite, or an object to clone.</summary>
    [Serializable]
    public class SpriteOrObject {
      public Sprite sprite;
      public GameObject gameObject;

      public Either<Sprite, GameObject> value =>
        sprite ? Either<Sprite, GameObject>.Left(sprite) : Either<Sprite, GameObject>.Right(gameObject);
    }

    [Header("Camera")]
    public float cameraFarClip = 1000;
    /// <summary>The camera's z while the car stands; each unit of speed pulls it back by cameraSpeedZoom.</summary>
    public float initialCameraZoom = -15, cameraSpeedZoom = 0.2f;
    public float cameraY = 2, cameraMoveChangeSpeed = 5, cameraZoomChangeSpeed = 2;

    [Header("Play")]
    public float carZ;
    public BaseCar carPhysics;
    public float gravity = -9.81f;
    public PlayUI.PlayUI playUIPrefab;
    public Sprite playIcon;
    public int numberOfLevels;
    /// <summary>One entry a level, by level id.</summary>
    public LevelAchievments[] achievements = new LevelAchievments[0];

    [Header("Look")]
    public Ferr2DT_TerrainMaterial terrain;
    public SpriteOrObject backgroundEither;
    public AudioMixerGroup backgroundAudioGroup;
    public LevelFinishedScreenBase finishScreenPrefab;
    public LevelSelectScreen levelSelectScreenPrefab;
    public GraphicStyle levelFinishTopStyle = new GraphicStyle(), levelFinishMiddleStyle = new GraphicStyle();

    public LevelAchievments getAchievements(LevelId levelId) => achievements[levelId.value];
  }
}
