using System.Linq;
using Assets.Code;
using Assets.Code.Advanced;
using Assets.Code.GameType;
using Assets.Code.Init;
using Assets.Code.Screens;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.Coins;
using Assets.Code.Screens.Forwarded;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Screens.ScreenElements;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Placeholders;

namespace Host {
  /// The scenes, built where the editor would have saved them: only what the game finds and binds,
  /// and the data values its jobs need. Everything else is a blank placeholder.
  public static class Scenes {
    public const int levelsPerWorld = 3;

    /// In build order: Loader, Main, Empty; any other name is a level.
    public static void register(GameFlavor flavor) {
      EngineHost.registerScene(SRScenes.Loader.name, _ => loader());
      EngineHost.registerScene("Main", _ => main(flavor));
      EngineHost.registerScene(SRScenes.Empty.name, _ => { });
      EngineHost.registerScene("*", _ => level());
    }

    static void loader() {
      var loader = new GameObject("Loader").AddComponent<Loader>();
      var slider = child<Slider>(loader, "slider");
      var status = child<Text>(loader, "status");
      set(loader, "slider", slider);
      set(loader, "status", status);
      set(loader, "mainScene", new RuntimeSceneRef { sceneName = "Main" });
      var texts = fieldValue(loader, "texts");
      set(texts, "startInitialization", "Starting");
      set(texts, "loadingMainScene", "Loading");
      set(texts, "loaded", "Ready");
      // One status text per init stage, e.g. "Waiting for configs".
      var stageType = typeof(Loader).GetNestedType("InitStageText", System.Reflection.BindingFlags.NonPublic);
      var stages = System.Enum.GetValues<InitStageName>();
      var stageTexts = System.Array.CreateInstance(stageType, stages.Length);
      for (var i = 0; i < stages.Length; i++) {
        var text = System.Activator.CreateInstance(stageType);
        set(text, "stage", stages[i]);
        set(text, "text", System.Text.RegularExpressions.Regex.Replace(stages[i].ToString(), "(?<=[a-z])(?=[A-Z])", " "));
        stageTexts.SetValue(text, i);
      }
      set(texts, "stageTexts", stageTexts);
      set(loader, "texts", texts);
    }

    static void main(GameFlavor flavor) {
      var main = new GameObject("Main").AddComponent<Main>();
      main.gameData = gameData(flavor);
      fill(main, main.gameObject, 0);
      // The settings screen's toggles: music, and tilt or touch controls.
      toggle<MusicToggle>(main.screens.settings, "music", "Music: on", "Music: off");
      toggle<AccelerometerToggle>(main.screens.settings, "tilt", "[x] Tilt", "[ ] Tilt").enablesAccelerometer = true;
      toggle<AccelerometerToggle>(main.screens.settings, "touch", "[x] Touch", "[ ] Touch");
      // The redeem-code line holds its button and field, so both hide with it (iOS).
      under(main.screens.settings, "redeemCodeLine", "redeemCode", "redeemField");
      // The camera that follows the car is the main one; the engine sound has a blank clip.
      main.screens.play.camera.gameObject.tag = "MainCamera";
      ((AudioSource) fieldValue(main.screens.play, "carDriveAudio")).clip = new AudioClip { name = "engine", length = 1 };
      // Paying with coins is FKRs' only (its purchases part shows the world's coin button).
      if (flavor != GameFlavor.FKRs)
        foreach (var coins in new[] { main.screens.worldUnlock.buyWithCoins, main.screens.carUnlock.buyWithCoins }) coins.gameObject.SetActive(false);
      // The menus live on while levels load in single mode, as the game's scene root does.
      Object.DontDestroyOnLoad(main.gameObject);
      // Saved inactive: the screens controller shows them.
      foreach (var screen in main.GetComponentsInChildren<Assets.Code.Screens.Screen>()) screen.gameObject.SetActive(false);
    }

