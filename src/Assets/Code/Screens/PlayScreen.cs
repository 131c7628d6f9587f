/*
 * Runs one level: the second init finds the level's start marker, spawns the car, sets up
 * whichever play UI variant the world provides, wires coin, star, finish, collision and
 * drive-sound subscriptions, and only then sets initialized. Until that flag is set, FixedUpdate
 * and Update return at once and the static instance stays empty. FixedUpdate reads controls from
 * the play UI, drives car physics and tracks go presses, engine pitch, shake triggers and
 * distance. Update moves and shakes the camera and checks for falling. finish and lose move the
 * shared _state out of PLAYING once, and levelEnded then pushes a LevelCompletedData on finished.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Advanced;
using Assets.Code.GamePlugins;
using Assets.Code.Models;
using Assets.Code.Screens.Events;
using Assets.Code.Screens.Bindings;
using Assets.Code.Screens.PlayUI;
using Assets.Code.Sounds;
using Assets.Code.Utils;
using com.beltelor.LORVARELLib.Components.DebugConsole;
using com.beltelor.LORVARELLib.Components.Interfaces;
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Extensions;
using com.beltelor.LORVARELLib.Functional;
using com.beltelor.LORVARELLib.Logger;
using com.beltelor.LORVARELLib.Reactive;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Assets.Code.Screens {
    public class PlayScreen : Screen, IMB_FixedUpdate, IMB_OnEnable {
        /// <summary>
        /// Time between entering FINISHED and becoming WON; set in init from the level, or 0.5 when
        /// the level does not use its own delay.
        /// </summary>
        private float finishDelaySeconds;
        /// <summary>
        /// Remaining time of the automatic camera shake; set to 0.5 by FixedUpdate on a sudden
        /// velocity change and counted down in Update.
        /// </summary>
        private float shakeSeconds;
        public Camera camera;
        public Utils.Audio coinAudio;
        [SerializeField] private AudioSource carDriveAudio;
        [SerializeField] private Text distanceText;
        [SerializeField] private float cameraShakeMagnitude = 0.2f;
        /// <summary>
        /// Change in car velocity between two fixed steps that starts a shake; going from (12,0) to
        /// (1,0) is a change of 11, which exceeds 10.
        /// </summary>
        [SerializeField] private float cameraShakeThreshold = 10f;
        private Vector2 prevVelocity;
        private float realStartTime;
        private int startFrame;
        private float startedDrivingTime;
        private float currentTime;
        private BaseCar car;
        private bool prevGoForward;
        /// <summary>
        /// Receives one result per levelEnded call, and also the fake results from the debug
        /// console commands registered in Start.
        /// </summary>
        readonly Subject<LevelCompletedData> _finished = new Subject<LevelCompletedData>();
        public Observable<LevelCompletedData> finished { get { return _finished; } }
        /// <summary>
        /// Counts the fixed steps where forward turns from false to true, not the steps it is held.
        /// </summary>
        private int clickedGoTimes;
        private int coins;
        private GameObject levelGO;
        private Level level;
        private WorldBindingLevelPart worldLp;
        private WorldBinding world;
        private bool initialized;
        private bool toggledGoButton;
        /// <summary>
        /// Countdown decremented every FixedUpdate; a shake can only start while it is negative.
        /// gotForce sets it to 5, which blocks shakes for the next six fixed steps.
        /// </summary>
        private int pauseShake;
        private PlayUI.PlayUI playUI;
        private Dictionary<int, SoundInfo> collisionSounds;
        private readonly RxRef<PlayState> _state = new RxRef<PlayState>(PlayState.PLAYING);
        public IRxVal<PlayState> state { get { return _state; } }
        /// <summary>
        /// Place reported by the RC play UI; it is attached to the next result and then cleared in
        /// levelEnded.
        /// </summary>
        private Option<FinishPlace> finishedPlace = F.none<FinishPlace>();
        public readonly RxRef<int> achievementStars = new RxRef<int>(0);
        private bool paused;
        /// <summary>
        /// For each sound instance id, the number of plays whose cooldown delay has not yet run
        /// out; carCollision uses it to cap overlapping hits.
        /// </summary>
        private readonly Dictionary<int, int> activeCollisionSounds = new Dictionary<int, int>();
        /// <summary>
        /// Switched on by pause and off by resume.
        /// </summary>
        private readonly TimeScaleMultiplier stopTime = TimeScaleMultiplier.a(0, false);
        /// <summary>
        /// While set, these override the world's camera zoom and speeds in Update; init resets all
        /// three to none.
        /// </summary>
        public Option<float> customCameraZoom = F.none<float>();
        public Option<float> customCameraZoomSpeed = F.none<float>();
        public Option<float> customCameraMoveSpeed = F.none<float>();
        [NonSerialized] public bool moveCamera = true;
        [NonSerialized] public float customShakeSeconds;
        [NonSerialized] public float customShakeMagnitude;
        /// <summary>
        /// Lowest camera target height, measured from level.bottomLineZ.
        /// </summary>
        private const float MIN_CAMERA_Y = 4f;
        /// <summary>
        /// A car below level.bottomLineZ minus 20 loses in Update.
        /// </summary>
        private const float DEATH_Y = -20f;

        private static Option<PlayScreen> _instance { get; set; } = F.none<PlayScreen>();

        /// <summary>
        /// Exposed only while initialized is true, so it is none before init finishes and after
        /// disable tears the screen down.
        /// </summary>
        public static Option<PlayScreen> instance => _instance.filter(ps => ps.initialized);
        public static Option<BaseCar> carInstance => instance.map(ps => ps.car);

        public override bool useBackground => false;
        public override bool recordInHistory => false;

        private static event Act<PlayScreen> _onPlayScreenInitialized;
        /// <summary>
        /// Runs the callback at once if an initialized screen exists, without registering it.
        /// Otherwise it is queued until the end of init, which invokes and clears the queue, so
        /// each callback runs at most once.
        /// </summary>
        public static void onPlayScreenInitialized(Act<PlayScreen> callback) {
            foreach (var ps in instance) {
                callback(ps);
                return;
            }
            _onPlayScreenInitialized += callback;
        }

        protected override void init() {
            // Stores this screen as _instance, but instance still filters it out until the level
            // init completes.
            _instance = this.some();
            camera.transparencySortMode = TransparencySortMode.Orthographic;
            if (Application.isEditor) {
                distanceText.text = $"{distance}m";
            } else {
                distanceText.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Adds debug console commands on every console show; each command pushes a made-up winning
        /// result with the given finish place.
        /// </summary>
        public void Start() {
            // INITIALIZE CONSOLE
            Act<uint> testFinishedAct =
                place => _finished.push(new LevelCompletedData(
                    won: true, coins: 111, stars: achievementStars.value, clickGoCount: clickedGoTimes,
                    playTime: getLevelPlayTime(), fps: 100f,
                    advancedData: F.opt(car as AdvancedCar).map(adv => new LevelCompletedAdvancedData(
                        backflips: adv.backflips.value,
                        frontflips: adv.frontflips.value,
                        perfectRun: adv.perfectRun.value
                    )),
                    distance: 10000, finishPlace: F.some(new FinishPlace(place))
                ));
            DConsole.instance.onShow += console => {
                var reg = console.registrarFor("RC racing");
                reg.register("On Finished place 1st", () => testFinishedAct(1));
                reg.register("On Finished place 2nd", () => testFinishedAct(2));
                reg.register("On Finished place 3rd", () => testFinishedAct(3));
                reg.register("On Finished place 4th", () => testFinishedAct(4));
                reg.register("On Finished place 5th", () => testFinishedAct(5));
            };
        }
        
        private float distance;
        private Vector3 carLastPos;

        /// <summary>
        /// Per-step control state that the play UI returns from fixedUpdateControls.
        /// </summary>
        public struct CarInput {
            public readonly bool forward, back;
            public readonly float tilt;

            public CarInput(bool forward, bool back, float tilt) {
                this.forward = forward;
                this.back = back;
                this.tilt = tilt;
            }
        }

        /// <summary>
        /// PLAYING goes to FINISHED and then WON through finish, or straight to LOST through lose.
        /// </summary>
        public enum PlayState {
            PLAYING = 0,
            FINISHED = 1,
            LOST = 2,
            WON = 3
        }

        public void FixedUpdate() {
            if (!initialized) return;
            CarInput carInput = playUI.fixedUpdateControls();
            // The keyboard toggle from Update keeps the car driving forward without any UI input.
            bool forward = carInput.forward | toggledGoButton;
            bool back = carInput.back;
            float tilt = carInput.tilt;

            if (Application.isEditor || Debug.isDebugBuild || Application.platform == RuntimePlatform.WindowsPlayer) {
                forward |= toggledGoButton;
            }

            // updatePhysics receives a tilt within [-1, 1] whatever the UI reports.
            tilt = Mathf.Clamp(tilt, -1f, 1f);

            car.updatePhysics(forward, back, tilt);

            var advancedCar = car as AdvancedCar;
            if (advancedCar != null) {
                // While an AdvancedCar has not started driving, the start time keeps moving to
                // now, so play time is counted from the first drive.
                if (!advancedCar.startedDriving) {
                    startedDrivingTime = Time.time;
                }
            }

            // currentTime stops updating once the state leaves PLAYING, so getLevelPlayTime stays
            // fixed during the finish delay.
            if (_state.value == PlayState.PLAYING) {
                currentTime = Time.time;
            }

            if (prevGoForward != forward) {
                prevGoForward = forward;
                if (forward) clickedGoTimes++;
            }

            // Engine sound counts as driving only with throttle or brake pressed and the wheels
            // not locked.
            bool isDrivingSound = (forward | back) && !car.wheelPositionsLocked;
            if (car.carSprites && car.carSprites.customAudio) {
                car.carSprites.customAudio.fixedUpdate(isDrivingSound);
            } else {
                float velocity = car.body.velocity.magnitude;
                // Pitch rises with speed while driving: at speed 10 it is 0.8 + 0.5 = 1.3, and it
                // stays at 0.8 when idle.
                carDriveAudio.pitch = 0.8f + (isDrivingSound ? velocity * 0.05f : 0f);
            }

            Vector2 newVelocity = car.body.velocity;
            // A large velocity jump between two fixed steps, such as a crash, starts a half-second
            // shake unless gotForce has paused shaking.
            if (pauseShake < 0 && (prevVelocity - newVelocity).magnitude > cameraShakeThreshold) {
                shakeSeconds = 0.5f;
                if (worldLp.carShakeSound)
                    worldLp.carShakeSound.play();
            }
            pauseShake--;
            prevVelocity = newVelocity;

            // Adds each step's displacement, so this is path length travelled rather than
            // straight-line distance from the start.
            distance += (carLastPos - car.body.transform.position).magnitude;
            carLastPos = car.body.transform.position;
        }

        /// <summary>
        /// Time from when driving started to the last fixed step spent in PLAYING.
        /// </summary>
        public float getLevelPlayTime() {
            return currentTime - startedDrivingTime;
        }

        void Update() {
            if (!initialized) return;
            if (TestingShortcuts.enabled) {
                // Testing keys: R restarts, A toggles auto-forward, and F finishes the level at
                // once.
                if (Input.GetKeyDown(KeyCode.R)) eventStream.push(ScreenEventRestartClicked.instance);
                if (Input.GetKeyDown(KeyCode.A)) toggledGoButton = !toggledGoButton;
                if (Input.GetKeyDown(KeyCode.F)) finish();
            }

            Vector3 carPos = car.body.transform.position;
            // Zoom shifts with speed: with initialCameraZoom -10, cameraSpeedZoom 0.5 and speed 8,
            // the target z is -14. A custom zoom replaces it completely.
            float cameraZoom = world.initialCameraZoom - world.cameraSpeedZoom * car.body.velocity.magnitude;
            foreach (float r in customCameraZoom) cameraZoom = r;
            var pos = new Vector3(
                carPos.x,
                carPos.y,
                cameraZoom
                );
            // Keeps the camera target at least 4 units above the level's bottom line.
            if (pos.y < MIN_CAMERA_Y + level.bottomLineZ)
                pos.y = MIN_CAMERA_Y + level.bottomLineZ;
            // Shifts the target 7 units ahead of the car on x and by the world's cameraY on y.
            pos.x += 7f;
            pos.y += world.cameraY;

            if (shakeSeconds > 0) {
                shakeSeconds -= Time.deltaTime;
                // Shake adds a random offset of fixed length in any direction, z included, so zoom
                // jitters as well.
                pos += Random.onUnitSphere * cameraShakeMagnitude;
            }

            if (customShakeSeconds > 0) {
                customShakeSeconds -= Time.deltaTime;
                pos += Random.onUnitSphere * customShakeMagnitude;
            }

            bool shouldMoveCamera = moveCamera;
            // In the editor, holding the right mouse button freezes the camera.
            if (Application.isEditor && Input.GetMouseButton(1)) shouldMoveCamera = false;

            if (Application.isEditor) {
                distanceText.text = $"{distance.ToString("F")} m";
            }

            if (shouldMoveCamera) {
                float cameraSpeedChange = world.cameraMoveChangeSpeed;
                foreach (float r in customCameraMoveSpeed) cameraSpeedChange = r;

                Vector3 position = camera.transform.position;
                float cameraZoomChangeSpeed = world.cameraZoomChangeSpeed;
                foreach (float customSpeed in customCameraZoomSpeed) cameraZoomChangeSpeed = customSpeed;
                
                // Lerp with factor deltaTime times speed closes a fixed share of the gap each
                // frame; at speed 5 and 0.02 s that is 10%. x and y use the move speed and z uses
                // the zoom speed.
                camera.transform.position = new Vector3(
                        Mathf.Lerp(position.x, pos.x, Time.deltaTime * cameraSpeedChange),
                        Mathf.Lerp(position.y, pos.y, Time.deltaTime * cameraSpeedChange),
                        Mathf.Lerp(position.z, pos.z, Time.deltaTime * cameraZoomChangeSpeed)
                    );
            }

            // lose does nothing after the first call because it checks for PLAYING, so calling it
            // every frame while falling is harmless.
            if (carPos.y < DEATH_Y + level.bottomLineZ) lose();
            if (car.lost) {
                lose();
            }
        }

        /// <summary>
        /// Level setup, run after the level scene is present; it returns this even on failure, but
        /// then leaves initialized false.
        /// </summary>
        public PlayScreen init(BaseCar carPrefab, Option<CarSprites> carSprites, WorldBinding world,
            String label, LevelId levelId, IRxVal<bool> moveGUIUp)
        {
            nameSuffix = label;
            this.world = world;

            customCameraZoomSpeed = F.none<float>();
            customCameraZoom = F.none<float>();
            customCameraMoveSpeed = F.none<float>();
            camera.farClipPlane = world.cameraFarClip;
            moveCamera = true;

            levelGO = GameObject.Find("Level");
            var startPos = GameObject.Find("Level/Start Position");
            // Bails out before initialized is set, so FixedUpdate and instance stay inert for a
            // broken level.
            if (levelGO == null || startPos == null) {
                var scene = SceneManager.GetActiveScene();
                Log.error($"Can't initialize level. [scene name={scene.name}]" +
                          $"[levelGO={levelGO}][startPos={startPos}]");
                return this;
            }

            level = levelGO.GetComponent<Level>();
            // A missing level part is logged and replaced by an empty one, so the rest of the
            // setup can continue.
            worldLp = F.opt(level.worldBindingLp).getOrElse(() => {
                Log.error("Level.worldBindingLp is empty on " + label);
                return new WorldBindingLevelPart();
            });
            WaterSplash.initWorld(worldLp.splashParticles);
            finishDelaySeconds = level.useFinishDelay ? level.finishDelaySeconds : 0.5f;

            // Counters and state start fresh for this run.
            prevGoForward = false;
            clickedGoTimes = 0;
            coins = 0;
            distance = 0f;
            achievementStars.value = 0;
            toggledGoButton = false;

            realStartTime = Time.realtimeSinceStartup;
            startedDrivingTime = Time.time;
            startFrame = Time.frameCount;
            _state.value = PlayState.PLAYING;

            car = Instantiate(carPrefab);
            // The car is placed at the start marker, with its z replaced by the world's carZ.
            car.transform.position = startPos.transform.position.with3(z: F.some(world.carZ));
            foreach (var sprites in carSprites) {
                car.addSprites(sprites, worldLp.carAudioGroup);
            }
            carLastPos = car.body.transform.position;

            // The UI prefab is cloned under this screen. Each of the following type checks
            // configures only the variant the clone actually is.
            playUI = world.playUIPrefab.clone(parent: transform);
            foreach (var standardPlayUI in F.opt(playUI as StandardPlayUI)) {
                standardPlayUI.goButtonImage.sprite = world.playIcon;
                standardPlayUI.init(gameConfig, selectedWorld.value.binding, moveGUIUp);
            }

            foreach (var advancedPlayUI in F.opt(playUI as AdvancedPlayUI)) {
                // An AdvancedPlayUI requires an AdvancedCar; this cast throws for any other car.
                var advCar = (AdvancedCar)car;
                advancedPlayUI.init(this, advCar, this.world.getAchievements(levelId));
                advancedPlayUI.pausePanelRestart.uiClick().subscribe(_ => eventStream.push(ScreenEventRestartClicked.instance));
                advancedPlayUI.pausePanelHome.uiClick().subscribe(_ => eventStream.push(ScreenEventHomeClicked.instance));
            }

            foreach (var actualCar in F.opt(car as Car)) {
                foreach (var rcPlayUI in F.opt(playUI as RCPlayUI)) {
                    rcPlayUI.init(actualCar, _state);
                    // The RC UI reports the race place, which is stored for the next result.
                    rcPlayUI.onRCFinished.subscribe(place => finishedPlace = F.some(place));
                }
            }

            foreach (var tankPlayUI in F.opt(playUI as TankPlayUI)) tankPlayUI.init(car);
            foreach (var firefighterPlayUI in F.opt(playUI as FirefighterPlayUI)) firefighterPlayUI.init(car);

            // The car is initialized after the UI has subscribed to it, and before initAdvanced
            // hooks it to _state.
            car.init(initCarState: true);

            foreach (var actualCar in F.opt(car as AdvancedCar)) {
                actualCar.initAdvanced(_state);
            }

            // cleanup scene
            startPos.SetActive(false);

            // setup camera
            camera.transform.position = startPos.transform.position.with3(z: F.some(world.initialCameraZoom));

            // setup events
            car.finishTrigger.subscribe(_ => finish());
            // Coins are hidden on pickup, and the activeSelf check stops a second trigger from
            // counting one twice. A star's component is destroyed, so it counts only once.
            car.carTrigger.subscribe(c => {
                var go = c.gameObject;
                if (go.activeSelf && c.CompareTag("coin")) {
                    go.SetActive(false);
                    coins++;
                    var sound = worldLp.customCoinSound;
                    if (sound) {
                        sound.play();
                    } else {
                        AudioPlayer.play(coinAudio);
                    }
                } else {
                    var achievementStar = go.GetComponent<AchievementStar>();
                    if (achievementStar) {
                        achievementStars.value++;
                        Destroy(achievementStar);
                    }
                }
            });

            prevVelocity = Vector2.zero;

            // Hit sounds are keyed by sprite instance id; a repeated sprite keeps the last sound
            // listed.
            collisionSounds = new Dictionary<int, SoundInfo>();
            foreach (var data in worldLp.hitSoundData) {
                if (data.sprite == null || data.sound == null) {
                    Log.error("Hit Sound Data element is not set in [" + worldLp.name + "]");
                } else {
                    var spriteId = data.sprite.GetInstanceID();
                    collisionSounds[spriteId] = data.sound;
                }
            }
            car.collisions.subscribe(carCollision);

            {
                // Each configured sprite gets its own looping player on the car body. prevSound,
                // captured by both subscriptions, tracks which player is active.
                var driveSounds = new Dictionary<int, ContinuousSoundPlayer>();
                {
                    Option<ContinuousSoundPlayer> prevSound = F.none<ContinuousSoundPlayer>();
                    foreach (var soundData in worldLp.driveSoundData) {
                        if (soundData.sprite == null || soundData.sound == null) {
                            Log.error("Drive Sound Data element is not set in [" + worldLp.name + "]");
                            continue;
                        }
                        var spriteId = soundData.sprite.GetInstanceID();

                        var player = car.body.gameObject.AddComponent<ContinuousSoundPlayer>();
                        player.init(soundData.sound, false);
                        // A repeated sprite replaces the earlier entry, and the earlier player
                        // component stays on the body unplayed.
                        driveSounds[spriteId] = player;
                    }
                    // On every wheel-contact change, the previous surface sound stops and the new
                    // surface's player, if any, starts at the current speed ratio. No contact or
                    // an unknown sprite leaves silence.
                    car.wheelTouch.subscribe(opt => {
                        foreach (var sound in prevSound) {
                            sound.stop();
                        }

                        prevSound = opt.flatMap(
                            spr => driveSounds.get(spr.GetInstanceID())
                                .tap(sp => sp.playWithVolume(car.getCurrentSpeedRatio()))
                        );
                    });
                    // The active surface sound's volume follows speed on every fixed step.
                    car.onFixedUpdate.subscribe(_ => {
                        if (prevSound.isSome) prevSound.get.setVolume(car.getCurrentSpeedRatio());
                    });

                    // The generic engine loop is silent when the car disables it or brings its own
                    // custom audio; otherwise it plays only if sounds are enabled.
                    if (car.disableCarAudio || carSprites.map(cs => cs.customAudio != null).getOrElse(false)) {
                        carDriveAudio.Stop();
                    } else if (Settings.soundsEnabled.value) {
                        carDriveAudio.Play();
                    
                        carDriveAudio.outputAudioMixerGroup = worldLp.carAudioGroup;
                    }
                }
            }

            var finishGO = GameObject.Find("Level/Finish");
            if (finishGO != null) {
                // Sets the finish object's local z to 0.1.
                finishGO.transform.localPosition = finishGO.transform.localPosition.with3(z: F.some(.1f));
            }

            const bool fastPhysics = true;
            if (fastPhysics) {
                // Interpolation is turned on for every Rigidbody2D found in the active scene.
                var rigidbodies = SceneManager.GetActiveScene().findObjectsOfTypeAll<Rigidbody2D>();
                foreach (var r in rigidbodies) {
                    r.interpolation = RigidbodyInterpolation2D.Interpolate;
                }
            }

            // Every game plugin on the world object gets the world, this screen and the car, after
            // everything else is wired.
            foreach (var gamePlugin in world.gameObject.GetComponents<BaseGamePlugin>()) {
                gamePlugin.init(world, this, car);
            }

            // Set last, so Update, FixedUpdate and instance see only a fully built screen.
            initialized = true;

            // Queued callbacks fire once and the queue is dropped; later registrations run
            // immediately.
            _onPlayScreenInitialized?.Invoke(this);
            _onPlayScreenInitialized = null;
            return this;
        }

        /// <summary>
        /// A parental gate only pauses the level and keeps it. Any other screen destroys the play
        /// UI, clears initialized and loads the empty scene.
        /// </summary>
        public override bool disable(Screen newScreen) {
            if (newScreen is ParentalGateScreen) {
                pause();
                return true;
            }

            if (playUI) {
                disable();
                Destroy(playUI.gameObject);
                initialized = false;
            }
            SceneManager.LoadScene((int) SRScenes.Empty);

            return recordInHistory;
        }

        void pause() {
            paused = true;
            stopTime.active = true;
        }

        void resume() {
            paused = false;
            stopTime.active = false;
        }

        /// <summary>
        /// Coming back after a parental-gate pause restores time.
        /// </summary>
        public void OnEnable() {
            if (paused) {
                resume();
            }
        }

        public void lose() {
            if (_state.value != PlayState.PLAYING) return;

            _state.value = PlayState.LOST;
            levelEnded(won: false);
        }

        /// <summary>
        /// Runs once per level. The finish sound is kept alive across scene loads, and WON with the
        /// result follows after finishDelaySeconds on Unity time.
        /// </summary>
        private void finish() {
            if (_state.value != PlayState.PLAYING) return;

            _state.value = PlayState.FINISHED;

            if (worldLp.finishSound)
                DontDestroyOnLoad(worldLp.finishSound.play().gameObject);
            playUI.completedLevel(getLevelPlayTime());
            ASync.WithDelay(finishDelaySeconds,
                () => {
                    _state.value = PlayState.WON;
                    levelEnded(won: true);
                }, this, TimeScale.Unity);
        }

        /// <summary>
        /// Average FPS over the whole level in real time: 1200 frames in 20 s gives 60.
        /// </summary>
        private void levelEnded(bool won) {
            carDriveAudio.Stop();

            // Calculate FPS
            float realTimePerformanceTime = Time.realtimeSinceStartup - realStartTime;
            int gameFrameCount = Time.frameCount - startFrame;
            float fps = gameFrameCount / realTimePerformanceTime;

            _finished.push(new LevelCompletedData(
                won: won, coins: coins, stars: achievementStars.value,
                clickGoCount: clickedGoTimes, playTime: getLevelPlayTime(),
                fps: fps,
                advancedData: F.opt(car as AdvancedCar).map(adv => new LevelCompletedAdvancedData(
                    backflips: adv.backflips.value,
                    frontflips: adv.frontflips.value,
                    perfectRun: adv.perfectRun.value
                )),
                distance: distance,
                finishPlace: finishedPlace
            ));
            // Place and distance are cleared once the result has been pushed.
            finishedPlace = F.none<FinishPlace>();
            distance = 0f;
        }

        /// <summary>
        /// Called when an external force hits the car, so the resulting velocity jump does not
        /// shake the camera.
        /// </summary>
        public void gotForce() { pauseShake = 5; }

        /// <summary>
        /// True while gotForce's countdown has not passed zero.
        /// </summary>
        public bool shakeIsPaused() { return pauseShake >= 0; }

        /// <summary>
        /// A SoundOnCarCollision on the other body wins. Otherwise the collider's sprite, then the
        /// body's sprite, is looked up in collisionSounds. A collision with no sprite plays
        /// nothing.
        /// </summary>
        void carCollision(Collision2D col) {
            SoundInfo sound = null;
            if (col.rigidbody && col.rigidbody.gameObject) {
                var soundOnCarCollision = col.rigidbody.gameObject.GetComponent<SoundOnCarCollision>();
                if (soundOnCarCollision) sound = soundOnCarCollision.sound;
            }
            if (sound == null) {
                Sprite sprite = null;
                if (col.collider && col.collider.gameObject) {
                    sprite = getSpriteForSound(col.collider.gameObject);
                }

                if (!sprite) {
                    if (col.rigidbody && col.rigidbody.gameObject) {
                        sprite = getSpriteForSound(col.rigidbody.gameObject);
                    }
                }

                if (!sprite) return;

                var spriteId = sprite.GetInstanceID();
                collisionSounds.TryGetValue(spriteId, out sound);
            }

            if (sound != null) {
                float relativeVelocityMag = col.relativeVelocity.magnitude;
                float bounciness = col.collider.sharedMaterial ? col.collider.sharedMaterial.bounciness : 0.0f;
                // experimental value
                relativeVelocityMag /= 1 + bounciness;

                const float sensitivityThreshold = 2f;
                // Hits below 2 after that scaling make no sound.
                if (relativeVelocityMag < sensitivityThreshold) return;

                int soundId = sound.GetInstanceID();
                int currentCollisionSoundCount;
                activeCollisionSounds.TryGetValue(soundId, out currentCollisionSoundCount);
                // Soft hits (below 8) play only when none of this sound is active. Hard hits allow
                // up to 4 at once, or maxSimultaneousSounds with customDelay.
                bool playSound = relativeVelocityMag < 8f ? currentCollisionSoundCount < 1
                                 : currentCollisionSoundCount < 4;
                if (sound.customDelay) {
                    playSound = relativeVelocityMag < 8f ? currentCollisionSoundCount < 1
                                : currentCollisionSoundCount < sound.maxSimultaneousSounds;
                }
                if (playSound) {
                    ++currentCollisionSoundCount;
                    var player = sound.play();
                    if (relativeVelocityMag < 8f) {
                        // Soft hits are quieter in proportion: 4 plays at half volume.
                        player.volume *= (relativeVelocityMag / 8f);
                    }
                    activeCollisionSounds[soundId] = currentCollisionSoundCount;
                    float delay = 0.2f;
                    if (sound.customDelay) {
                        delay = sound.delayBetweenSounds;
                    }
                    // The slot is freed after the delay, 0.2 s unless the sound sets its own,
                    // which limits how often the sound repeats.
                    ASync.WithDelay(delay, 
                        () => {
                            --activeCollisionSounds[soundId];
                        }, timeScale: TimeScale.Unity);
                }
            }
        }

        /// <summary>
        /// Prefers the rendered sprite and falls back to a SpriteSoundReference; returns null if
        /// neither exists.
        /// </summary>
        private static Sprite getSpriteForSound(GameObject go) {
            var r = go.GetComponent<SpriteRenderer>();
            if (r && r.sprite) {
                return r.sprite;
            } else {
                var srp = go.GetComponent<SpriteSoundReference>();
                if (srp) {
                    return srp.sprite;
                }
                return null;
            }
        }

        /// <summary>
        /// Volume falls off with distance only when the level part enables it; otherwise it is full
        /// volume.
        /// </summary>
        public float soundEffectVolume(Vector3 position) {
            if (world && worldLp.useSoundEffectPlayerDistance) {
                return ContinuousSoundInfo.calculateVolume(position, worldLp.soundDistanceCurve, worldLp.soundMaxDistance);
            }
            return 1f;
        }

        /// <summary>
        /// Back is delegated to the play UI while one exists.
        /// </summary>
        public override bool handleBack() {
            if (playUI) return playUI.handleBack();
            else return base.handleBack();
        }
    }
}
