/*
 * Runs the level's hero-fight play UI. The player drives a car until it touches an event-start
 * trigger; the car is then set onto the ground, a hero car is enabled in its place, Ben walks to
 * the start point, and a hero-select screen waits for a pick. The picked hero gets melee and
 * ranged attack modules, projectile hooks, an ultimate click handler and a per-frame animation
 * update, all tracked in one disposable tracker for that fight. An event-end trigger on the hero
 * car freezes it, waits a respawn delay, disposes that tracker and hands control and audio back to
 * the original car. Two flags keep the phases in order: eventInProgress pairs each start with one
 * end, and fightingModeOn lets attack modules change controls only during a fight.
 */
using System;
using Assets.Code.BenTen;
using Assets.Code.Cars;
using Assets.Code.Cars.assets;
using Assets.Code.Cars.Projectiles;
using Assets.Code.Configuration;
using Assets.Code.Init;
using Assets.Code.Screens.PlayUI.BenTen;
using Assets.Code.Screens.PlayUI.Modules;
using com.beltelor.ObroVia.Analytics;
using com.beltelor.ObroVia.Components.Controller;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.dispose;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Tween.fun_tween;
using com.beltelor.TLPLib.unity_serialization;
using Code.Screens.PlayUI.BenTen;
using JetBrains.Annotations;
using Assets.modules.code_events.Events;
using UnityEngine;
using UnityEngine.UI;
using unity_setting_handles;
using static com.beltelor.TLPLib.Functional.F;

namespace Assets.Code.Screens.PlayUI {
    /// <summary>
    /// Scene-side holder of the serialized references. The nested Init does the runtime work and
    /// reads ultimateFillPerHit, heroImages, the modules and the buttons from here through its
    /// backing field.
    /// </summary>
    public class BenTenPlayUI: StandardPlayUIBase {
        /// <summary>
        /// Byte-backed list of the five heroes. heroSprite in setFightingMode maps each of them to
        /// a health icon sprite and throws for any other value.
        /// </summary>
        public enum HeroType: byte {
            FourArms,
            HeatBlast,
            CannonBolt,
            DiamondHead,
            XLR8
        }
        
        /// <summary>
        /// Short aliases for the two button states.
        /// </summary>
        private const ButtonState
            On = ButtonState.Enabled,
            Off = ButtonState.Disabled;

        [SerializeField, NotNull] private StandardPlayUI.PausePanelBindingPrefab _pausePanel;
        [SerializeField, NotNull] private BenTenHeroSelectBinding heroSelectBinding;
        [SerializeField, NotNull] private BenTenHeroImages heroImages;
        [SerializeField, NotNull] private LoopingAttacksModule meleeModule;
        [SerializeField, NotNull] private LoopingAttacksModule rangedModule;
        [SerializeField, NotNull] private BenTenBindingPrefab benTenBinding;
        [SerializeField, NotNull] private Image target;
        [SerializeField, NotNull] private Image healthIcon;
        [SerializeField, NotNull] private BenTenUltimateButton ultimateButton;
        [SerializeField, NotNull] private GameObject forwardPointer, backPointer, meleePointer, rangedPointer, ultimatePointer;
        /// <summary>
        /// Fill added to the ultimate bar per counted hit. With the default 0.1, three hits on an
        /// empty bar make it read about 0.3. The binding's hit callback and fillAbilityBar both add
        /// this same step.
        /// </summary>
        [SerializeField] private float ultimateFillPerHit = 0.1f;

        [Serializable] class BenTenBindingPrefab : TagPrefab<BenTenBinding> {}
        /// <summary>
        /// Read-only sprite set. The ben sprite goes on the health icon when a fight ends; the
        /// other five are chosen per selected hero.
        /// </summary>
        [Serializable] class BenTenHeroImages {
            [SerializeField, NotNull] private Sprite _ben, _cannonBolt, _diamondHead, _fourArms, _heatBlast, _xlr8;

            public Sprite ben { get { return _ben; } }
            public Sprite cannonBolt { get { return _cannonBolt; } }
            public Sprite diamondHead { get { return _diamondHead; } }
            public Sprite fourArms { get { return _fourArms; } }
            public Sprite heatBlast { get { return _heatBlast; } }
            public Sprite xlr8 { get { return _xlr8; } }
        }

