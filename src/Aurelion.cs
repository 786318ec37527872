/*
 * Sets up a custom playable character when the plugin loads, and wires the runtime rules that feed
 * its stardust mechanic. Awake binds a config key, loads assets and unlockables, and builds the
 * body prefab by cloning a stock body and replacing its mover, hurtboxes and state machines. It
 * then registers entity states, clones a monster master as an AI copy, and only after that
 * subscribes the hooks. The static characterPrefab is the shared state: CreatePrefab fills it, and
 * the skill setup methods and CreateDoppelganger read it. At run time the damage hook turns marker
 * damage types into ignite and bursts, and the damage and death hooks grant star items.
 */
using BepInEx;
using EntityStates;
using KinematicCharacterController;
using R2API;
using R2API.Utils;
using RoR2;
using R2API.ContentManagement;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using BepInEx.Configuration;

namespace Aurelion
{
    [BepInPlugin(MODUID, "AurelionSol", "2.0.5")]
    [BepInDependency("com.bepis.r2api.recalculatestats", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.damagetype", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.loadout", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.content_management", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.networking", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.prefab", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.language", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.sound", BepInDependency.DependencyFlags.HardDependency)]
    [BepInDependency("com.bepis.r2api.items", BepInDependency.DependencyFlags.HardDependency)]
    [NetworkCompatibility(CompatibilityLevel.EveryoneMustHaveMod, VersionStrictness.EveryoneNeedSameModVersion)]
    public partial class Aurelion : BaseUnityPlugin
    {
        /// <summary>
        /// Plugin identifier passed to the BepInPlugin attribute. It has to be a compile-time
        /// constant because attribute arguments cannot come from fields or config values.
        /// </summary>
        public const string MODUID = "com.Garterio.AurelionSol";

        /// <summary>
        /// Body prefab built once by CreatePrefab. It is static so the skill setup methods,
        /// CreateDoppelganger and other classes all reach the same clone, and it stays null until
        /// CreatePrefab has run.
        /// </summary>
        public static GameObject characterPrefab;
        public GameObject characterDisplay;
        /// <summary>
        /// Master prefab made by CreateDoppelganger; its CharacterMaster is pointed at
        /// characterPrefab.
        /// </summary>
        public GameObject doppelganger;
        /// <summary>
        /// Assigned to CharacterBody.bodyColor in CreatePrefab. The three components are RGB values
        /// in the 0 to 1 range, and alpha takes the three-argument Color constructor's value of 1.
        /// </summary>
        private static readonly Color characterColor = new Color(0.12941f, 0.19216f, 0.46275f);
        /// <summary>
        /// Static so other classes can read the same bound key. PassiveSetup reads its value to
        /// build the passive keyword text.
        /// </summary>
        public static ConfigEntry<KeyCode> KeyToggle;

        // Classic unity method, basically the entry point of the plugin
        private void Awake()
        {
            // Bind reads the key from the plugin's config file and creates the entry with LeftAlt
            // as its default the first time. It runs first so KeyToggle is set before any setup
            // method reads it.
            KeyToggle = this.Config.Bind(new ConfigDefinition("Orbiting Stars Radius Toggle Key", "Key"), KeyCode.LeftAlt, new ConfigDescription(""));

            // The order of these calls matters. CreatePrefab loads the model, portrait and
            // shader-backed materials from Assets.MainAssetBundle, so the bundle must be populated
            // first. The skins built there take unlockable defs from Achievements, so
            // RegisterUnlockables must also come earlier.
            Assets.PopulateAssets();
            Achievements.RegisterUnlockables();
            Prefabs.CreatePrefabs();
            // Fills characterPrefab. CreateDoppelganger reads it for bodyPrefab, so swapping the
            // two calls would leave the master pointing at null.
            CreatePrefab();
            RegisterStates();
            RegisterCharacter();
            CreateDoppelganger();
            // Handlers are attached last, after every prefab, buff and state they refer to has
            // been created.
            Hooks();
        }

        /// <summary>
        /// Subscribes every runtime handler in this class. The On.* entries are detours that wrap
        /// the game's own methods and must call orig themselves; the others are plain events.
        /// Nothing here unsubscribes, so the handlers stay attached for the rest of the session.
        /// </summary>
        private void Hooks()
        {
            // Wraps ProjectileController.Start so each star projectile can be linked to its owner
            // as it starts.
            On.RoR2.Projectile.ProjectileController.Start += ProjectileController_Start;
            Stage.onStageStartGlobal += Stage_onStageStartGlobal;
            RecalculateStatsAPI.GetStatCoefficients += RecalculateStatsAPI_GetStatCoefficients;
            On.RoR2.HealthComponent.TakeDamage += HealthComponent_TakeDamage;
            GlobalEventManager.onCharacterDeathGlobal += GlobalEventManager_onCharacterDeathGlobal;
        }

        /// <summary>
        /// Grants star items on kills. Two cases are checked in order, and a victim with the grav
        /// buff never reaches the second case even if the damage type also matches. Both the victim
        /// and the attacker bodies must exist, so a kill without a live attacker body grants
        /// nothing.
        /// </summary>
        private void GlobalEventManager_onCharacterDeathGlobal(DamageReport damageReport)
        {
            if (damageReport.victimBody && damageReport.attackerBody)
            {
                // Compared below with ==, not with a flag test. A kill only matches when its
                // damage type is exactly Stun1s plus BypassBlock with no other flag set.
                DamageType type = DamageType.Stun1s | DamageType.BypassBlock;
                if (damageReport.victimBody.HasBuff(Prefabs.grav))
                {
                    // CreatePrefab adds StardustCollector to this character's body, so a kill by
                    // the character itself pays out here directly.
                    var component = damageReport.attackerBody.GetComponent<StardustCollector>();
                    if (component && damageReport.attackerBody.inventory)
                    {
                        damageReport.attackerBody.inventory.GiveItem(Prefabs.star);
                    }
                    else
                    {
                        // Otherwise the star goes to the owners of grav spheres near the victim.
                        // Every tracked sphere is checked, so two spheres in range both pay out,
                        // and one owner with two such spheres receives two stars for a single
                        // kill.
                        var spheres = InstanceTracker.GetInstancesList<AurelionGravSphereBehaviour>();
                        foreach(var sphere in spheres)
                        {
                            // Measured from each sphere's centre to the victim's feet. With the 12
                            // unit limit, a victim 11.9 units away counts and one 12.1 units away
                            // does not.
                            float distance = Vector3.Distance(sphere.transform.position, damageReport.victimBody.footPosition);
                            if (distance <= 12 && sphere.owner)
                            {
                                var body = sphere.owner.GetComponent<CharacterBody>();
                                if (body && body.inventory)
                                {
                                    body.inventory.GiveItem(Prefabs.star);
                                }
                            }
                        }
                    }
                }
                else if (damageReport.damageInfo.damageType == type)
                {
                    // Once the kill has matched, the recognised combination is written back as
                    // plain Stun1s on the same DamageInfo.
                    damageReport.damageInfo.damageType = DamageType.Stun1s;
                    // The star is only given when the attacker's passive component has hasStardust
                    // set. A missing component, a false flag or a body without an inventory each
                    // skip the grant.
                    var component = damageReport.attackerBody.GetComponent<AurelionPassiveBehaviour>();
                    if (component && component.hasStardust && damageReport.attackerBody.inventory)
                    {
                        damageReport.attackerBody.inventory.GiveItem(Prefabs.star);
                    }
                }
            }
        }

        /// <summary>
        /// Prefix hook that turns marker damage types sent by this character into their real
        /// effects before the original TakeDamage applies the hit. Only hits whose attacker carries
        /// AurelionPassiveBehaviour and whose victim has a body are changed; every other hit passes
        /// through untouched. orig is called at the end in every case, so no hit is dropped here.
        /// </summary>
        private void HealthComponent_TakeDamage(On.RoR2.HealthComponent.orig_TakeDamage orig,
                HealthComponent self, DamageInfo damageInfo)
        {
            if (self.body && damageInfo.attacker && damageInfo.attacker.GetComponent<AurelionPassiveBehaviour>())
            {
                // Fetched again because the condition above only tests that it exists. The
                // controller supplies starCount for the burst and hasStardust for the star grant.
                var controller = damageInfo.attacker.GetComponent<AurelionPassiveBehaviour>();
                var body = damageInfo.attacker.GetComponent<CharacterBody>();
                // Without an attacker CharacterBody nothing is rewritten, and any marker type
                // reaches orig as it is.
                if (body)
                {
                    // Exact equality again, so BypassArmor alone acts as a marker. It is replaced
                    // by IgniteOnHit and tagged with the starburst modded type, which the stardust
                    // check at the end of this method looks for.
                    if (damageInfo.damageType == DamageType.BypassArmor)
                    {
                        damageInfo.damageType = DamageType.IgniteOnHit;
                        DamageAPI.AddModdedDamageType(damageInfo, Prefabs.starburst);
                    }
                    else if (damageInfo.damageType == DamageType.BonusToLowHealth)
                    {
                        // BonusToLowHealth alone marks a beam tick. Each tick adds one breath
                        // stack to the victim lasting one second, so stacks only build while ticks
                        // land faster than the stacks expire.
                        self.body.AddTimedBuff(Prefabs.breath, 1);
                        // At eight stacks the stacks are cleared and a burst fires, and the count
                        // restarts from zero. For example, eight ticks landing within one second
                        // reach the threshold, while ticks spaced more than a second apart never
                        // get past one stack.
                        if (self.body.GetBuffCount(Prefabs.breath) >= 8)
                        {
                            self.body.ClearTimedBuffs(Prefabs.breath);
                            // The burst effect is centred on the victim's core at scale 10, which
                            // matches the blast radius below.
                            EffectData bigBurstEff = new EffectData
                            {
                                origin = self.body.corePosition,
                                scale = 10
                            };
                            // The final true asks SpawnEffect to transmit the effect, so other
                            // clients see it as well.
                            EffectManager.SpawnEffect(Prefabs.aurelionFireBreathHitEffectLarge, bigBurstEff, true);
                            // Burst damage is body damage × (1.5 × attack speed + 0.01 × stars).
                            // With damage 12, attack speed 1.0 and 100 stars, that gives 12 × (1.5
                            // + 1.0) = 30. The clamp keeps a negative star count from pulling the
                            // multiplier below the attack-speed part. No falloff means every
                            // target inside the 10 unit radius takes the full amount.
                            BlastAttack blastAttack = new BlastAttack()
                            {
                                attacker = damageInfo.attacker,
                                baseDamage = body.damage * ((body.attackSpeed * 1.5f) + (Mathf.Clamp((controller.starCount * 0.01f), 0, float.MaxValue))),
                                baseForce = 200,
                                crit = body.RollCrit(),
                                damageType = DamageType.BypassBlock,
                                falloffModel = BlastAttack.FalloffModel.None,
                                procCoefficient = 1,
                                radius = 10,
                                position = self.body.corePosition,
                                attackerFiltering = AttackerFiltering.NeverHitSelf,
                                teamIndex = body.teamComponent.teamIndex,
                                damageColorIndex = DamageColorIndex.Luminous
                            };
                            // The blast's own hits come back through this hook with BypassBlock
                            // and no starburst tag, so they neither stack breath nor grant stars.
                            blastAttack.Fire();
                            // The tag goes on the triggering tick rather than on the blast, so one
                            // burst can grant at most one star through the check below.
                            DamageAPI.AddModdedDamageType(damageInfo, Prefabs.starburst);
                        }
                        // Cleared after every marked tick, whether it burst or not, so orig
                        // applies the tick with no damage type flags at all. This is what stops
                        // the marker flag from also having its normal game effect.
                        damageInfo.damageType = 0;
                    }

                    // Applies to any hit from this attacker that carries the starburst type,
                    // including the rewritten BypassArmor hits and any hit that already had the
                    // tag. Each such hit grants one star while hasStardust is set and the attacker
                    // has an inventory.
                    if(controller.hasStardust && damageInfo.HasModdedDamageType(Prefabs.starburst) && body.inventory)
                    {
                        body.inventory.GiveItem(Prefabs.star);
                    }
                }
            }
            orig(self, damageInfo);
        }

        /// <summary>
        /// Stat hook called whenever a body's stats are recalculated. It only changes bodies that
        /// currently carry the flight buff.
        /// </summary>
        private void RecalculateStatsAPI_GetStatCoefficients(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (sender.HasBuff(Prefabs.flight))
            {
                // damageMultAdd is summed across all handlers and applied as one multiplier. With
                // this +0.2 and another +0.3 source, damage ends up at 1 + 0.2 + 0.3 = 1.5 times
                // the base.
                args.damageMultAdd += 0.2f;
            }
        }

        /// <summary>
        /// Places the interactable prefab each time a stage named limbo starts. Only the server
        /// instantiates it, and NetworkServer.Spawn then replicates it to clients, so exactly one
        /// copy exists per stage start.
        /// </summary>
        private void Stage_onStageStartGlobal(Stage stage)
        {
            var sceneDef = stage.sceneDef;
            // The check skips stages that have no SceneDef.
            if (sceneDef)
            {
                // Compares baseSceneName, so only that one scene matches.
                if (sceneDef.baseSceneName == "limbo")
                {
                    // Clients skip this block and receive the object through the server's spawn
                    // instead.
                    if (NetworkServer.active)
                    {
                        GameObject interactableGameObject = UnityEngine.Object.Instantiate<GameObject>(Prefabs.aurelionInteractable);
                        // The object has no parent, so these local values act as world
                        // coordinates. They are fixed to that one scene.
                        interactableGameObject.transform.localPosition = new Vector3(-152.4677f, -22f, 519.8533f);
                        // Turned 90 degrees about the vertical axis.
                        interactableGameObject.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
                        NetworkServer.Spawn(interactableGameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Links a newly started star projectile to the controller on its owner. orig runs first so
        /// the projectile's own Start, including its owner setup, has finished before the link is
        /// made.
        /// </summary>
        private void ProjectileController_Start(On.RoR2.Projectile.ProjectileController.orig_Start orig,
                RoR2.Projectile.ProjectileController self)
        {
            orig(self);

            // Unity's overloaded null checks skip controllers that were destroyed during their own
            // Start.
            if (self && self.gameObject)
            {
                // Only projectiles that carry AurelionSecondaryBehaviour and have an owner are
                // linked. An owner without AurelionSecondaryController leaves the projectile
                // unlinked.
                if (self.GetComponent<AurelionSecondaryBehaviour>() && self.owner)
                {
                    var aurelionController = self.owner.GetComponent<AurelionSecondaryController>();
                    if (aurelionController)
                    {
                        // Overwrites any earlier reference, so the controller only ever tracks the
                        // most recently started star.
                        aurelionController.star = self.gameObject;
                    }
                }
            }
        }

        /// <summary>
        /// Removes the three helper transforms that come with the cloned stock body and returns the
        /// model asset from the mod's bundle. CreatePrefab then builds replacements with the same
        /// names and new offsets.
        /// </summary>
        private static GameObject CreateModel(GameObject main)
        {
            UnityEngine.Object.Destroy(main.transform.Find("ModelBase").gameObject);
            UnityEngine.Object.Destroy(main.transform.Find("CameraPivot").gameObject);
            UnityEngine.Object.Destroy(main.transform.Find("AimOrigin").gameObject);

            // Loads by asset name. If the name is not in the bundle, Unity returns null, and the
            // first model.transform access in CreatePrefab would then throw.
            var model = Assets.MainAssetBundle.LoadAsset<GameObject>("aurelion");

            return model;
        }

        /// <summary>
        /// Builds the playable body by cloning the stock Commando body and reshaping it. It adds a
        /// new transform hierarchy under ModelBase, stat values, renderer and skin data, a
        /// rigidbody-driven mover in place of the kinematic one, hurtboxes, a melee hitbox and
        /// extra state machines. The true argument to InstantiateClone registers the clone for
        /// networking, and the finished prefab is added to content at the end, so every spawned
        /// body inherits these settings.
        /// </summary>
        internal static void CreatePrefab()
        {
            // character body
            characterPrefab = PrefabAPI.InstantiateClone(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody"), "AurelionSolBody", true);
            // With localPlayerAuthority set, the owning client may send updates for this object's
            // network components.
            characterPrefab.GetComponent<NetworkIdentity>().localPlayerAuthority = true;
            // Components added here travel with every spawned instance. StardustCollector is the
            // component the death hook checks to give stars straight to the killer.
            characterPrefab.AddComponent<StarsAttachment>();
            characterPrefab.AddComponent<StardustCollector>();
            characterPrefab.AddComponent<AurelionSecondaryController>();

            // Must run before the new ModelBase is built, because this call is what removes the
            // cloned body's old transforms with the same names.
            var model = CreateModel(characterPrefab);

            // basebone
            GameObject modelBase = new GameObject("ModelBase");
            modelBase.transform.parent = characterPrefab.transform;
            // ModelBase sits 0.94 below the body root. The CameraPivot at 1.6 above it therefore
            // ends up 0.66 above the root, and the AimOrigin at 2.3 ends up 1.36 above the root.
            modelBase.transform.localPosition = new Vector3(0f, -0.94f, 0f);
            modelBase.transform.localRotation = Quaternion.identity;
            modelBase.transform.localScale = new Vector3(1f, 1f, 1f);

            // camera attachment
            GameObject cameraPivot = new GameObject("CameraPivot");
            cameraPivot.transform.parent = modelBase.transform;
            cameraPivot.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            cameraPivot.transform.localRotation = Quaternion.identity;
            cameraPivot.transform.localScale = Vector3.one;

            // aim origin
            GameObject aimOrigin = new GameObject("AimOrigin");
            aimOrigin.transform.parent = modelBase.transform;
            aimOrigin.transform.localPosition = new Vector3(0f, 2.3f, 0f);
            aimOrigin.transform.localRotation = Quaternion.identity;
            aimOrigin.transform.localScale = Vector3.one;

            // The loaded model becomes a child of ModelBase with an identity local transform, so
            // its pivot coincides with ModelBase.
            Transform modelTransform = model.transform;
            modelTransform.parent = modelBase.transform;
            modelTransform.localPosition = Vector3.zero;
            modelTransform.localScale = new Vector3(1f, 1f, 1f);
            modelTransform.localRotation = Quaternion.identity;

            // SETTING UP PREFABS VALUES

            // character direction
            CharacterDirection direction = characterPrefab.GetComponent<CharacterDirection>();
            direction.moveVector = Vector3.zero;
            // Turning is applied to ModelBase, so the whole model, camera pivot and aim origin
            // rotate together.
            direction.targetTransform = modelBase.transform;
            direction.overrideAnimatorForwardTransform = null;
            direction.rootMotionAccumulator = null;
            // The animator is found among the model's children. AimAnimator further down is given
            // this same direction component.
            direction.modelAnimator = model.GetComponentInChildren<Animator>();
            direction.driveFromRootRotation = false;
            direction.turnSpeed = 720f;

            // character body
            CharacterBody bodyComponent = characterPrefab.GetComponent<CharacterBody>();
            bodyComponent.name = "AurelionSolBody";
            bodyComponent.baseNameToken = "AURELION_NAME";
            bodyComponent.subtitleNameToken = "AURELION_SUBTITLE";
            // Assigning the flag replaces whatever flags the cloned body had, leaving
            // ImmuneToExecutes as the only one.
            bodyComponent.bodyFlags = CharacterBody.BodyFlags.ImmuneToExecutes;
            bodyComponent.rootMotionInMainState = false;
            bodyComponent.mainRootSpeed = 0f;
            bodyComponent.baseMaxHealth = 130f;
            bodyComponent.levelMaxHealth = 40f;
            bodyComponent.baseRegen = 1f;
            bodyComponent.levelRegen = 0.33f;
            bodyComponent.baseMaxShield = 0f;
            bodyComponent.levelMaxShield = 0f;
            bodyComponent.baseMoveSpeed = 9f;
            bodyComponent.levelMoveSpeed = 0f;
            bodyComponent.baseAcceleration = 14f;
            bodyComponent.baseJumpPower = 15f;
            bodyComponent.levelJumpPower = 0f;
            bodyComponent.baseDamage = 12f;
            bodyComponent.levelDamage = 2.4f;
            bodyComponent.baseAttackSpeed = 1f;
            bodyComponent.levelAttackSpeed = 0f;
            bodyComponent.baseCrit = 1f;
            bodyComponent.levelCrit = 0f;
            bodyComponent.baseArmor = 0f;
            bodyComponent.levelArmor = 0f;
            bodyComponent.baseJumpCount = 1;
            // Sprinting multiplies move speed by 1.45, so the base 9 becomes 13.05 while
            // sprinting.
            bodyComponent.sprintingSpeedMultiplier = 1.45f;
            bodyComponent.wasLucky = false;
            // WaitForCompletion blocks until the Addressables load finishes, so the crosshair is
            // ready when the prefab is used. The camera parameters, shader and material loaded
            // below follow the same pattern.
            bodyComponent._defaultCrosshairPrefab = Addressables.LoadAssetAsync<GameObject>("RoR2/Base/UI/SimpleDotCrosshair.prefab").WaitForCompletion();
            bodyComponent.hideCrosshair = false;
            // Aim rays start from the AimOrigin built above, 1.36 above the body root.
            bodyComponent.aimOriginTransform = aimOrigin.transform;
            bodyComponent.hullClassification = HullClassification.Human;
            // The portrait uses the texture behind the bundle sprite, not the sprite itself.
            bodyComponent.portraitIcon = Assets.MainAssetBundle.LoadAsset<Sprite>("portraitx128").texture;
            bodyComponent.isChampion = false;
            bodyComponent.currentVehicle = null;
            // Index 0 selects the first entry of the skins array built below.
            bodyComponent.skinIndex = 0U;
            bodyComponent.preferredPodPrefab = null;
            // Uses the static colour defined at the top of the class.
            bodyComponent.bodyColor = characterColor;

            // character motor
            CharacterMotor motor = characterPrefab.GetComponent<CharacterMotor>();
            motor.walkSpeedPenaltyCoefficient = 1f;
            motor.characterDirection = direction;
            motor.muteWalkMotion = false;
            motor.mass = 100f;
            motor.airControl = 0.25f;
            motor.disableAirControlUntilCollision = false;
            motor.generateParametersOnAwake = true;

            // input bank
            InputBankTest inputBank = characterPrefab.GetComponent<InputBankTest>();
            inputBank.moveVector = Vector3.zero;

            // camera stuff
            CameraTargetParams cameraTargetParams = characterPrefab.GetComponent<CameraTargetParams>();
            // Camera behaviour is borrowed from a stock character's parameter asset loaded by
            // address.
            cameraTargetParams.cameraParams = Addressables.LoadAssetAsync<CharacterCameraParams>("RoR2/Base/Croco/ccpCroco.asset").WaitForCompletion();
            cameraTargetParams.cameraPivotTransform = null;
            cameraTargetParams.recoil = Vector2.zero;
            cameraTargetParams.dontRaycastToPivot = false;

            // character model 
            ModelLocator modelLocator = characterPrefab.GetComponent<ModelLocator>();
            // Points the locator at the model and model base created above, replacing the
            // references the clone had to the destroyed originals.
            modelLocator.modelTransform = modelTransform;
            modelLocator.modelBaseTransform = modelBase.transform;
            modelLocator.dontReleaseModelOnDeath = false;
            modelLocator.autoUpdateModelTransform = true;
            modelLocator.dontDetatchFromParent = false;
            modelLocator.noCorpse = false;
            modelLocator.normalizeToFloor = false;
            modelLocator.preserveModel = false;

            // The ChildLocator comes with the model asset. Its children named FireBreath and
            // collider are used later as the hitbox parent and the main hurtbox.
            ChildLocator childLocator = model.GetComponent<ChildLocator>();

            // A new CharacterModel is added to the model, and its renderer list is filled by the
            // loop below.
            CharacterModel characterModel = model.AddComponent<CharacterModel>();

            CharacterModel.RendererInfo rendererInfo = new CharacterModel.RendererInfo();
            List<CharacterModel.RendererInfo> rendererInfos = new List<CharacterModel.RendererInfo>();

            // Loaded once and reused for every renderer named Default.
            Shader shader = Addressables.LoadAssetAsync<Shader>("RoR2/Base/Shaders/HGUIOverbrighten.shader").WaitForCompletion();
            // Passing true includes inactive renderers, so meshes hidden by default still get an
            // entry. The same renderers array and the infos built from it are passed to every
            // CreateNewSkinDefInfo call below.
            var renderers = model.GetComponentsInChildren<SkinnedMeshRenderer>(true);
            for (var i = 0; i < renderers.Length; i++)
            {
                var r = renderers[i];
                var name = r.name;
                // The material depends only on the renderer's name. Default gets a material from
                // Utils.InstantiateMaterial with the overbright shader. Default1, Skin03 and
                // Skin05 keep their current material. Default2 gets a stock indicator material
                // loaded by address. DefaultSplit and any other name get a material from
                // Utils.InstantiateMaterial built from their texture.
                var isDefault = name == "Default";
                var isDefault1 = name == "Default1";
                var isSplit = name == "DefaultSplit";
                var isDefault2 = name == "Default2";
                var isSkin05 = name == "Skin03" || name == "Skin05";

                // Each renderer gets its own RendererInfo, with shadow casting on and overlays
                // allowed.
                rendererInfo = new CharacterModel.RendererInfo();

                rendererInfo.renderer = renderers[i];
                rendererInfo.defaultShadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
                rendererInfo.ignoreOverlays = false;
                if (isDefault)
                {
                    rendererInfo.defaultMaterial = Utils.InstantiateMaterial(renderers[i].material.mainTexture);
                    rendererInfo.defaultMaterial.shader = shader;
                }
                else if (isDefault1)
                {
                    rendererInfo.defaultMaterial = renderers[i].material;
                }
                else if (isSplit)
                {
                    rendererInfo.defaultMaterial = Utils.InstantiateMaterial(renderers[i].material.mainTexture);
                }
                else if (isDefault2)
                {
                    rendererInfo.defaultMaterial = Addressables.LoadAssetAsync<Material>("RoR2/Base/CrippleWard/matCrippleSphereIndicator.mat").WaitForCompletion();
                }
                else if (isSkin05)
                {
                    rendererInfo.defaultMaterial = renderers[i].material;
                }
                else
                {
                    rendererInfo.defaultMaterial = Utils.InstantiateMaterial(renderers[i].material.mainTexture);
                }

                // Entries are added in renderer order, so baseRendererInfos lines up index by
                // index with the renderers array.
                rendererInfos.Add(rendererInfo);
            }

            CharacterModel.RendererInfo[] infos = rendererInfos.ToArray();
            characterModel.body = bodyComponent;
            // baseRendererInfos is filled from the list built in the loop, one entry per renderer
            // found.
            characterModel.baseRendererInfos = infos;
            characterModel.autoPopulateLightInfos = true;
            characterModel.invisibilityCount = 0;
            // The model starts with an empty overlay list.
            characterModel.temporaryOverlays = new List<TemporaryOverlay>();
            // mainSkinnedMeshRenderer is private, so it is set by reflection through
            // SetFieldValue. It takes the first renderer found, which means the model must have at
            // least one SkinnedMeshRenderer or renderers[0] throws.
            characterModel.SetFieldValue("mainSkinnedMeshRenderer", renderers[0]);

            // skin controller stuffs
            ModelSkinController skinController = model.AddComponent<ModelSkinController>();
            // Registers display names for the six skins under the tokens that the skin definitions
            // below refer to; each token must match exactly.
            LanguageAPI.Add("AURELIONBODY_DEFAULT_SKIN_NAME", "Default");
            LanguageAPI.Add("AURELIONBODY_SKIN01_SKIN_NAME", "Ashen Lord");
            LanguageAPI.Add("AURELIONBODY_SKIN02_SKIN_NAME", "Mecha");
            LanguageAPI.Add("AURELIONBODY_SKIN03_SKIN_NAME", "Storm Dragon");
            LanguageAPI.Add("AURELIONBODY_SKIN04_SKIN_NAME", "PROJECT");
            LanguageAPI.Add("AURELIONBODY_SKIN05_SKIN_NAME", "Inkshadow");
            // Three skins carry unlockable defs from Achievements, which is why
            // RegisterUnlockables runs before CreatePrefab. The default skin and the last two have
            // no unlockable set here.
            var ashenSkinDefInfo = Utils.CreateNewSkinDefInfo(renderers, model, "AURELIONBODY_SKIN01_SKIN_NAME", "Skin01", infos);
            ashenSkinDefInfo.UnlockableDef = Achievements.aurelionAshenDef;
            var mechaSkinDefInfo = Utils.CreateNewSkinDefInfo(renderers, model, "AURELIONBODY_SKIN02_SKIN_NAME", "Skin02", infos);
            mechaSkinDefInfo.UnlockableDef = Achievements.aurelionMechaDef;
            var stormSkinDefInfo = Utils.CreateNewSkinDefInfo(renderers, model, "AURELIONBODY_SKIN03_SKIN_NAME", "Skin03", infos);
            stormSkinDefInfo.UnlockableDef = Achievements.aurelionStormDef;
            // Array order is the skin index: 0 is the default skin chosen by skinIndex above, then
            // 1 to 5 in the order listed.
            skinController.skins = new SkinDef[]
            {
                LoadoutAPI.CreateNewSkinDef(Utils.CreateNewSkinDefInfo(renderers, model, "AURELIONBODY_DEFAULT_SKIN_NAME", "Default", infos)),
                LoadoutAPI.CreateNewSkinDef(ashenSkinDefInfo),
                LoadoutAPI.CreateNewSkinDef(mechaSkinDefInfo),
                LoadoutAPI.CreateNewSkinDef(stormSkinDefInfo),
                LoadoutAPI.CreateNewSkinDef(Utils.CreateNewSkinDefInfo(renderers, model, "AURELIONBODY_SKIN04_SKIN_NAME", "Skin04", infos)),
                LoadoutAPI.CreateNewSkinDef(Utils.CreateNewSkinDefInfo(renderers, model, "AURELIONBODY_SKIN05_SKIN_NAME", "Skin05", infos)),
            };

            // health component
            HealthComponent healthComponent = characterPrefab.GetComponent<HealthComponent>();
            // Starting health equals the 130 baseMaxHealth.
            healthComponent.health = 130f;
            healthComponent.shield = 0f;
            healthComponent.barrier = 0f;
            healthComponent.magnetiCharge = 0f;
            healthComponent.body = null;
            healthComponent.dontShowHealthbar = false;
            healthComponent.globalDeathEventChanceCoefficient = 1f;

            // sfxLocator
            SfxLocator locator = characterPrefab.GetComponent<SfxLocator>();
            // The death sound is the only sound named here.
            locator.deathSound = "Play_ui_player_death";
            locator.barkSound = "";
            locator.openSound = "";
            locator.landingSound = null;
            locator.fallDamageSound = null;
            locator.aliveLoopStart = "";
            locator.aliveLoopStop = "";

            // remove the default direction and motor, rigidbody based ones replace them
            UnityEngine.Object.Destroy(characterPrefab.GetComponent<CharacterDirection>());
            UnityEngine.Object.Destroy(characterPrefab.GetComponent<CharacterMotor>());
            // Two controllers steer rotation and one steers position. angularVelocityPID and
            // torquePID go to RigidbodyDirection, and forcePID goes to RigidbodyMotor; each gets
            // its PID vector and gain here.
            var angularVelocityPID = characterPrefab.AddComponent<QuaternionPID>();
            angularVelocityPID.customName = "Angular Velocity PID";
            angularVelocityPID.PID = new Vector3(6, 1, 0);
            angularVelocityPID.gain = 1;
            var torquePID = characterPrefab.AddComponent<VectorPID>();
            torquePID.customName = "torquePID";
            torquePID.PID = new Vector3(2, 1, 0);
            torquePID.isAngle = true;
            torquePID.gain = 3;
            var forcePID = characterPrefab.AddComponent<VectorPID>();
            forcePID.customName = "forcePID";
            forcePID.PID = new Vector3(3, 0, 0);
            forcePID.isAngle = false;
            forcePID.gain = 1;

            // rigidbody component
            Rigidbody rigidbody = characterPrefab.GetComponent<Rigidbody>();
            rigidbody.mass = 300;
            rigidbody.drag = 0;
            rigidbody.angularDrag = 0.02f;
            rigidbody.maxDepenetrationVelocity = 132;
            rigidbody.solverIterations = 6;
            rigidbody.sleepThreshold = 0.005f;
            rigidbody.maxAngularVelocity = 7;
            rigidbody.solverVelocityIterations = 1;
            rigidbody.useGravity = false;
            rigidbody.isKinematic = false;
            // Interpolation smooths the rendered position between physics steps, while collision
            // detection stays discrete.
            rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
            rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
            rigidbody.constraints = RigidbodyConstraints.None;

            RigidbodyDirection director = characterPrefab.AddComponent<RigidbodyDirection>();
            // RigidbodyDirection gets the rigidbody and both rotation controllers created above.
            director.rigid = rigidbody;
            director.angularVelocityPID = angularVelocityPID;
            director.torquePID = torquePID;

            RigidbodyMotor rigidbodyMotor = characterPrefab.AddComponent<RigidbodyMotor>();
            // RigidbodyMotor gets the same rigidbody and the force controller.
            rigidbodyMotor.rigid = rigidbody;
            rigidbodyMotor.forcePID = forcePID;
            rigidbodyMotor.canTakeImpactDamage = false;

            // collider component
            CapsuleCollider collider = characterPrefab.GetComponent<CapsuleCollider>();

            collider.radius = 0.89f;
            collider.height = 6.71f;
            // A direction of 2 lays the capsule along the local Z axis. The 6.71 length therefore
            // runs front to back, and the 0.89 radius sets its girth.
            collider.direction = 2;

            // The clone's kinematic motor is removed because the rigidbody now moves the body.
            UnityEngine.Object.Destroy(characterPrefab.GetComponent<KinematicCharacterMotor>());

            // The main hurtbox comes from the model child named collider. It must be one of the
            // colliders covered by the loop below, because GetComponent<HurtBox> on it only finds
            // a hurtbox after that loop has added one.
            CapsuleCollider modelCollider = childLocator.FindChild("collider").GetComponent<CapsuleCollider>();

            HurtBoxGroup mainHurtboxGroup = model.AddComponent<HurtBoxGroup>();

            List<HurtBox> hurtBoxes = new List<HurtBox>();

            // Every collider in the model, inactive ones included, becomes a hurtbox on the
            // precise entity layer that reports to the body's HealthComponent.
            var colliders = model.GetComponentsInChildren<Collider>(true);
            for (int i = 0; i < colliders.Length; i++)
            {
                var hurtBox = colliders[i].gameObject.AddComponent<HurtBox>();
                hurtBox.gameObject.layer = LayerIndex.entityPrecise.intVal;
                hurtBox.healthComponent = healthComponent;
                hurtBox.damageModifier = HurtBox.DamageModifier.Normal;
                hurtBox.hurtBoxGroup = mainHurtboxGroup;
                // indexInGroup is the loop index, so the first collider found is 0, the second 1,
                // and so on, matching each hurtbox's position in hurtBoxes.
                hurtBox.indexInGroup = (short)i;
                hurtBox.teamIndex = TeamIndex.Player;
                hurtBoxes.Add(hurtBox);
            }
            // The array is assigned after the loop so it holds every hurtbox in creation order.
            mainHurtboxGroup.hurtBoxes = hurtBoxes.ToArray();
            mainHurtboxGroup.mainHurtBox = modelCollider.GetComponent<HurtBox>();
            // Exactly one hurtbox is marked as bullseye, which matches bullseyeCount.
            mainHurtboxGroup.mainHurtBox.isBullseye = true;
            mainHurtboxGroup.bullseyeCount = 1;

            characterPrefab.GetComponent<Interactor>().maxInteractionDistance = 6.5f;

            // Aim limits are in degrees: pitch ranges from -50 to 55 and yaw from -44 to 44.
            AimAnimator animator = model.AddComponent<AimAnimator>();
            animator.inputBank = inputBank;
            animator.directionComponent = direction;
            animator.pitchRangeMax = 55f;
            animator.pitchRangeMin = -50f;
            animator.yawRangeMin = -44f;
            animator.yawRangeMax = 44f;
            animator.pitchGiveupRange = 30f;
            animator.yawGiveupRange = 10f;
            animator.giveupDuration = 8f;

            // The melee hitbox is parented to the FireBreath child, so it moves and turns with
            // that part of the model. A HitBox takes its size from its transform, so the scale of
            // 12 on each axis sets the box dimensions.
            GameObject primaryHitbox = new GameObject("PrimaryHitbox");
            primaryHitbox.transform.SetParent(childLocator.FindChild("FireBreath"));
            primaryHitbox.transform.localPosition = Vector3.zero;
            primaryHitbox.transform.localRotation = Quaternion.identity;
            primaryHitbox.transform.localScale = new Vector3(12, 12, 12);

            HitBoxGroup hitBoxGroup = primaryHitbox.AddComponent<HitBoxGroup>();
            HitBox hitBox = primaryHitbox.AddComponent<HitBox>();
            primaryHitbox.layer = LayerIndex.projectile.intVal;

            hitBoxGroup.hitBoxes = new HitBox[] { hitBox };
            // Any attack that looks up the group by name must use PrimaryHitbox exactly.
            hitBoxGroup.groupName = "PrimaryHitbox";

            // machine

            var primary = characterPrefab.GetComponent<EntityStateMachine>();
            primary.mainStateType = new SerializableEntityStateType(typeof(FlyMain));

            CharacterDeathBehavior deathBehavior = characterPrefab.GetComponent<CharacterDeathBehavior>();
            deathBehavior.deathStateMachine = characterPrefab.GetComponent<EntityStateMachine>();
            // On death, that machine switches to the stock GenericCharacterDeath state.
            deathBehavior.deathState = new SerializableEntityStateType(typeof(EntityStates.GenericCharacterDeath));

            //states
            var utilityMachine = characterPrefab.AddComponent<EntityStateMachine>();
            utilityMachine.customName = "Util";
            utilityMachine.initialStateType = new SerializableEntityStateType(typeof(EntityStates.Idle));
            utilityMachine.mainStateType = new SerializableEntityStateType(typeof(EntityStates.Idle));
            var starsurgeMachine = characterPrefab.AddComponent<EntityStateMachine>();
            starsurgeMachine.customName = "Starsurge";
            starsurgeMachine.initialStateType = new SerializableEntityStateType(typeof(EntityStates.Idle));
            starsurgeMachine.mainStateType = new SerializableEntityStateType(typeof(EntityStates.Idle));
            var starsurgeRecastMachine = characterPrefab.AddComponent<EntityStateMachine>();
            starsurgeRecastMachine.customName = "StarsurgeRecast";
            starsurgeRecastMachine.initialStateType = new SerializableEntityStateType(typeof(EntityStates.Idle));
            starsurgeRecastMachine.mainStateType = new SerializableEntityStateType(typeof(EntityStates.Idle));
            var interruptFlyMachine = characterPrefab.AddComponent<EntityStateMachine>();
            interruptFlyMachine.customName = "InterruptFlyState";
            // This machine starts and rests in BaseState rather than Idle.
            interruptFlyMachine.initialStateType = new SerializableEntityStateType(typeof(BaseState));
            interruptFlyMachine.mainStateType = new SerializableEntityStateType(typeof(BaseState));

            // Appending the new machines to NetworkStateMachine.stateMachines puts them under
            // network state synchronisation. The list round trip is needed because stateMachines
            // is an array.
            NetworkStateMachine component = characterPrefab.GetComponent<NetworkStateMachine>();
            List<EntityStateMachine> list = component.stateMachines.ToList<EntityStateMachine>();
            list.Add(utilityMachine);
            list.Add(starsurgeMachine);
            list.Add(starsurgeRecastMachine);
            list.Add(interruptFlyMachine);
            component.stateMachines = list.ToArray();

            //add character body to list of bodys
            ContentAddition.AddBody(characterPrefab);
        }

        #region skills
        /// <summary>
        /// Registers each entity state type through R2API content management so
        /// SerializableEntityStateType references to it resolve. The out flag reporting success is
        /// discarded, so a failed registration is not noticed here.
        /// </summary>
        private void RegisterStates()
        {
            ContentAddition.AddEntityState<AurelionMain>(out _);
            ContentAddition.AddEntityState<FlyMain>(out _);

            ContentAddition.AddEntityState<AurelionPrimary>(out _);
            ContentAddition.AddEntityState<AurelionSecondary>(out _);
            ContentAddition.AddEntityState<AurelionSecondaryRecast>(out _);
            ContentAddition.AddEntityState<DetonateSecondary>(out _);
            ContentAddition.AddEntityState<AurelionUtility>(out _);
            ContentAddition.AddEntityState<UtilityEnd>(out _);
            ContentAddition.AddEntityState<AurelionSpecial>(out _);

            // States for the second set of skill variants, the ones added by the Array.Resize
            // steps in the setup methods.
            ContentAddition.AddEntityState<AurelionNewPrimary>(out _);
            ContentAddition.AddEntityState<AurelionNewSecondary>(out _);
            ContentAddition.AddEntityState<AurelionNewSecondaryCast>(out _);
            ContentAddition.AddEntityState<AurelionNewUtility>(out _);
            ContentAddition.AddEntityState<AurelionNewUtilityFlight>(out _);
            ContentAddition.AddEntityState<AurelionNewSpecial>(out _);
            ContentAddition.AddEntityState<AurelionNewSpecialCast>(out _);
            ContentAddition.AddEntityState<NewSpecialEnd>(out _);
        }

        /// <summary>
        /// Replaces every GenericSkill inherited from the cloned body and rebuilds the skill slots.
        /// DestroyImmediate is used because Destroy would leave the old components in place until
        /// the end of the frame, and the setup methods add new ones straight away.
        /// </summary>
        private void SkillSetup()
        {
            // GetComponentsInChildren also covers skills on child objects, so none survive.
            foreach (var skill in characterPrefab.GetComponentsInChildren<GenericSkill>())
            {
                UnityEngine.Object.DestroyImmediate(skill);
            }

            // The passive slot is set up first, so its GenericSkill is added before the primary,
            // secondary, utility and special ones.
            PassiveSetup();
            PrimarySetup();
            SecondarySetup();
            UtilitySetup();
            SpecialSetup();
        }

        /// <summary>
        /// Builds the passive as its own selectable slot with two variants, rather than using
        /// SkillLocator's built-in passive. The built-in passive is disabled below, though its
        /// tokens and icon are still filled in.
        /// </summary>
        private void PassiveSetup()
        {
            SkillLocator component = characterPrefab.GetComponent<SkillLocator>();
            LanguageAPI.Add("AURELION_PASSIVE_NAME", "Center of the Universe");
            LanguageAPI.Add("AURELION_PASSIVE_DESCRIPTION", "Aurelion Sol can fly at will and is permanently orbited by 3 stars." + Environment.NewLine + 
                                                            "<style=cKeywordName>Celestial Expansion</style><style=cSub>");
            // The toggle key is read once here and baked into the text. Changing the config value
            // later does not update the registered string.
            LanguageAPI.Add("AURELION_PASSIVE_KEYWORD", "<style=cKeywordName>Celestial Expansion</style><style=cSub>Pressing " + KeyToggle.Value.ToString() +
                " toggles the stars between close and expanded range, when a star hits an enemy it deals <style=cIsDamage>500% damage</style>. " +
                "The star's rotation speed scales with attack speed.");
            LanguageAPI.Add("AURELION_PASSIVE2_NAME", "Cosmic Creator");
            LanguageAPI.Add("AURELION_PASSIVE2_DESCRIPTION", "Aurelion Sol can fly at will and his abilities break his foes down to <style=cIsUtility>stardust</style>" +
                ", stacks of <style=cIsUtility>stardust</style> <style=cIsDamage>empower</style> his abilities in various ways. <style=cKeywordName><style=cIsDamage>Cosmic Creator</style></style><style=cSub>");
            component.passiveSkill.enabled = false;
            component.passiveSkill.skillNameToken = "AURELION_PASSIVE_NAME";
            component.passiveSkill.skillDescriptionToken = "AURELION_PASSIVE_DESCRIPTION";
            component.passiveSkill.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("aurelionsol_w_starsout");
            component.passiveSkill.keywordToken = "AURELION_PASSIVE_KEYWORD";

            // The skill family is stored into the private _skillFamily field by reflection. The
            // family and its variants array must therefore exist before the public skillFamily
            // property is read back below.
            GenericSkill newSkill = characterPrefab.AddComponent<GenericSkill>();
            newSkill.hideInCharacterSelect = false;
            RoR2.Skills.SkillFamily newFamily = ScriptableObject.CreateInstance<RoR2.Skills.SkillFamily>();
            // Exactly two slots: index 0 takes the first variant and index 1 the second.
            newFamily.variants = new RoR2.Skills.SkillFamily.Variant[2];
            newSkill.SetFieldValue("_skillFamily", newFamily);

            RoR2.Skills.SkillFamily skillFamily = newSkill.skillFamily;

            // VARIANT ONE

            RoR2.Skills.SkillDef skillDef = ScriptableObject.CreateInstance<RoR2.Skills.SkillDef>();
            // Both passive variants use BaseState on the Weapon machine with zero stock and zero
            // recharge.
            skillDef.activationState = new SerializableEntityStateType(typeof(BaseState));
            skillDef.activationStateMachineName = "Weapon";
            skillDef.baseMaxStock = 0;
            skillDef.baseRechargeInterval = 0;
            skillDef.beginSkillCooldownOnSkillEnd = true;
            skillDef.canceledFromSprinting = false;
            skillDef.fullRestockOnAssign = true;
            skillDef.interruptPriority = InterruptPriority.Any;
            skillDef.isCombatSkill = true;
            skillDef.mustKeyPress = false;
            skillDef.cancelSprintingOnActivation = true;
            skillDef.rechargeStock = 0;
            skillDef.requiredStock = 0;
            skillDef.stockToConsume = 0;
            skillDef.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("aurelionsol_w_starsout");
            skillDef.skillDescriptionToken = "AURELION_PASSIVE_DESCRIPTION";
            skillDef.skillName = "AURELION_PASSIVE_NAME";
            skillDef.skillNameToken = "AURELION_PASSIVE_NAME";
            skillDef.keywordTokens = new[] { "AURELION_PASSIVE_KEYWORD" };

            // Each SkillDef is registered before it is placed in a family.
            ContentAddition.AddSkillDef(skillDef);

            skillFamily.variants[0] = new RoR2.Skills.SkillFamily.Variant
            {
                skillDef = skillDef,
                viewableNode = new ViewablesCatalog.Node(skillDef.skillName, false, null)
            };

            // VARIANT TWO

            skillDef = ScriptableObject.CreateInstance<RoR2.Skills.SkillDef>();
            skillDef.activationState = new SerializableEntityStateType(typeof(BaseState));
            skillDef.activationStateMachineName = "Weapon";
            skillDef.baseMaxStock = 0;
            skillDef.baseRechargeInterval = 0;
            skillDef.beginSkillCooldownOnSkillEnd = true;
            skillDef.canceledFromSprinting = false;
            skillDef.fullRestockOnAssign = true;
            skillDef.interruptPriority = InterruptPriority.Any;
            skillDef.isCombatSkill = true;
            skillDef.mustKeyPress = false;
            skillDef.cancelSprintingOnActivation = true;
            skillDef.rechargeStock = 0;
            skillDef.requiredStock = 0;
            skillDef.stockToConsume = 0;
            skillDef.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("aurelionsolp.asolgu");
            skillDef.skillDescriptionToken = "AURELION_PASSIVE2_DESCRIPTION";
            skillDef.skillName = "AURELION_PASSIVE2_NAME";
            skillDef.skillNameToken = "AURELION_PASSIVE2_NAME";

            ContentAddition.AddSkillDef(skillDef);

            // The second variant fills the last of the two slots sized above.
            skillFamily.variants[1] = new RoR2.Skills.SkillFamily.Variant
            {
                skillDef = skillDef,
                viewableNode = new ViewablesCatalog.Node(skillDef.skillName, false, null)
            };

            // The family is registered after both variants are filled in.
            ContentAddition.AddSkillFamily(skillFamily);
        }

        /// <summary>
        /// Creates the primary slot with its first variant and registers that family, then grows
        /// the variants array to add a second. Both primary variants run on the Weapon machine with
        /// no stock, so neither waits on a cooldown.
        /// </summary>
        private void PrimarySetup()
        {
            SkillLocator component = characterPrefab.GetComponent<SkillLocator>();
            LanguageAPI.Add("AURELION_M1", "Solar Flare");
            LanguageAPI.Add("AURELION_M1_DESCRIPTION", "<style=cIsDamage>Ignite</style>. Aurelion Sol exhales a cluster of starfire close to him, " +
                "dealing <style=cIsDamage>250% damage</style>. This attack also sends a single, weaker but long range projectile where aimed dealing <style=cIsDamage>200% damage</style>." + Environment.NewLine + Environment.NewLine +
                "<style=cKeywordName><style=cIsDamage>Cosmic Creator</style></style><style=cSub>Hits with the fire breath collect <style=cIsUtility>stardust</style>. Attack speed and damage is increased with <style=cIsUtility>stardust</style>.");
            LanguageAPI.Add("AURELION_M1NEW", "Breath of Light");
            LanguageAPI.Add("AURELION_M1NEW_DESCRIPTION", "Exhale a beam of starfire, dealing <style=cIsDamage>20% damage</style> every 0.125 seconds to the first enemy hit, with reduced splash damage. " +
                "Every second the beam hits the same target, it'll burst, dealing <style=cIsDamage>150% damage</style> in an aoe. Attack speed increases damage." + Environment.NewLine + Environment.NewLine +
                "<style=cKeywordName><style=cIsDamage>Cosmic Creator</style></style><style=cSub>The bursts collect <style=cIsUtility>stardust</style>. Stardust increases the burst's damage.");

            RoR2.Skills.SkillDef primary = ScriptableObject.CreateInstance<RoR2.Skills.SkillDef>();
            primary.activationState = new SerializableEntityStateType(typeof(AurelionPrimary));
            primary.activationStateMachineName = "Weapon";
            primary.baseMaxStock = 0;
            primary.baseRechargeInterval = 0;
            primary.beginSkillCooldownOnSkillEnd = true;
            primary.canceledFromSprinting = false;
            primary.fullRestockOnAssign = true;
            primary.interruptPriority = InterruptPriority.Any;
            primary.isCombatSkill = true;
            primary.mustKeyPress = false;
            primary.cancelSprintingOnActivation = true;
            primary.rechargeStock = 0;
            primary.requiredStock = 0;
            primary.stockToConsume = 0;
            primary.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("aurelionsol_passive");
            primary.skillDescriptionToken = "AURELION_M1_DESCRIPTION";
            primary.skillName = "AURELION_M1";
            primary.skillNameToken = "AURELION_M1";

            ContentAddition.AddSkillDef(primary);

            // The new GenericSkill becomes the SkillLocator's primary slot.
            component.primary = characterPrefab.AddComponent<GenericSkill>();
            RoR2.Skills.SkillFamily newPrimaryFamily = ScriptableObject.CreateInstance<RoR2.Skills.SkillFamily>();
            newPrimaryFamily.variants = new RoR2.Skills.SkillFamily.Variant[1];
            // The same reflection step as the passive: the family must be set before skillFamily
            // is read.
            component.primary.SetFieldValue("_skillFamily", newPrimaryFamily);
            RoR2.Skills.SkillFamily primaryFamily = component.primary.skillFamily;
            primaryFamily.variants[0] = new RoR2.Skills.SkillFamily.Variant
            {
                skillDef = primary,
                viewableNode = new ViewablesCatalog.Node(primary.skillNameToken, false, null)
            };
            // The family is registered while it still holds one variant. The second variant is
            // added to the same object afterwards.
            ContentAddition.AddSkillFamily(primaryFamily);



            primary = ScriptableObject.CreateInstance<RoR2.Skills.SkillDef>();
            primary.activationState = new SerializableEntityStateType(typeof(AurelionNewPrimary));
            primary.activationStateMachineName = "Weapon";
            primary.baseMaxStock = 0;
            primary.baseRechargeInterval = 0;
            primary.beginSkillCooldownOnSkillEnd = true;
            primary.canceledFromSprinting = false;
            primary.fullRestockOnAssign = true;
            primary.interruptPriority = InterruptPriority.Any;
            primary.isCombatSkill = true;
            primary.mustKeyPress = false;
            primary.cancelSprintingOnActivation = true;
            primary.rechargeStock = 0;
            primary.requiredStock = 0;
            primary.stockToConsume = 0;
            primary.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("aurelionsolq.asolgu");
            primary.skillDescriptionToken = "AURELION_M1NEW_DESCRIPTION";
            primary.skillName = "AURELION_M1NEW";
            primary.skillNameToken = "AURELION_M1NEW";

            ContentAddition.AddSkillDef(primary);

            // Array.Resize stores a new, longer array in the variants field of the same
            // SkillFamily object already passed to AddSkillFamily, so that family ends up holding
            // both variants. The length goes from 1 to 2, and the new variant lands at index 1.
            Array.Resize(ref primaryFamily.variants, primaryFamily.variants.Length + 1);

            primaryFamily.variants[primaryFamily.variants.Length - 1] = new RoR2.Skills.SkillFamily.Variant
            {
                skillDef = primary,
                unlockableDef = null,
                viewableNode = new ViewablesCatalog.Node(primary.skillNameToken, false, null)
            };
        }

        /// <summary>
        /// Secondary slot with two selectable variants, plus a recast SkillDef that is registered
        /// but placed in no family and is exposed through the static AurelionSecondary.SkillDef.
        /// </summary>
        private void SecondarySetup()
        {
            SkillLocator component = characterPrefab.GetComponent<SkillLocator>();
            LanguageAPI.Add("AURELION_M2", "Starsurge");
            LanguageAPI.Add("AURELION_M2_DESCRIPTION", "Aurelion Sol channels a newborn star which travels in the target direction. " +
                "When recast or it strays too far away from aurelion it detonates, <style=cIsDamage>stunning</style> and dealing <style=cIsDamage>400%</style>, increasing with distance travelled." + Environment.NewLine + Environment.NewLine +
                "<style=cKeywordName><style=cIsDamage>Cosmic Creator</style></style><style=cSub>Damage with distance is increased.");
            LanguageAPI.Add("AURELION_M2NEW", "Singularity");
            LanguageAPI.Add("AURELION_M2NEW_DESCRIPTION", "Aurelion Sol conjures a black hole, dragging enemies towards the centre and dealing" +
                " <style=cIsDamage>20% damage</style> every 0.25 seconds for 5 seconds, increased to 30% in the centre. Enemies that die in the black hole are counted as Aurelion Sol killing them." + Environment.NewLine + Environment.NewLine +
                "<style=cKeywordName><style=cIsDamage>Cosmic Creator</style></style><style=cSub>Enemies that die in the black hole grant 1 stardust each. The effect radius increases with <style=cIsUtility>stardust</style>.");

            RoR2.Skills.SkillDef secondary = ScriptableObject.CreateInstance<RoR2.Skills.SkillDef>();
            secondary.activationState = new SerializableEntityStateType(typeof(AurelionSecondary));
            // Runs on the Starsurge machine added in CreatePrefab, so it does not occupy the
            // Weapon machine used by the primary.
            secondary.activationStateMachineName = "Starsurge";
            // One charge with a 6 second recharge. mustKeyPress means holding the key does not
            // retrigger the skill.
            secondary.baseMaxStock = 1;
            secondary.baseRechargeInterval = 6f;
            secondary.beginSkillCooldownOnSkillEnd = true;
            secondary.canceledFromSprinting = false;
            secondary.fullRestockOnAssign = false;
            secondary.interruptPriority = InterruptPriority.Any;
            secondary.isCombatSkill = true;
            secondary.mustKeyPress = true;
            secondary.cancelSprintingOnActivation = false;
            secondary.rechargeStock = 1;
            secondary.requiredStock = 1;
            secondary.stockToConsume = 1;
            secondary.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("aurelionsol_q");
            secondary.skillDescriptionToken = "AURELION_M2_DESCRIPTION";
            secondary.skillName = "AURELION_M2";
            secondary.skillNameToken = "AURELION_M2";

            ContentAddition.AddSkillDef(secondary);



            component.secondary = characterPrefab.AddComponent<GenericSkill>();
            RoR2.Skills.SkillFamily newSecondaryFamily = ScriptableObject.CreateInstance<RoR2.Skills.SkillFamily>();
            newSecondaryFamily.variants = new RoR2.Skills.SkillFamily.Variant[1];
            component.secondary.SetFieldValue("_skillFamily", newSecondaryFamily);
            RoR2.Skills.SkillFamily secondaryFamily = component.secondary.skillFamily;
            secondaryFamily.variants[0] = new RoR2.Skills.SkillFamily.Variant
            {
                skillDef = secondary,
                viewableNode = new ViewablesCatalog.Node(secondary.skillNameToken, false, null)
            };
            ContentAddition.AddSkillFamily(secondaryFamily);



            // The recast runs on the separate StarsurgeRecast machine with zero stock, so using it
            // never waits for a charge. It reuses the first secondary's name and description
            // tokens.
            AurelionSecondary.SkillDef = ScriptableObject.CreateInstance<RoR2.Skills.SkillDef>();
            AurelionSecondary.SkillDef.activationState = new SerializableEntityStateType(typeof(AurelionSecondaryRecast));
            AurelionSecondary.SkillDef.activationStateMachineName = "StarsurgeRecast";
            AurelionSecondary.SkillDef.baseMaxStock = 0;
            AurelionSecondary.SkillDef.baseRechargeInterval = 0f;
            AurelionSecondary.SkillDef.beginSkillCooldownOnSkillEnd = true;
            AurelionSecondary.SkillDef.canceledFromSprinting = false;
            AurelionSecondary.SkillDef.fullRestockOnAssign = true;
            AurelionSecondary.SkillDef.interruptPriority = InterruptPriority.Any;
            AurelionSecondary.SkillDef.isCombatSkill = true;
            AurelionSecondary.SkillDef.mustKeyPress = true;
            AurelionSecondary.SkillDef.cancelSprintingOnActivation = false;
            AurelionSecondary.SkillDef.rechargeStock = 0;
            AurelionSecondary.SkillDef.requiredStock = 0;
            AurelionSecondary.SkillDef.stockToConsume = 0;
            AurelionSecondary.SkillDef.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("aurelionsol_q_explode");
            AurelionSecondary.SkillDef.skillDescriptionToken = "AURELION_M2_DESCRIPTION";
            AurelionSecondary.SkillDef.skillName = "AURELION_M2";
            AurelionSecondary.SkillDef.skillNameToken = "AURELION_M2";

            ContentAddition.AddSkillDef(AurelionSecondary.SkillDef);



            // The second secondary variant also uses the Starsurge machine, but with a 10 second
            // recharge.
            secondary = ScriptableObject.CreateInstance<RoR2.Skills.SkillDef>();
            secondary.activationState = new SerializableEntityStateType(typeof(AurelionNewSecondary));
            secondary.activationStateMachineName = "Starsurge";
            secondary.baseMaxStock = 1;
            secondary.baseRechargeInterval = 10f;
            secondary.beginSkillCooldownOnSkillEnd = true;
            secondary.canceledFromSprinting = false;
            secondary.fullRestockOnAssign = false;
            secondary.interruptPriority = InterruptPriority.Any;
            secondary.isCombatSkill = true;
            secondary.mustKeyPress = true;
            secondary.cancelSprintingOnActivation = false;
            secondary.rechargeStock = 1;
            secondary.requiredStock = 1;
            secondary.stockToConsume = 1;
            // dontAllowPastMaxStocks keeps stock from rising above the maximum of 1.
            secondary.dontAllowPastMaxStocks = true;
            secondary.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("aurelionsole.asolgu");
            secondary.skillDescriptionToken = "AURELION_M2NEW_DESCRIPTION";
            secondary.skillName = "AURELION_M2NEW";
            secondary.skillNameToken = "AURELION_M2NEW";

            ContentAddition.AddSkillDef(secondary);

            // Same resize step as the primary: the registered secondary family grows from 1 to 2
            // variants.
            Array.Resize(ref secondaryFamily.variants, secondaryFamily.variants.Length + 1);

            secondaryFamily.variants[secondaryFamily.variants.Length - 1] = new RoR2.Skills.SkillFamily.Variant
            {
                skillDef = secondary,
                unlockableDef = null,
                viewableNode = new ViewablesCatalog.Node(secondary.skillNameToken, false, null)
            };
        }

        /// <summary>
        /// Utility slot. The first variant runs on the Slide machine with a 6 second recharge, and
        /// the second runs on the Util machine added in CreatePrefab with a 10 second recharge.
        /// Both are marked non-combat.
        /// </summary>
        private void UtilitySetup()
        {
            SkillLocator component = characterPrefab.GetComponent<SkillLocator>();
            LanguageAPI.Add("AURELION_UTIL", "Comet of Legend");
            LanguageAPI.Add("AURELION_UTIL_DESCRIPTION", "Aurelion Sol flies in a burst of speed in the direction aimed, " +
                "the speed and distance scales with <style=cIsUtility>movement speed</style>. If Starsurge is currently active or is cast during Comet of Legend, it will center itself on Aurelion Sol while he travels." +
                " Can be cancelled at any time by pressing Jump." + Environment.NewLine + Environment.NewLine +
                "<style=cKeywordName><style=cIsDamage>Cosmic Creator</style></style><style=cSub>Maximum travel distance is increased further with <style=cIsUtility>stardust</style>.");
            LanguageAPI.Add("AURELION_UTILNEW", "Dragonflight");
            LanguageAPI.Add("AURELION_UTILNEW_DESCRIPTION", "Dash after a brief, while dashing, gain <style=cIsDamage>+20% damage</style>. The trajectory can be influenced with directional keys, can be cancelled early by pressing jump." + Environment.NewLine + Environment.NewLine +
                "<style=cKeywordName><style=cIsDamage>Cosmic Creator</style></style><style=cSub>Duration increases with <style=cIsUtility>stardust</style>.");

            RoR2.Skills.SkillDef utility = ScriptableObject.CreateInstance<RoR2.Skills.SkillDef>();
            utility.activationState = new SerializableEntityStateType(typeof(AurelionUtility));
            utility.activationStateMachineName = "Slide";
            utility.baseMaxStock = 1;
            utility.baseRechargeInterval = 6f;
            utility.beginSkillCooldownOnSkillEnd = true;
            utility.canceledFromSprinting = false;
            utility.fullRestockOnAssign = false;
            utility.interruptPriority = InterruptPriority.Any;
            utility.isCombatSkill = false;
            utility.mustKeyPress = true;
            utility.cancelSprintingOnActivation = false;
            utility.rechargeStock = 1;
            utility.requiredStock = 1;
            utility.stockToConsume = 1;
            utility.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("aurelionsol_e_fly");
            utility.skillDescriptionToken = "AURELION_UTIL_DESCRIPTION";
            utility.skillName = "AURELION_UTIL";
            utility.skillNameToken = "AURELION_UTIL";

            ContentAddition.AddSkillDef(utility);

            // The new GenericSkill becomes the SkillLocator's utility slot.
            component.utility = characterPrefab.AddComponent<GenericSkill>();
            RoR2.Skills.SkillFamily newUtilityFamily = ScriptableObject.CreateInstance<RoR2.Skills.SkillFamily>();
            newUtilityFamily.variants = new RoR2.Skills.SkillFamily.Variant[1];
            component.utility.SetFieldValue("_skillFamily", newUtilityFamily);
            RoR2.Skills.SkillFamily utilityFamily = component.utility.skillFamily;

            utilityFamily.variants[0] = new RoR2.Skills.SkillFamily.Variant
            {
                skillDef = utility,
                viewableNode = new ViewablesCatalog.Node(utility.skillNameToken, false, null)
            };
            ContentAddition.AddSkillFamily(utilityFamily);



            // Activation goes straight to AurelionNewUtilityFlight rather than to the
            // AurelionNewUtility state registered earlier.
            utility = ScriptableObject.CreateInstance<RoR2.Skills.SkillDef>();
            utility.activationState = new SerializableEntityStateType(typeof(AurelionNewUtilityFlight));
            utility.activationStateMachineName = "Util";
            utility.baseMaxStock = 1;
            utility.baseRechargeInterval = 10f;
            utility.beginSkillCooldownOnSkillEnd = true;
            utility.canceledFromSprinting = false;
            utility.fullRestockOnAssign = false;
            utility.interruptPriority = InterruptPriority.Any;
            utility.isCombatSkill = false;
            utility.mustKeyPress = true;
            utility.cancelSprintingOnActivation = false;
            utility.rechargeStock = 1;
            utility.requiredStock = 1;
            utility.stockToConsume = 1;
            utility.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("aurelionsolw1.asolgu");
            utility.skillDescriptionToken = "AURELION_UTILNEW_DESCRIPTION";
            utility.skillName = "AURELION_UTILNEW";
            utility.skillNameToken = "AURELION_UTILNEW";

            ContentAddition.AddSkillDef(utility);

            // Same resize step: the registered utility family grows from 1 to 2 variants.
            Array.Resize(ref utilityFamily.variants, utilityFamily.variants.Length + 1);

            utilityFamily.variants[utilityFamily.variants.Length - 1] = new RoR2.Skills.SkillFamily.Variant
            {
                skillDef = utility,
                unlockableDef = null,
                viewableNode = new ViewablesCatalog.Node(utility.skillNameToken, false, null)
            };
        }

        /// <summary>
        /// Special slot with two variants, plus an override SkillDef stored in
        /// AurelionPassiveBehaviour.specialOverride.
        /// </summary>
        private void SpecialSetup()
        {
            SkillLocator component = characterPrefab.GetComponent<SkillLocator>();
            LanguageAPI.Add("AURELION_SPEC", "Voice of Light");
            LanguageAPI.Add("AURELION_SPEC_DESCRIPTION", "Aurelion Sol <style=cIsUtility>pulls</style> all nearby enemies to Center of the universe's expanded radius then exhales a beam of starfire in the target direction dealing <style=cIsDamage>1000% damage</style>." + Environment.NewLine + Environment.NewLine +
                "<style=cKeywordName><style=cIsDamage>Cosmic Creator</style></style><style=cSub>Collects stardust on kill. Damage and length of the blast is increased with <style=cIsUtility>stardust</style>.");
            LanguageAPI.Add("AURELION_SPECNEW", "Falling Star");
            LanguageAPI.Add("AURELION_SPECNEW_DESCRIPTION", "Call down a star to impact the target location after 1.25 seconds, dealing <style=cIsDamage>500% damage</style> to enemies hit and <style=cIsDamage>stunning</style> them for <style=cIsUtility>1s</style>." + Environment.NewLine + Environment.NewLine +
                "<style=cKeywordName><style=cIsDamage>Cosmic Creator</style></style><style=cSub>Falling Star grants 1 <style=cIsUtility>stardust</style> for each enemy hit. Damage and effect radius increase with <style=cIsUtility>stardust</style>, at 900 <style=cIsUtility>stardust</style> this skill permanently becomes <style=cKeywordName><style=cIsDamage>The Skies Descend</style></style><style=cSub>");
            LanguageAPI.Add("AURELION_SPECNEW2", "The Skies Descend");
            LanguageAPI.Add("AURELION_SPECNEW2_DESCRIPTION", "Aurelion Sol summons an enormous star to impact the target location after 2 seconds, dealing <style=cIsDamage>3000% damage</style> damage to enemies hit and <style=cIsDamage>stunning</style> them for <style=cIsUtility>1s</style>, upon impact, a massive shockwave rapidly expands through the map, dealing <style=cIsDamage>1800% damage</style> to anything caught and slowing them." + Environment.NewLine +
                "<style=cKeywordName><style=cIsDamage>Cosmic Creator</style></style><style=cSub>Effect radius, shockwave travel distance and damage are all increased with <style=cIsUtility>stardust</style>.");
            LanguageAPI.Add("AURELION_SPECNEW2_DESCRIPTION_KEYWORD", "<style=cKeywordName><style=cIsDamage>The Skies Descend</style></style><style=cSub>Aurelion Sol summons an enormous star to impact the target location after 2 seconds, dealing <style=cIsDamage>3000% damage</style> damage to enemies hit and <style=cIsDamage>stunning</style> them for <style=cIsUtility>1s</style>, upon impact, a massive shockwave rapidly expands through the map, dealing <style=cIsDamage>1800% damage</style> to anything caught and slowing them." + Environment.NewLine +
                "<style=cKeywordName><style=cIsDamage>Cosmic Creator</style></style><style=cSub>Effect radius, shockwave travel distance and damage are all increased with <style=cIsUtility>stardust</style>.");

            RoR2.Skills.SkillDef special = ScriptableObject.CreateInstance<RoR2.Skills.SkillDef>();
            special.activationState = new SerializableEntityStateType(typeof(AurelionSpecial));
            special.activationStateMachineName = "Slide";
            special.baseMaxStock = 1;
            // Both special variants and the override share the Slide machine and a 12 second
            // recharge.
            special.baseRechargeInterval = 12f;
            special.beginSkillCooldownOnSkillEnd = true;
            special.canceledFromSprinting = false;
            special.fullRestockOnAssign = false;
            special.interruptPriority = InterruptPriority.Any;
            special.isCombatSkill = true;
            special.mustKeyPress = true;
            special.cancelSprintingOnActivation = false;
            special.rechargeStock = 1;
            special.requiredStock = 1;
            special.stockToConsume = 1;
            special.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("aurelionsol_r");
            special.skillDescriptionToken = "AURELION_SPEC_DESCRIPTION";
            special.skillName = "AURELION_SPEC";
            special.skillNameToken = "AURELION_SPEC";

            ContentAddition.AddSkillDef(special);

            // The new GenericSkill becomes the SkillLocator's special slot.
            component.special = characterPrefab.AddComponent<GenericSkill>();
            RoR2.Skills.SkillFamily newSpecialFamily = ScriptableObject.CreateInstance<RoR2.Skills.SkillFamily>();
            newSpecialFamily.variants = new RoR2.Skills.SkillFamily.Variant[1];
            component.special.SetFieldValue("_skillFamily", newSpecialFamily);
            RoR2.Skills.SkillFamily specialFamily = component.special.skillFamily;

            specialFamily.variants[0] = new RoR2.Skills.SkillFamily.Variant
            {
                skillDef = special,
                viewableNode = new ViewablesCatalog.Node(special.skillNameToken, false, null)
            };
            ContentAddition.AddSkillFamily(specialFamily);



            special = ScriptableObject.CreateInstance<RoR2.Skills.SkillDef>();
            special.activationState = new SerializableEntityStateType(typeof(AurelionNewSpecial));
            special.activationStateMachineName = "Slide";
            special.baseMaxStock = 1;
            special.baseRechargeInterval = 12f;
            special.beginSkillCooldownOnSkillEnd = true;
            special.canceledFromSprinting = false;
            special.fullRestockOnAssign = false;
            special.interruptPriority = InterruptPriority.Any;
            special.isCombatSkill = true;
            special.mustKeyPress = true;
            special.cancelSprintingOnActivation = false;
            special.rechargeStock = 1;
            special.requiredStock = 1;
            special.stockToConsume = 1;
            special.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("aurelionsolr1.asolgu");
            special.skillDescriptionToken = "AURELION_SPECNEW_DESCRIPTION";
            special.skillName = "AURELION_SPECNEW";
            special.skillNameToken = "AURELION_SPECNEW";
            // The keyword token shows the override's text alongside this variant.
            special.keywordTokens = new[] { "AURELION_SPECNEW2_DESCRIPTION_KEYWORD" };

            ContentAddition.AddSkillDef(special);

            // Same resize step: the registered special family grows from 1 to 2 variants.
            Array.Resize(ref specialFamily.variants, specialFamily.variants.Length + 1);

            specialFamily.variants[specialFamily.variants.Length - 1] = new RoR2.Skills.SkillFamily.Variant
            {
                skillDef = special,
                unlockableDef = null,
                viewableNode = new ViewablesCatalog.Node(special.skillNameToken, false, null)
            };


            // The override uses the same AurelionNewSpecial state and Slide machine as the second
            // variant, but has its own icon and tokens and refills its stock when assigned. It is
            // registered but placed in no family, and is only reachable through the static field.
            AurelionPassiveBehaviour.specialOverride = ScriptableObject.CreateInstance<RoR2.Skills.SkillDef>();
            AurelionPassiveBehaviour.specialOverride.activationState = new SerializableEntityStateType(typeof(AurelionNewSpecial));
            AurelionPassiveBehaviour.specialOverride.activationStateMachineName = "Slide";
            AurelionPassiveBehaviour.specialOverride.baseMaxStock = 1;
            AurelionPassiveBehaviour.specialOverride.baseRechargeInterval = 12f;
            AurelionPassiveBehaviour.specialOverride.beginSkillCooldownOnSkillEnd = true;
            AurelionPassiveBehaviour.specialOverride.canceledFromSprinting = false;
            AurelionPassiveBehaviour.specialOverride.fullRestockOnAssign = true;
            AurelionPassiveBehaviour.specialOverride.interruptPriority = InterruptPriority.Any;
            AurelionPassiveBehaviour.specialOverride.isCombatSkill = true;
            AurelionPassiveBehaviour.specialOverride.mustKeyPress = true;
            AurelionPassiveBehaviour.specialOverride.cancelSprintingOnActivation = false;
            AurelionPassiveBehaviour.specialOverride.rechargeStock = 1;
            AurelionPassiveBehaviour.specialOverride.requiredStock = 1;
            AurelionPassiveBehaviour.specialOverride.stockToConsume = 1;
            AurelionPassiveBehaviour.specialOverride.icon = Assets.MainAssetBundle.LoadAsset<Sprite>("aurelionsolr2.asolgu");
            AurelionPassiveBehaviour.specialOverride.skillDescriptionToken = "AURELION_SPECNEW2_DESCRIPTION";
            AurelionPassiveBehaviour.specialOverride.skillName = "AURELION_SPECNEW2";
            AurelionPassiveBehaviour.specialOverride.skillNameToken = "AURELION_SPECNEW2";

            ContentAddition.AddSkillDef(AurelionPassiveBehaviour.specialOverride);
        }
        #endregion

        /// <summary>
        /// Creates the AI master by cloning the stock Commando monster master, registers it, and
        /// points its CharacterMaster at characterPrefab. Whatever AI setup the stock master
        /// carries comes along with the clone.
        /// </summary>
        private void CreateDoppelganger()
        {
            // a doppelganger is a monster copy of the player, cloned from the commando monster master
            doppelganger = PrefabAPI.InstantiateClone(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterMasters/CommandoMonsterMaster"), "AurelionMaster", true);

            // Registered before its bodyPrefab is set. The change below is made on the same
            // doppelganger object.
            ContentAddition.AddMaster(doppelganger);

            CharacterMaster component = doppelganger.GetComponent<CharacterMaster>();
            // Reads the static prefab, so CreatePrefab must have run first or the master would
            // spawn with a null body.
            component.bodyPrefab = characterPrefab;
        }
    }
}
