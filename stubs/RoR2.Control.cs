// Stand-in for the game's character control: masters, skills, state machines, inputs, motors, models and skins: plain, only what the mod calls.
using System;
using System.Collections.Generic;
using EntityStates;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Rendering;

namespace RoR2
{
    public partial class AimAnimator : MonoBehaviour
    {
        public InputBankTest inputBank;
        public CharacterDirection directionComponent;
        public float pitchRangeMin, pitchRangeMax, yawRangeMin, yawRangeMax, pitchGiveupRange, yawGiveupRange, giveupDuration;
    }

    public static partial class CameraRigController
    {
        /// <summary>
        /// This stub ignores the target, hands back the ray unchanged and sets the extra raycast
        /// distance to zero, whereas the game rebuilds the aim ray from the camera rig that is
        /// viewing the target when there is one.
        /// </summary>
        public static Ray ModifyAimRayIfApplicable(Ray originalAimRay, GameObject target, out float extraRaycastDistance)
        {
            extraRaycastDistance = 0f;
            return originalAimRay;
        }
    }

    public partial class CameraTargetParams : MonoBehaviour
    {
        public CharacterCameraParams cameraParams;
        public Transform cameraPivotTransform;
        public Vector2 recoil;
        public bool dontRaycastToPivot;
    }

    public partial class CharacterCameraParams : ScriptableObject
    {
    }

    public partial class CharacterDeathBehavior : MonoBehaviour
    {
        public EntityStateMachine deathStateMachine;
        public SerializableEntityStateType deathState;
    }

    public partial class CharacterDirection : MonoBehaviour
    {
        public Vector3 moveVector;
        public Transform targetTransform, overrideAnimatorForwardTransform;
        public RootMotionAccumulator rootMotionAccumulator;
        public Animator modelAnimator;
        public bool driveFromRootRotation;
        public float turnSpeed;
    }

    public partial class Loadout
    {
        public int[] variants = new int[0];
        public int skinIndex;
    }

    public partial class CharacterMaster : NetworkBehaviour
    {
        public GameObject bodyPrefab;
        public TeamIndex teamIndex;
        [NonSerialized]
        public Loadout loadout = new Loadout();
        [NonSerialized]
        private CharacterBody body;

        public Inventory inventory => GetComponent<Inventory>();

        public CharacterBody GetBody() => body;


        /// <summary>
        /// The body is created with Instantiate alone; the game also spawns it on the network with
        /// NetworkServer.Spawn.
        /// </summary>
        public CharacterBody SpawnBody(Vector3 position, Quaternion rotation)
        {
            var bodyObject = Instantiate(bodyPrefab, position, rotation);
            body = bodyObject.GetComponent<CharacterBody>();
            body.master = this;
            body.teamComponent.teamIndex = GetComponent<PlayerCharacterMasterController>() ? TeamIndex.Player : teamIndex;
            var skills = bodyObject.GetComponents<GenericSkill>();
            for (var i = 0; i < skills.Length; i++)
            {
                skills[i].SetBaseSkill(skills[i].skillFamily.variants[i < loadout.variants.Length ? loadout.variants[i] : 0].skillDef);
            }
            body.skinIndex = (uint)loadout.skinIndex;
            Engine.Report("spawn", bodyObject.name + " at " + position);
            return body;
        }
    }

    public partial class CharacterModel : MonoBehaviour
    {
        public CharacterBody body;
        public RendererInfo[] baseRendererInfos = new RendererInfo[0];
        public bool autoPopulateLightInfos;
        public int invisibilityCount;
        public List<TemporaryOverlay> temporaryOverlays = new List<TemporaryOverlay>();
        [SerializeField]
        private SkinnedMeshRenderer mainSkinnedMeshRenderer;

        public partial struct RendererInfo
        {
            public Renderer renderer;
            public Material defaultMaterial;
            public ShadowCastingMode defaultShadowCastingMode;
            public bool ignoreOverlays;
        }
    }

    public partial class CharacterMotor : MonoBehaviour
    {
        public Vector3 velocity;
        public float mass, airControl, walkSpeedPenaltyCoefficient;
        public CharacterDirection characterDirection;
        public bool muteWalkMotion, disableAirControlUntilCollision, generateParametersOnAwake;
    }