        /// <summary>
        /// The level's play UI with the parts that it holds: the hero select, and the hero car made
        /// from its binding beside the player's car; an enemy hit in melee fills the ultimate bar.
        /// </summary>
        public Init init(
            BaseCar car, Camera camera, PlayScreen.Init.LevelInit.HealthManager healthManager,
            LORVARELAnalytics analytics, IRxVal<uint> revivesUsed, int worldsUnlocked, string levelLabel,
            bool firstTimeExperience
        ) {
            // Shared ultimate fill, starting empty. It is handed both to the binding's hit
            // callback and to Init, so hits and the ultimate button act on one value.
            var abilityBarFill = RxRef.a(0f);
            var binding = new BenTenBinding.Init(
                benTenBinding.prefab.clone(), car.transform, () => abilityBarFill.value += ultimateFillPerHit,
                RxRef.a(false), healthManager
            );
            // Passes a fresh tracker as the fight tracker and false for the time-scale flag. The
            // dash is set only if the car implements IDash. No car audio clip is passed, so the
            // clip swap in endFightingMode is skipped for UIs built here.
            return new Init(
                this, new DisposableTracker(), camera, RxRef.a(car), RxRef.a(false), healthManager,
                RxVal.cached(false), new VibrationManager(), car, binding,
                new BenTenHeroSelectBinding.Init(heroSelectBinding, worldsUnlocked), abilityBarFill, F.opt(car as IDash),
                F.none<AudioClip>(), new Lazy<ICarAudioPlayer>(() => new SimpleCarAudioPlayer(car)), analytics,
                revivesUsed, worldsUnlocked, levelLabel, firstTimeExperience
            );
        }

        /// <summary>
        /// Runtime state of the play UI. Its constructor wires the whole fight flow at once, so the
        /// instance is live as soon as it is built.
        /// </summary>
        public class Init: StandardPlayUIBase.Init {
            private readonly BenTenPlayUI backing;
            private readonly Camera camera;
            private readonly IRxRef<BaseCar> carRx;
            private readonly IRxRef<bool> ignoreTimeScale;
            private readonly PlayScreen.Init.LevelInit.HealthManager healthManager;
            /// <summary>
            /// Holds everything that lives only for one fight; endFightingMode disposes it.
            /// </summary>
            private readonly DisposableTracker fightModeDt;
            private readonly BaseCar car;

            /// <summary>
            /// True from a completed hero selection until the matching end event. A start while it
            /// is true, or an end while it is false, is logged and ignored.
            /// </summary>
            private bool eventInProgress;
            /// <summary>
            /// Set on entering fight mode and cleared on leaving it; setFightingControls does
            /// nothing while it is false.
            /// </summary>
            private bool fightingModeOn;

            private readonly BenTenBinding.Init benTenBinding;
            private readonly BenTenHeroSelectBinding.Init chooseHero;

            private readonly IRxRef<float> abilityBarFill;
            private readonly Option<IDash> dashOpt;

            private readonly Option<AudioClip> carAudioClip;
            private readonly LORVARELAnalytics analytics;
            private readonly int worldsUnlocked;
            private readonly string levelLabel;
            private readonly bool firstTimeExperience;

            /// <summary>
            /// currentlyAttacking is shared by both attack modules and by the ultimate gate, so an
            /// attack in progress blocks the ultimate. Melee and ranged start allowed; the ultimate
            /// starts off.
            /// </summary>
            private readonly IRxRef<bool>
                currentlyAttacking = RxRef.a(false),
                meleeEnabled = RxRef.a(true),
                rangedEnabled = RxRef.a(true),
                ultimateEnabled = RxRef.a(false);

            /// <summary>
            /// Pushed once per ultimate click, before the bar is reset.
            /// </summary>
            private readonly Subject<Unit> ultimatePressed = new Subject<Unit>();

            private BenTenHeroCar heroCar => benTenBinding.heroCar;

            private void fillAbilityBar() => abilityBarFill.value += backing.ultimateFillPerHit;
            