    static DataForGameType gameData(GameFlavor flavor) {
      DataForGameType data =
        flavor == GameFlavor.Advanced ? ScriptableObject.CreateInstance<DataForGameTypeAdvanced>() :
        flavor == GameFlavor.Pony ? ScriptableObject.CreateInstance<DataForGameTypePony>() :
        ScriptableObject.CreateInstance<DataForGameTypeFKR>();
      var prefix = flavor.ToString().ToLowerInvariant();
      IAPData iap(string id) => new IAPData { analyticsId = id, androidSku = $"{prefix}.{id}", iosSku = $"{prefix}.{id}" };
      DataForGameType.Car car(string name, bool free) => new DataForGameType.Car {
        iap = iap("car." + name), free = free,
        prefab = EngineHost.prefab(new GameObject(name)).AddComponent<CarSprites>()
      };
      data.worlds = new[] { "Forest", "Desert" }.Select((name, i) => new DataForGameType.World {
        iap = iap("world." + name.ToLowerInvariant()), free = i == 0,
        binding = world(name, flavor),
        cars = flavor == GameFlavor.Pony ? new DataForGameType.Car[0] : new[] { car(name + " Jeep", true), car(name + " Truck", false) }
          // FKRs' lottery draws from a world's locked cars, a box each.
          .Concat(flavor == GameFlavor.FKRs ? new[] { car(name + " Buggy", false) } : new DataForGameType.Car[0]).ToArray()
      }).ToArray();
      data.gameIAPs = new GameIAPs { noAds = iap("noads"), allContent = iap("all") };
      data.backgroundAudio = new AudioClip { name = "music", length = 60 };
      if (data is DataForGameTypeAdvanced advanced) advanced.refillFuel = iap("fuel");
      if (data is DataForGameTypePony pony) pony.ponyScreenPrefab = ponyScreen();
      if (data is DataForGameTypeFKR fkr) {
        fkr.currencyModule = new DataForGameTypeFKR.CurrencyModule {
          buyCoins = new[] { (100, 0), (500, 100) }.Select((c, i) => new IAPWithAmountAndExtraAmount {
            analyticsId = "coins" + i, androidSku = $"{prefix}.coins{i}", iosSku = $"{prefix}.coins{i}",
            amount = c.Item1, extraAmount = c.Item2, priceEuroCents = 99 * (i + 1)
          }).ToList()
        };
      }
      fill(data, null, 0);
      if (data is DataForGameTypeFKR coins) coinScreens(coins.currencyModule);
      return data;
    }

    /// The coin shop's buttons, one per coin pack, and the lottery's three places for its boxes.
    static void coinScreens(DataForGameTypeFKR.CurrencyModule module) {
      var dialog = (BuyCoinsDialogBinding) fieldValue(module.buyCoinsScreen, "buyCoinsDialog");
      dialog.buyCoinsButtons = module.buyCoins.Select(c => child<BuyCoinsButton>(dialog, c.analyticsId)).ToList();
      var lottery = module.lotteryScreen;
      lottery.prefab.name = "box";
      lottery.targets = Enumerable.Range(1, 3).Select(i => child(lottery.gameObject, "place " + i).transform).ToArray();
    }

    /// A button with two looks, each look's text telling its state.
    static T toggle<T>(Component parent, string name, string on, string off) where T : ToggleBinding {
      var t = child<T>(parent, name);
      t.enabledLook.AddComponent<Text>().text = on;
      t.disabledLook.AddComponent<Text>().text = off;
      return t;
    }

    /// Pony's customize screen: three skins, the last one locked until the whole game is bought.
    static PonyCustomizeScreen ponyScreen() {
      var screen = EngineHost.prefab(new GameObject("customize")).AddComponent<PonyCustomizeScreen>();
      set(screen, "items", new[] { "Classic", "Pegasus", "Unicorn" }.Select((skin, i) => {
        var locked = child<Text>(screen, skin + " lock");
        locked.text = skin + " locked";
        return new PonyCustomizeScreen.Item {
          skin = skin, free = i < 2, button = toggle<ToggleBinding>(screen, skin, $"[x] {skin}", $"[ ] {skin}"), lockImage = locked.gameObject
        };
      }).ToArray());
      fill(screen, screen.gameObject, 0);
      return screen;
    }