    public partial class EntityStateMachine : MonoBehaviour
    {
        public string customName;
        public SerializableEntityStateType initialStateType, mainStateType;
        [NonSerialized]
        public EntityState state, nextState;

        private void Start()
        {
            SetState((initialStateType.stateType != null ? initialStateType : mainStateType).Instantiate());
        }

        private void FixedUpdate()
        {
            if (nextState != null)
            {
                SetState(nextState);
            }
            state?.FixedUpdate();
        }

        private void Update()
        {
            if (nextState != null)
            {
                SetState(nextState);
            }
            state?.Update();
        }

        public void SetState(EntityState newState)
        {
            nextState = null;
            newState.outer = this;
            state?.OnExit();
            state = newState;
            Engine.Report("state", name + " " + customName + ": " + newState.GetType().Name);
            newState.OnEnter();
        }

        public void SetNextState(EntityState newNextState)
        {
            newNextState.outer = this;
            nextState = newNextState;
        }

        public void SetNextStateToMain() => SetNextState(mainStateType.Instantiate());

        public bool CanInterruptState(InterruptPriority interruptPriority)
        {
            var current = nextState ?? state;
            return current == null || current.GetMinimumInterruptPriority() <= interruptPriority;
        }

        public bool SetInterruptState(EntityState newNextState, InterruptPriority interruptPriority)
        {
            if (!CanInterruptState(interruptPriority))
            {
                return false;
            }
            SetNextState(newNextState);
            return true;
        }
    }

    public partial class GenericSkill : MonoBehaviour
    {
        public enum SkillOverridePriority
        {
            Contextual,
            Replacement
        }

        [SerializeField]
        internal SkillFamily _skillFamily;
        public bool hideInCharacterSelect;
        [NonSerialized]
        public SkillDef baseSkill;
        [NonSerialized]
        public int stock;
        [NonSerialized]
        public float rechargeStopwatch;
        [NonSerialized]
        private readonly List<(object source, SkillDef skillDef, SkillOverridePriority priority)> overrides = new List<(object, SkillDef, SkillOverridePriority)>();

        public SkillFamily skillFamily => _skillFamily;

        public SkillDef skillDef { get; private set; }

        public string skillNameToken => skillDef.skillNameToken;

        public int maxStock => skillDef.baseMaxStock;

        private void Awake()
        {
            SetBaseSkill(skillFamily.defaultSkillDef);
        }

        private void FixedUpdate()
        {
            if (stock >= maxStock)
            {
                rechargeStopwatch = 0f;
                return;
            }
            // Recharge here counts against baseRechargeInterval as it is, with no cooldown scaling
            // or flat reduction from items, unlike the game, which uses a reduced final recharge
            // interval.
            rechargeStopwatch += Time.fixedDeltaTime;
            if (rechargeStopwatch >= skillDef.baseRechargeInterval)
            {
                rechargeStopwatch = 0f;
                stock = Math.Min(stock + skillDef.rechargeStock, maxStock);
            }
        }

        public void SetBaseSkill(SkillDef newSkillDef)
        {
            baseSkill = newSkillDef;
            Refresh(true);
        }

        public void SetSkillOverride(object source, SkillDef skillDef, SkillOverridePriority priority)
        {
            if (!overrides.Contains((source, skillDef, priority)))
            {
                overrides.Add((source, skillDef, priority));
                Refresh(false);
            }
        }

        public void UnsetSkillOverride(object source, SkillDef skillDef, SkillOverridePriority priority)
        {
            if (overrides.Remove((source, skillDef, priority)))
            {
                Refresh(false);
            }
        }

        public bool HasSkillOverrideOfPriority(SkillOverridePriority priority) => overrides.Exists(o => o.priority == priority);

        private void Refresh(bool restock)
        {
            var current = baseSkill;
            var best = -1;
            foreach (var o in overrides)
            {
                if ((int)o.priority >= best)
                {
                    best = (int)o.priority;
                    current = o.skillDef;
                }
            }
            if (current == skillDef)
            {
                return;
            }
            skillDef = current;
            if (restock || current.fullRestockOnAssign)
            {
                stock = maxStock;
            }
        }

        public bool ExecuteIfReady()
        {
            var def = skillDef;
            if (stock < def.requiredStock)
            {
                return false;
            }
            var machine = Array.Find(GetComponents<EntityStateMachine>(), m => m.customName == def.activationStateMachineName);
            if (!machine || !machine.SetInterruptState(def.activationState.Instantiate(), def.interruptPriority))
            {
                return false;
            }
            stock -= def.stockToConsume;
            return true;
        }
    }