            /// <summary>
            /// Swaps the active car. Audio on the car currently in carRx is stopped, audio on
            /// newCar is started, and only then is carRx updated, so the old car is read before it
            /// is overwritten. Cars without a player car or an audio player are passed over
            /// silently.
            /// </summary>
            private void setCar(BaseCar newCar) {
                void changedAudioState(BaseCar car, bool play) {
                    if (car.maybePlayerCar.valueOut(out var playerCar)) {
                        if (playerCar.maybeCarAudioPlayer.valueOut(out var audioPlayer)) {
                            if (play) audioPlayer.playAudio();
                            else audioPlayer.stopAudio();
                        }
                    }
                }
                
                changedAudioState(carRx.value, false);
                changedAudioState(newCar, true);
                carRx.value = newCar;
            }

            /// <summary>
            /// Wires both trigger chains once, at construction. The collider, body and wheel lists
            /// are captured from the car now, so parts added to the car later are not toggled.
            /// </summary>
            private void setupFightingMode(
                Subject<Unit> heroSelectionCompleted, HeroDamageMultiplier damageMultiplier
            ) {
                var carColliders = car.GetComponentsInChildren<Collider2D>();
                var carRigids = car.GetComponentsInChildren<Rigidbody2D>();
                var wheelSprites = car.GetComponentsInChildren<WheelSprite>();

                // Setting hero
                car.carTrigger
                    .filter(a => a.CompareTag(Tags.event_start))
                    .collect(a => a.GetComponentOption<BenTenEventStart>().filter(e => !e.triggered))
                    .flatMap(startEvent => {
                        // Ben's walk target is read first. The event is then marked at once, so a
                        // second overlap with the same trigger fails the !e.triggered filter.
                        var startPos = startEvent.eventStartPosition.position;
                        // Trigger once
                        startEvent.setTriggered();
                        // The hero car's bodies become Dynamic so it simulates during the fight;
                        // the end chain sets them back to Static.
                        foreach (var body in heroCar.GetComponentsInChildren<Rigidbody2D>()) {
                            body.bodyType = RigidbodyType2D.Dynamic;
                        }
                        
                        // The binding's target area is kinematic, so it follows its transform
                        // rather than physics forces.
                        benTenBinding.backing.colliderTargetArea.bodyType = RigidbodyType2D.Kinematic;
                        
                        // Disabling rigidbodies and colliders from car in order to stop car push sphere around.
                        disableCarRigidbodiesAndColliders(false);
                        
                        // Casts up to 200 units down onto the terrain layer from the car body. The
                        // landing below assumes ground is found within that range.
                        var hitInfo = Physics2D.Raycast(
                            car.body.transform.position, Vector2.down, 200f, Layers.Terrain.mask
                        );
                        // Signed angle between the car's up vector and the ground normal. The
                        // rotation tween adds it to the body's local Z, so the body lines up with
                        // the slope.
                        var angleToGround = ((Vector2) car.body.transform.up).signedAngle(hitInfo.normal);
                        var shiftStep1 = Tweener.tweenLocalRotation(
                            car.body.transform, car.body.transform.localEulerAngles,
                            car.body.transform.localEulerAngles.addZ(angleToGround), Eases.linear, 0.5f
                        );
                        
                        // Moves the body to 2.45 units above the hit point; for example, a hit at
                        // y = 3 puts the body at y = 5.45.
                        var shiftStep2 = Tweener.tweenPosition(
                            car.body.transform, car.body.transform.position,
                            hitInfo.point.addY(2.45f), Eases.linear, 0.5f, false
                        );
                        
                        // Both tweens are inserted at time 0 and last 0.5 seconds. Rotation and
                        // move therefore run together, and the future completes after about half a
                        // second.
                        var future = TweenTimeline.builder()
                            .insert(0f, shiftStep1)
                            .insert(0f, shiftStep2)
                            .build()
                            .managed()
                            .play()
                            .onEnd
                            .toFuture();
                        
                        return future.flatMap(__ => {
                            // The settled body position becomes the spot where the hero car
                            // appears and Ben starts walking.
                            var shift = car.body.transform.position;
                            // Disabling physics and collider simulations.
                            disableCarRigidbodiesAndColliders(false);
                            
                            // Every button is disabled while Ben walks and the hero is chosen;
                            // health stays shown.
                            overrideControlsState(
                                ButtonState.Disabled,
                                ButtonState.Disabled,
                                ButtonState.Disabled,
                                HealthBindingState.Enabled
                            );
                            
                            enableHeroCar(shift);
                            benTenBinding.enableBen();
                            // Ben walks from the car's spot to the event's start position over 3
                            // seconds.
                            var benMove = moveBenToPos(shift, startPos);
                            
                            return benMove.flatMap(_ => {
                                CodeEventExts.invoke(benTenBinding.backing.onHeroWalked);
                                // After the walk, the hero-walked event fires and the chain waits
                                // the pop delay, carrying startPos on to the hero select.
                                return Future.delay(benTenBinding.backing.chooseHeroScreenPopDelay, startPos);
                            });
                        });
                    })
                    .flatMap(startPos => setChooseHeroMode().map(heroPrefab => t(heroPrefab, startPos)))
                    .flatMap(tpl => {
                        // Once a hero is picked, the select screen is hidden and the chosen event
                        // fires. The hero and start position then wait onHeroChosenDelay before
                        // fight mode begins.
                        chooseHero.setActive(false);
                        CodeEventExts.invoke(benTenBinding.backing.onHeroChosen);
                        return Future.delay(benTenBinding.backing.onHeroChosenDelay, tpl);
                    })
                    .subscribe(tracker, tpl => {
                        // This guard pairs starts with ends. An overlapping start is dropped here,
                        // after its select screen has already run.
                        if(eventInProgress) {
                            Log.d.error($"{nameof(BenTenEventStart)} was triggered, but current event is not finished yet");
                            return;
                        }
                        // The binding is disabled here and re-enabled by setFightingMode through
                        // enableHeroCar.
                        benTenBinding.disable();
                        var (selectedHero, position) = tpl;
                        // The hero car is placed at Ben's walk target for the fight.
                        setFightingMode(selectedHero, position, damageMultiplier);
                        // First-time players get the fixed FTUE step. Others report the level
                        // label, the hero type name (for example "XLR8") and the worlds unlocked.
                        if (firstTimeExperience) {
                            analytics.report(new AE_Eltanix_FTUE("1_AlienSelection"));
                        }
                        else {
                            analytics.report(new AE_Eltanix_AlienSelection(levelLabel, selectedHero.prefab.heroType.ToString(),
                                worldsUnlocked));
                        }
                        
                        heroSelectionCompleted.push(unit);
                        // The flag is set only after the selection completes, so the end chain
                        // rejects any end that arrives earlier.
                        eventInProgress = true;
                    });
                
                // Ending fighting mode
                heroCar.carTrigger
                    .filter(a => a.CompareTag(Tags.event_end))
                    .collect(a => a.GetComponentOption<BenTenEventEnd>().filter(e => !e.triggered))
                    .flatMap(endEvent => {
                        // Trigger once
                        endEvent.setTriggered();
                        // Static bodies hold the hero car in place during the respawn delay.
                        foreach (var body in heroCar.GetComponentsInChildren<Rigidbody2D>()) {
                            body.bodyType = RigidbodyType2D.Static;
                        }
                        
                        CodeEventExts.invoke(endEvent.onEventEnd);
                        // Driving controls stay disabled for the delay; endFightingMode re-enables
                        // them.
                        setDrivingControls(ButtonState.Disabled);
                        return Future.delay(endEvent.respawnDelay, unit);
                    })
                    .subscribe(tracker, _ => {
                        if(!eventInProgress) {
                            Log.d.error($"{nameof(BenTenEventEnd)} was triggered, but no event is started");
                            return;
                        }
                        endFightingMode();
                        eventInProgress = false;
                    });

                // Undoes fight mode in order. It clears the flag so late control requests from
                // attack modules are ignored, disposes the fight's tracked items, hides the
                // binding, restores the car's physics, hands audio and control back to the car,
                // and puts Ben's image on the health icon.
                void endFightingMode() {
                    fightingModeOn = false;
                    fightModeDt.Dispose();
                    benTenBinding.disable();
                    disableCarRigidbodiesAndColliders(true);
                    setCar(car);
                    setDrivingControls(ButtonState.Enabled);
                    backing.healthIcon.sprite = backing.heroImages.ben;
                    
                    // Changes audio to ben's audio
                    foreach (var clip in carAudioClip) {
                        foreach(var audioPlayer in car.maybePlayerCar.flatMap(a => a.maybeCarAudioPlayer)) {
                            audioPlayer.changeAudioClip(clip, true);
                        }
                    }
                }

                // The argument is the on state. False turns colliders, simulation, gravity and
                // wheel sprites off. True turns them back on with gravity scale 1, not any earlier
                // value.
                void disableCarRigidbodiesAndColliders(bool enable) {
                    foreach (var col in carColliders) {
                        col.enabled = enable;
                    }
                    
                    foreach (var body in carRigids) {
                        body.gravityScale = enable ? 1 : 0;
                        body.simulated = enable;

                        foreach (var wheel in wheelSprites) wheel.setEnabled(enable);
                    }
                }
            }