    /// A world's prefab: its level count, car, play UI and the screens of its kind.
    static WorldBinding world(string name, GameFlavor flavor) {
      var go = EngineHost.prefab(new GameObject(name));
      var world = go.AddComponent<WorldBinding>();
      world.numberOfLevels = levelsPerWorld;
      var carGo = EngineHost.prefab(new GameObject("Car"));
      carGo.layer = SRLayers.Body;
      world.carPhysics = flavor == GameFlavor.Advanced ? carGo.AddComponent<AdvancedCar>() :
        flavor == GameFlavor.Pony ? (BaseCar) carGo.AddComponent(game("Assets.Code.PonyCar")) : carGo.AddComponent<Car>();
      world.carPhysics.body = carGo.AddComponent<Rigidbody2D>();
      fill(world.carPhysics, carGo, 1);
      // Two wheels on hinges to the body, each carrying the mud particles for the ground's layer.
      world.carPhysics.wheels = new[] { "back wheel", "front wheel" }.Select(name => {
        var wheel = child<Rigidbody2D>(world.carPhysics, name);
        wheel.gameObject.layer = SRLayers.Wheel;
        var hinge = wheel.gameObject.AddComponent<HingeJoint2D>();
        hinge.connectedBody = world.carPhysics.body;
        var mud = child(wheel.gameObject, "mud").AddComponent(game(flavor == GameFlavor.Advanced ? "Assets.Code.WheelParticlesAdvanced" : "Assets.Code.WheelParticles"));
        set(mud, "wheelJoint", hinge);
        set(mud, "layerMask", new LayerMask { value = SRLayers.Terrain.mask });
        fill(mud, mud.gameObject, 0);
        return wheel;
      }).ToArray();
      world.playUIPrefab = prefabWith<PlayUI>(flavor == GameFlavor.Advanced ? typeof(AdvancedPlayUI) : typeof(StandardPlayUI), "Play UI");
      world.finishScreenPrefab = prefabWith<LevelFinishedScreenBase>(
        flavor == GameFlavor.Advanced ? typeof(LevelFinishedScreenAdvanced) :
        flavor == GameFlavor.Pony ? typeof(LevelFinishedScreenNoCoins) : typeof(LevelFinishedScreenWithCoins),
        "Level Finished"
      );
      world.levelSelectScreenPrefab = prefabWith<LevelSelectScreen>(
        flavor == GameFlavor.Advanced ? typeof(LevelSelectScreenAdvanced) : typeof(LevelSelectScreen), "Level Select"
      );
      world.achievements = Enumerable.Range(0, levelsPerWorld).Select(i => new WorldBinding.LevelAchievments {
        achievement1 = new WorldBinding.Achievement { type = WorldBinding.AchievementType.TIME, value = 30 },
        achievement2 = new WorldBinding.Achievement { type = i == 0 ? WorldBinding.AchievementType.STARS : WorldBinding.AchievementType.BACKFLIPS, value = 1 }
      }).ToArray();
      fill(world, go, 0);
      finishScreen(world.finishScreenPrefab);
      if (world.playUIPrefab is AdvancedPlayUI ui) under(ui, "pausePanel", "pausePanelResume", "pausePanelRestart", "pausePanelHome");
      if (fieldValue(world.levelSelectScreenPrefab, "levelSelectPanel") is LevelSelectPanelGrid grid)
        child<Text>(((LevelButton) fieldValue(grid, "button")).lockImage, "lock").text = "locked";
      if (world.levelSelectScreenPrefab is LevelSelectScreenAdvanced advanced) {
        fuel(advanced);
        // The level info panel's check marks, beside the achievements that are done.
        var info = advanced.levelInfoPanel;
        foreach (var a in new[] { info.achievement1, info.achievement2, info.achievement3, info.achievement4 }) a.checkActive.AddComponent<Text>().text = "✓";
      }
      return world;
    }