    public partial class InputBankTest : MonoBehaviour
    {
        public Vector3 moveVector, aimDirection = Vector3.forward;
        public ButtonState skill1, skill2, skill3, skill4, jump, sprint;

        public Vector3 aimOrigin
        {
            get
            {
                var body = GetComponent<CharacterBody>();
                return body ? body.aimOrigin : transform.position;
            }
        }

        private void Awake() => Engine.AfterStep += EndStep;

        private void OnDestroy() => Engine.AfterStep -= EndStep;

        private void EndStep()
        {
            skill1.wasDown = skill1.down;
            skill2.wasDown = skill2.down;
            skill3.wasDown = skill3.down;
            skill4.wasDown = skill4.down;
            jump.wasDown = jump.down;
            sprint.wasDown = sprint.down;
        }

        public partial struct ButtonState
        {
            public bool down, wasDown;

            public bool justPressed => down && !wasDown;

            public bool justReleased => !down && wasDown;

            public void PushState(bool newState)
            {
                wasDown = down;
                down = newState;
            }
        }
    }

    public partial class Interactor : MonoBehaviour
    {
        public float maxInteractionDistance;
    }

    public partial class ModelLocator : MonoBehaviour
    {
        public Transform modelTransform, modelBaseTransform;
        public bool autoUpdateModelTransform, dontDetatchFromParent, dontReleaseModelOnDeath, noCorpse, normalizeToFloor, preserveModel;
    }

    public partial class ModelSkinController : MonoBehaviour
    {
        public SkinDef[] skins = new SkinDef[0];

        private void Start()
        {
            var model = GetComponent<CharacterModel>();
            if (model && model.body && model.body.skinIndex < skins.Length)
            {
                ApplySkin((int)model.body.skinIndex);
            }
        }

        public void ApplySkin(int skinIndex) => skins[skinIndex].Apply(gameObject);
    }

    public partial class NetworkStateMachine : MonoBehaviour
    {
        public EntityStateMachine[] stateMachines = new EntityStateMachine[0];
    }

    public partial class QuaternionPID : MonoBehaviour
    {
        public string customName;
        public Vector3 PID;
        public float gain;
    }

    public partial class VectorPID : MonoBehaviour
    {
        public string customName;
        public Vector3 PID;
        public float gain;
        public bool isAngle;

        /// <summary>
        /// Only the proportional term is used: PID.y and PID.z are ignored, whereas the game's
        /// VectorPID is a full PID controller with integral and derivative terms.
        /// </summary>
        public Vector3 UpdatePID(Vector3 error) => error * (PID.x * gain);
    }

    public partial class RigidbodyDirection : MonoBehaviour
    {
        public Rigidbody rigid;
        public Vector3 aimDirection;
        public QuaternionPID angularVelocityPID;
        public VectorPID torquePID;

        /// <summary>
        /// This stub writes the transform rotation directly and never reads torquePID or the
        /// rigidbody, while the game turns the rigidbody by applying torque from its PID
        /// controllers.
        /// </summary>
        private void FixedUpdate()
        {
            if (aimDirection == Vector3.zero)
            {
                return;
            }
            var target = Quaternion.LookRotation(aimDirection);
            transform.rotation = angularVelocityPID ? Quaternion.Slerp(transform.rotation, target, Mathf.Clamp01(angularVelocityPID.PID.x * angularVelocityPID.gain * Time.fixedDeltaTime)) : target;
        }
    }

    public partial class RigidbodyMotor : MonoBehaviour
    {
        public Rigidbody rigid;
        public VectorPID forcePID;
        public Vector3 moveVector;
        public bool canTakeImpactDamage;

        /// <summary>
        /// Velocity is assigned directly here; the game moves the rigidbody by adding force
        /// computed through its force PID.
        /// </summary>
        private void FixedUpdate()
        {
            rigid.velocity = forcePID ? rigid.velocity + forcePID.UpdatePID(moveVector - rigid.velocity) * Time.fixedDeltaTime : moveVector;
        }
    }

    public partial class RootMotionAccumulator : MonoBehaviour
    {
    }