            /// <summary>
            /// Shows Ben's animation object and tweens it linearly. The tween is tracked on the UI
            /// tracker, and the returned future completes when the tween ends.
            /// </summary>
            private Future<Unit> moveBenToPos(Vector3 startPos, Vector3 endPos) {
                var benTransform = benTenBinding.backing.benAnimation;
                benTransform.gameObject.SetActive(true);
                var benMoveTween = Tweener.tweenPosition(
                    benTransform.transform, startPos, endPos, Eases.linear, 3f, false
                ).managed().play();
                tracker.track(benMoveTween);
                return benMoveTween.onEnd.toFuture(unit);
            }

            /// <summary>
            /// Shows the select screen and completes with the next hero the select binding emits.
            /// </summary>
            private Future<BenTenHeroPrefab> setChooseHeroMode() {
                backing.heroSelectBinding.gameObject.SetActive(true);
                chooseHero.setActive(true);
                return chooseHero.heroChosen.toFuture();
            }

            /// <summary>
            /// Sets up one fight for the selected hero. Everything tracked in fightModeDt is torn
            /// down by endFightingMode, while the ultimate button init goes to the UI tracker.
            /// </summary>
            private void setFightingMode(
                BenTenHeroPrefab selectedHero, Vector3 pos, HeroDamageMultiplier damageMultiplier
            ) {
                fightingModeOn = true;
                setFightingControls(ButtonState.Enabled);
                // Each projectile instance tracked during fight mode gets the damage multiplier
                // and an on-hit hook. Only projectiles marked fillsUltimateBar add to the bar. The
                // removal callback does nothing.
                BenTenProjectile.instances.track(fightModeDt, p => {
                    p.setDamageMultiplier(damageMultiplier);
                    p.subscribeOnHit(() => {
                        if (p.fillsUltimateBar) {
                            fillAbilityBar();
                        }
                    });
                }, p => { });
                var benTenHero = benTenBinding.setHero(selectedHero, damageMultiplier);
                
                enableHeroCar(pos);

                // Maps the hero type to its health icon sprite; a byte value outside the five enum
                // members throws.
                Sprite heroSprite(HeroType heroType) => heroType switch
                {
                    HeroType.FourArms => backing.heroImages.fourArms,
                    HeroType.HeatBlast => backing.heroImages.heatBlast,
                    HeroType.CannonBolt => backing.heroImages.cannonBolt,
                    HeroType.DiamondHead => backing.heroImages.diamondHead,
                    HeroType.XLR8 => backing.heroImages.xlr8,
                    _ => throw new ArgumentOutOfRangeException(nameof(heroType), heroType, $"Can't find hero of type {nameof(heroType)}")
                };

                backing.healthIcon.sprite = heroSprite(selectedHero.prefab.heroType);

                fightModeDt.track(benTenHero);
                
                // Melee module. It is active while actions are enabled and melee is allowed, and
                // it is driven by the x input action. It shares currentlyAttacking and can change
                // buttons through setFightingControls.
                fightModeDt.track(new LoopingAttacksModule.Init<BenTenEnemy>(
                    backing.meleeModule, benTenHero.backing.meleeAttacks,
                    actionsActive.isEnabled().zip(meleeEnabled, F.and2), currentlyAttacking,
                    backing.target, camera, benTenBinding.backing.nonSeekingDirection, 
                    benTenBinding.backing.colliderTargetArea,
                    heroCar, setFightingControls, dashOpt, InputController.playerActions.x
                ));
                
                // Ranged module with the same wiring, gated by rangedEnabled and driven by the y
                // input action.
                fightModeDt.track(new LoopingAttacksModule.Init<BenTenEnemy>(
                    backing.rangedModule, benTenHero.backing.rangedAttacks,
                    actionsActive.isEnabled().zip(rangedEnabled, F.and2), currentlyAttacking,
                    backing.target, camera, benTenBinding.backing.nonSeekingDirection, 
                    benTenBinding.backing.colliderTargetArea,
                    heroCar, setFightingControls, dashOpt, InputController.playerActions.y
                ));

                // Option holding the ultimate in its XLR form. The click handler below uses it to
                // pick the attack call that also controls time scale.
                var xlrUltimate = benTenHero.backing.ultimateAttack.asXlrUltimate();
                // The ultimate is usable only while it is allowed, actions are active and no
                // attack is running.
                var canUseUltimate = ultimateEnabled
                    .zip(actionsActive.isEnabled(), currentlyAttacking, (ultimateEnabled_, actionsActive, attacking) =>
                        ultimateEnabled_ && actionsActive && !attacking);
                
                var itemInit = new BenTenUltimateButton.Init(
                    backing.ultimateButton, 
                    abilityBarFill,
                    canUseUltimate,
                    backing
                );

                tracker.track(itemInit);

                void setUltimateControls(ButtonState state) =>
                    overrideControlsState(state, state, state, HealthBindingState.SameAsGoButton);
                
                // Click handler. It signals the press and empties the bar. If a movement-lock
                // duration is set, it grants invincibility for that long. It then runs the attack,
                // with controls overridden through setUltimateControls.
                itemInit.button.onClick.subscribe(fightModeDt, _ => {
                    ultimatePressed.push(unit);
                    abilityBarFill.value = 0;
                    
                    foreach (var duration in benTenHero.backing.ultimateAttack.disableMovementWhileAttacking.value) {
                        healthManager.setInvincibilityCooldown(duration.seconds);
                    }

                    // Lets the XLR attack switch the hero car and the shared time-scale flag
                    // together.
                    void changeTimeScaleState(bool ignore) {
                        heroCar.ignoreTimescale = ignore;
                        ignoreTimeScale.value = ignore;
                    }
                    
                    if (xlrUltimate.valueOut(out var xlrAttack)) {
                        xlrAttack.attack(heroCar, setUltimateControls, dashOpt, changeTimeScaleState);
                    } else {
                        benTenHero.backing.ultimateAttack.attack(heroCar, setUltimateControls, dashOpt);
                    }
                });
                
                var heroCarAudioPlayer = new SimpleCarAudioPlayer(heroCar);

                // Each frame feeds the hero's running animations with the car, its audio player,
                // the drive mode and the frames since the last wheel contact. The callback returns
                // true on every frame and is tracked in fightModeDt.
                fightModeDt.track(ASync.EveryFrame(() => {
                    benTenHero.backing.runningAnimations.update(heroCar, heroCarAudioPlayer.some<ICarAudioPlayer>(), heroCar.driveModeForSounds, heroCar.framesSinceLastWheelCollision);
                    return true;
                }));
            }