    /// Advanced's fuel on its level select: a gauge of blocks, full or empty, beside the refill
    /// button, and the time until the next fuel comes.
    static void fuel(LevelSelectScreenAdvanced screen) {
      var gauge = child(screen.gameObject, "fuel").AddComponent(game("Assets.Code.Screens.ScreenElements.WorldFuel"));
      set(gauge, "refillButton", screen.refillButton);
      fill(gauge, gauge.gameObject, 0);
      var block = (ToggleBinding) fieldValue(fieldValue(gauge, "bar"), "block");
      block.enabledLook.AddComponent<Text>().text = "fuel";
      block.disabledLook.AddComponent<Text>().text = "-";
      var timer = gauge.gameObject.AddComponent(game("Assets.Code.Screens.ScreenElements.RefillTimer"));
      set(timer, "prefix", "Next fuel in ");
      set(timer, "timer", child<Text>(gauge, "timer"));
    }

    /// The finished screen's parts of a win and of a loss, each under its root; Advanced's stars and checks tell their state.
    static void finishScreen(LevelFinishedScreenBase screen) {
      under(screen, "wonGO", "restartOnWin", "homeOnWin", "next");
      under(screen, "lostGO", "restartOnLose", "homeOnLose");
      if (!(screen is LevelFinishedScreenAdvanced)) return;
      under(screen, "wonGO", "levelLabel");
      under(screen, "lostGO", "levelFailed");
      foreach (var star in new[] { "star1", "star2", "star3", "specialStar" }.Select(f => (SmallStarBinding) fieldValue(screen, f))) {
        star.activeGO.AddComponent<Text>().text = "★";
        star.inactiveGO.AddComponent<Text>().text = "☆";
      }
      foreach (var a in new[] { "achievement1", "achievement2", "achievement3" }.Select(f => (AchievementInfoEndLevelBinding) fieldValue(screen, f))) {
        a.checkActive.AddComponent<Text>().text = "done now";
        a.checkGotPreviously.AddComponent<Text>().text = "done before";
      }
      child<Text>((Component) fieldValue(screen, "newRecord"), "label").text = "New record!";
    }

    /// Puts a prefab's parts under one of its objects, as its author nested them.
    static void under(Component owner, string parent, params string[] parts) {
      var root = ((GameObject) fieldValue(owner, parent)).transform;
      foreach (var part in parts.Select(p => fieldValue(owner, p)))
        (part as GameObject ?? ((Component) part).gameObject).transform.SetParent(root, false);
    }

    /// A game class that only its scenes name.
    static System.Type game(string name) => typeof(Level).Assembly.GetType(name, true);

    static T prefabWith<T>(System.Type type, string name) where T : Component {
      var go = EngineHost.prefab(new GameObject(name));
      var c = (T) go.AddComponent(type);
      fill(c, go, 0);
      return c;
    }