    public partial class SfxLocator : MonoBehaviour
    {
        public string deathSound, barkSound, openSound, landingSound, fallDamageSound, aliveLoopStart, aliveLoopStop;
    }

    public partial class SkillLocator : MonoBehaviour
    {
        public GenericSkill primary, secondary, utility, special;
        public PassiveSkill passiveSkill;


        public partial struct PassiveSkill
        {
            public bool enabled;
            public string skillNameToken, skillDescriptionToken, keywordToken;
            public Sprite icon;
        }
    }

    public partial class SkinDef : ScriptableObject
    {
        public string nameToken;
        public UnlockableDef unlockableDef;
        public GameObject rootObject;
        public CharacterModel.RendererInfo[] rendererInfos;
        public GameObjectActivation[] gameObjectActivations;

        /// <summary>
        /// Only object activations and renderer infos are applied; the mesh, minion and projectile
        /// ghost replacement structs are empty in this stub, while the game's skins also apply
        /// those replacements.
        /// </summary>
        public void Apply(GameObject modelObject)
        {
            foreach (var activation in gameObjectActivations)
            {
                Map(modelObject, activation.gameObject.transform).gameObject.SetActive(activation.shouldActivate);
            }
            var model = modelObject.GetComponent<CharacterModel>();
            if (model)
            {
                model.baseRendererInfos = Array.ConvertAll(rendererInfos, info =>
                {
                    info.renderer = Map(modelObject, info.renderer.transform).GetComponent<Renderer>();
                    return info;
                });
            }
        }

        private Transform Map(GameObject modelObject, Transform part)
        {
            string path = null;
            for (; part != rootObject.transform; part = part.parent)
            {
                path = path == null ? part.name : part.name + "/" + path;
            }
            return path == null ? modelObject.transform : modelObject.transform.Find(path);
        }

        public partial struct GameObjectActivation
        {
            public GameObject gameObject;
            public bool shouldActivate;
        }

        public partial struct MeshReplacement
        {
        }

        public partial struct MinionSkinReplacement
        {
        }

        public partial struct ProjectileGhostReplacement
        {
        }
    }

    public partial class TemporaryOverlay : MonoBehaviour
    {
        public float duration;
        public bool animateShaderAlpha, destroyComponentOnEnd;
        public AnimationCurve alphaCurve;
        public Material originalMaterial;
        [NonSerialized]
        public float stopwatch;
        [NonSerialized]
        private CharacterModel model;

        public void AddToCharacerModel(CharacterModel characterModel)
        {
            model = characterModel;
            model.temporaryOverlays.Add(this);
        }

        private void FixedUpdate()
        {
            stopwatch += Time.fixedDeltaTime;
            if (stopwatch < duration)
            {
                return;
            }
            if (model)
            {
                model.temporaryOverlays.Remove(this);
            }
            model = null;
            if (destroyComponentOnEnd)
            {
                Destroy(this);
            }
            else
            {
                enabled = false;
            }
        }
    }

    public static partial class ViewablesCatalog
    {
        public partial class Node
        {
            public string name;
            public bool isFolder;
            public Node parent;

            public Node(string name, bool isFolder, Node parent = null)
            {
                this.name = name;
                this.isFolder = isFolder;
                this.parent = parent;
            }
        }
    }
}

namespace RoR2.Skills
{
    public partial class SkillDef : ScriptableObject
    {
        public SerializableEntityStateType activationState;
        public string activationStateMachineName, skillName, skillNameToken, skillDescriptionToken;
        public string[] keywordTokens;
        public Sprite icon;
        public InterruptPriority interruptPriority;
        public int baseMaxStock = 1, rechargeStock = 1, requiredStock = 1, stockToConsume = 1;
        public float baseRechargeInterval;
        public bool beginSkillCooldownOnSkillEnd, canceledFromSprinting, cancelSprintingOnActivation, dontAllowPastMaxStocks, fullRestockOnAssign = true, isCombatSkill, mustKeyPress;
    }

    public partial class SkillFamily : ScriptableObject
    {
        public Variant[] variants = new Variant[0];
        public int defaultVariantIndex;

        public SkillDef defaultSkillDef => variants[defaultVariantIndex].skillDef;

        public partial struct Variant
        {
            public SkillDef skillDef;
            public UnlockableDef unlockableDef;
            public ViewablesCatalog.Node viewableNode;
        }
    }
}