            /// <summary>
            /// Places and enables the hero car, then makes it the active car so audio follows it.
            /// </summary>
            private void enableHeroCar(Vector3 pos) {
                benTenBinding.setPosition(pos);
                benTenBinding.enable();
                setCar(heroCar);
            }

            /// <summary>
            /// Driving layout: the first two controls follow state, the third gets
            /// state.inverted(), and health is shown on every call.
            /// </summary>
            private void setDrivingControls(ButtonState state) {
                overrideControlsState(state, state, state.inverted(), HealthBindingState.Enabled);
            }

            /// <summary>
            /// Fight layout: the first control follows goEnabled, the second is off and the third
            /// is on. Outside fight mode the call is ignored, so modules calling it after a fight
            /// cannot change controls.
            /// </summary>
            private void setFightingControls(ButtonState goEnabled) {
                if (fightingModeOn) {
                    overrideControlsState(goEnabled, ButtonState.Disabled, ButtonState.Enabled, HealthBindingState.Enabled);
                }
            }

            /// <summary>
            /// Stores dependencies, then wires the fight flow and starts with driving controls
            /// disabled. It also subscribes the analytics and tutorial handlers on the UI tracker.
            /// </summary>
            public Init(
                BenTenPlayUI backing, DisposableTracker fightModeDt, Camera camera, IRxRef<BaseCar> carRx,
                IRxRef<bool> ignoreTimeScale, PlayScreen.Init.LevelInit.HealthManager healthManager,
                IRxVal<bool> useMobileControls, VibrationManager vibrationMgr, BaseCar car, 
                BenTenBinding.Init benTenBinding, BenTenHeroSelectBinding.Init chooseHero,
                IRxRef<float> abilityBarFill, Option<IDash> dashOpt,
                Option<AudioClip> carAudioClip, Lazy<ICarAudioPlayer> musicPlayer,
                LORVARELAnalytics analytics, IRxVal<uint> revivesUsed, int worldsUnlocked, string levelLabel, 
                bool firstTimeExperience
            ) : base(climbRateEnabled: false) {
                this.backing = backing;
                this.fightModeDt = fightModeDt;
                this.camera = camera;
                this.carRx = carRx;
                this.ignoreTimeScale = ignoreTimeScale;
                this.healthManager = healthManager;
                this.car = car;

                this.benTenBinding = benTenBinding;
                this.chooseHero = chooseHero;

                this.abilityBarFill = abilityBarFill;
                this.dashOpt = dashOpt;

                this.carAudioClip = carAudioClip;
                this.analytics = analytics;
                this.worldsUnlocked = worldsUnlocked;
                this.levelLabel = levelLabel;
                this.firstTimeExperience = firstTimeExperience;
                
                // The multiplier value is read once here, so every fight in this level uses the
                // same one.
                setupFightingMode(
                    new Subject<Unit>(), cross_level_state.LevelHeroMultiplier.instance.currentMultiplier.value
                );
                
                setDrivingControls(ButtonState.Disabled);
                
                // Player pref flag that defaults to false; it is set to true when a tutorial
                // trigger fires.
                var tutorialCompletedPrefVal = PrefVal.player.boolean("eltanix-controls-tutorial-completed", false);

                // Name of the last chosen hero type for reports, or "none" before any pick.
                var currentlySelectedHeroName = chooseHero.heroChosen
                    .map(hero => hero.some())
                    .toRxVal(F.none<BenTenHeroPrefab>())
                    .map(maybeHero => maybeHero.fold("none", hero => hero.prefab.heroType.ToString()));

                // On level end, first-time players get the final FTUE step. Others report revives
                // used, the level label and the hero name.
                progressState.filter(a => a == PlayScreen.PlayState.ENDED).subscribe(tracker, _ => {
                    if (firstTimeExperience)
                    {
                        analytics.report(new AE_Eltanix_FTUE("10_LevelComplete"));
                    }
                    else
                    {
                        analytics.report(new AE_Eltanix_Complete(revivesUsed.value, levelLabel, currentlySelectedHeroName.value));
                    }
                    
                });
                
                // Each pause reports the same three values.
                pauseState.filter(a => a == PlayUI.PauseState.PAUSED).subscribe(tracker, a => {
                    analytics.report(new AE_Eltanix_RacePaused(revivesUsed.value, levelLabel, currentlySelectedHeroName.value));
                });

                tutorialTriggered.subscribe(tracker, _ => tutorialCompletedPrefVal.value = true);
            }

            /// <summary>
            /// Sets every child Image to full opacity when enabled and to half when not, keeping
            /// each color's RGB.
            /// </summary>
            private static void setButtonAlpha(GameObject go, bool enabled) {
                var alpha = enabled ? 1f : 0.5f;
                foreach (var graphic in go.GetComponentsInChildren<Image>()) {
                    graphic.color = graphic.color.withAlpha(alpha);
                }
            }
        }
    }
}