    /// A blank placeholder level: its start and finish, and one of each kind of object a car meets.
    static void level() {
      var level = new GameObject("Level").AddComponent<Level>();
      level.bottomLineZ = -50;
      level.useFinishDelay = true;
      level.finishDelaySeconds = 2;
      child(level.gameObject, "Start Position").transform.position = new Vector3(5, 2, 0);
      var finish = child(level.gameObject, "Finish");
      finish.tag = "Finish";
      var coin = child(level.gameObject, "coin");
      coin.tag = "coin";
      child<AchievementStar>(level, "star");
      child<DieOnTrigger>(level, "kill zone");
      child<CarBoostOnTrigger>(level, "boost");
      child(level.gameObject, "force").AddComponent(game("Assets.Code.Utils.ForceOnTrigger"));
      child(level.gameObject, "velocity").AddComponent(game("Assets.Code.Utils.VelocityOnTrigger"));
      // A drop: the car falls below the level's bottom line.
      set(child(level.gameObject, "pit").AddComponent(game("Assets.Code.Utils.VelocityOnTrigger")), "velocity", new Vector2(0, -40));
      var gate = child(level.gameObject, "gate");
      child(level.gameObject, "open gate").AddComponent<DisableEnableGOOnTrigger>().go = gate;
      var boost = level.GetComponentInChildren<CarBoostOnTrigger>();
      child(level.gameObject, "boost off").AddComponent<DisableEnableBehaviourOnTrigger>().behaviour = boost;
      child(level.gameObject, "boost on").AddComponent<EnableOnTrigger>().behaviour = boost;
      var shake = child<CameraShake>(level, "camera shake");
      set(shake, "duration", 3f);
      add<UnityEventOnTrigger>(shake.gameObject).onTrigger.AddListener(shake.shake);
      var crash = child<CarFunctions>(level, "crash");
      add<UnityEventOnTrigger>(crash.gameObject).onTrigger.AddListener(crash.gameOver);
      // A tunnel: the camera shakes inside it, and its door closes behind the car.
      var tunnel = add<UnityEventOnTriggerEnterExit>(child(level.gameObject, "tunnel"));
      ((UnityEvent) fieldValue(tunnel, "onEnter")).AddListener(shake.shake);
      var door = child(level.gameObject, "tunnel door");
      ((UnityEvent) fieldValue(tunnel, "onExit")).AddListener(() => door.SetActive(true));
      // Solid ground, whose sprite the world's hit sound is for, and a bump that throws the car up.
      var ground = child<SpriteRenderer>(level, "ground");
      ground.sprite = new Sprite { name = "ground" };
      ground.gameObject.layer = SRLayers.Terrain;
      child(level.gameObject, "bump").AddComponent(game("Assets.Code.Utils.ForceOnCollision"));
      // Endless hills with coins along them, a bridge of planks from the ground to them and a moving platform.
      var hills = child<HillGeneratorSinus>(level, "hills");
      hills.scale = new Vector2(10, 2);
      hills.vars = new[] { new HillGeneratorSinus.SinusData { sinScale = 1, sinMult = 1, perlinMult = 1, totalMult = 1, enabled = true } };
      var terrain = hills.gameObject.AddComponent<HillTerrain>();
      terrain.generator = hills;
      terrain.size = 10;
      terrain.spacing = 2;
      fill(terrain, hills.gameObject, 0);
      var coins = hills.gameObject.AddComponent<HillCoins>();
      coins.generator = hills;
      coins.coinPrefab = EngineHost.prefab(new GameObject("hill coin"));
      coins.coinPrefab.tag = "coin";
      coins.coinPrefab.AddComponent<Collider2D>();
      var bridge = child(level.gameObject, "bridge").AddComponent<BridgeGenerator>();
      bridge.segments = 3;
      bridge.body = child<Rigidbody2D>(bridge, "plank");
      bridge.startPoint = ground.transform;
      bridge.endPoint = hills.transform;
      child(level.gameObject, "platform").AddComponent<Body2DMove>();
      foreach (var c in level.GetComponentsInChildren<Transform>().Skip(1)) c.gameObject.AddComponent<Collider2D>();
      door.SetActive(false);
      fill(level, level.gameObject, 0);
      level.worldBindingLp.customCoinSound.clips = new[] { new AudioClip { name = "coin", length = 2 } };
      level.worldBindingLp.finishSound.clips = new[] { new AudioClip { name = "finish", length = 2 } };
      var hit = ScriptableObject.CreateInstance<SoundInfo>();
      hit.clips = new[] { new AudioClip { name = "hit", length = 2 } };
      level.worldBindingLp.hitSoundData = new[] { new WorldBindingLevelPart.HitSound { sprite = ground.sprite, sound = hit } };
    }
  }
}
