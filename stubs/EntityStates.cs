// Stand-in for the game's entity states (EntityStates.*): plain, only what the mod calls.
using System;
using RoR2;
using UnityEngine;
using Object = UnityEngine.Object;

namespace EntityStates
{
    public enum InterruptPriority
    {
        Any,
        Skill,
        PrioritySkill,
        Pain
    }

    public partial struct SerializableEntityStateType
    {
        public Type stateType;

        public SerializableEntityStateType(Type stateType)
        {
            this.stateType = stateType;
        }

        public EntityState Instantiate() => (EntityState)Activator.CreateInstance(stateType);
    }

    public partial class EntityState
    {
        public EntityStateMachine outer;
        public float fixedAge;

        protected GameObject gameObject => outer.gameObject;

        protected Transform transform => outer.transform;

        protected bool isAuthority => true;

        protected CharacterBody characterBody => GetComponent<CharacterBody>();

        protected InputBankTest inputBank => GetComponent<InputBankTest>();

        protected SkillLocator skillLocator => GetComponent<SkillLocator>();

        protected Rigidbody rigidbody => GetComponent<Rigidbody>();

        protected RigidbodyMotor rigidbodyMotor => GetComponent<RigidbodyMotor>();

        protected RigidbodyDirection rigidbodyDirection => GetComponent<RigidbodyDirection>();

        protected CharacterMotor characterMotor => GetComponent<CharacterMotor>();

        protected CharacterDirection characterDirection => GetComponent<CharacterDirection>();

        protected ModelLocator modelLocator => GetComponent<ModelLocator>();

        protected T GetComponent<T>() => outer.GetComponent<T>();

        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual void FixedUpdate()
        {
            fixedAge += Time.fixedDeltaTime;
        }

        public virtual void Update()
        {
        }

        public virtual InterruptPriority GetMinimumInterruptPriority() => InterruptPriority.Any;

        protected static void Destroy(Object obj) => Object.Destroy(obj);

        protected Transform GetModelTransform() => modelLocator ? modelLocator.modelTransform : null;

        protected Animator GetModelAnimator()
        {
            var model = GetModelTransform();
            return model ? model.GetComponent<Animator>() : null;
        }

        protected ChildLocator GetModelChildLocator()
        {
            var model = GetModelTransform();
            return model ? model.GetComponent<ChildLocator>() : null;
        }

        protected void PlayAnimation(string layerName, string animationStateName)
        {
            var animator = GetModelAnimator();
            if (animator)
            {
                animator.Play(animationStateName, animator.GetLayerIndex(layerName));
            }
        }
    }

    public partial class BaseState : EntityState
    {
        protected float damageStat, attackSpeedStat, moveSpeedStat;

        public override void OnEnter()
        {
            var body = characterBody;
            if (body)
            {
                damageStat = body.damage;
                attackSpeedStat = body.attackSpeed;
                moveSpeedStat = body.moveSpeed;
            }
        }

        protected Ray GetAimRay()
        {
            var bank = inputBank;
            return bank ? new Ray(bank.aimOrigin, bank.aimDirection) : new Ray(transform.position, transform.forward);
        }

        protected bool RollCrit() => characterBody.RollCrit();

        protected void StartAimMode(float duration = 2f, bool snap = false) => StartAimMode(GetAimRay(), duration, snap);

        protected void StartAimMode(Ray aimRay, float duration = 2f, bool snap = false)
        {
            if (rigidbodyDirection)
            {
                rigidbodyDirection.aimDirection = aimRay.direction;
            }
        }
    }

    public partial class BaseSkillState : BaseState
    {
    }

    public partial class FlyState : BaseState
    {
        protected static readonly int flyRate = Animator.StringToHash("fly.rate");
        protected bool skill1InputReceived, skill2InputReceived, skill3InputReceived, skill4InputReceived;

        protected Animator modelAnimator { get; private set; }

        public override void OnEnter()
        {
            base.OnEnter();
            modelAnimator = GetModelAnimator();
        }

        public override void Update()
        {
            base.Update();
            PerformInputs();
        }

        public virtual void PerformInputs()
        {
        }

        protected virtual bool CanExecuteSkill(GenericSkill skillSlot) => true;
    }

    public partial class GenericCharacterDeath : BaseState
    {
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (fixedAge >= 2f)
            {
                Destroy(gameObject);
            }
        }
    }

    public partial class Idle : EntityState
    {
    }
}

namespace EntityStates.Huntress
{
    public partial class ArrowRain : BaseState
    {
        public static GameObject areaIndicatorPrefab = GameContent.RendererPrefab("HuntressArrowRainIndicator");
    }
}

namespace EntityStates.Mage.Weapon
{
    public partial class Flamethrower : BaseState
    {
        public static float radius = 2f, procCoefficientPerTick = 0.25f;
    }
}
