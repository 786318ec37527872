/*
 * Recastable secondary. The first cast fires a stunning projectile, puts a contextual override on
 * the secondary skill slot, and then the state waits. Pressing secondary again after 0.4 s removes
 * the override; on the next tick the state sees it gone and moves to DetonateSecondary.
 * DetonateSecondary asks AurelionSecondaryController to detonate its star and returns to main
 * after 0.4 s. While waiting, the state reattaches an unparented star whenever the controller
 * reports utilityOn.
 */
using EntityStates;
using RoR2;
using RoR2.Projectile;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace Aurelion
{
    internal class AurelionSecondary : NewSolBaseSkillState
    {
        /// <summary>
        /// Set from outside. The same reference is pushed onto the secondary slot in OnEnter and
        /// removed again in FixedUpdate.
        /// </summary>
        public static SkillDef SkillDef;

        private AurelionSecondaryController controller;

        public override void OnEnter()
        {
            base.OnEnter();
            behaviour.skillOn = true;
            controller = GetComponent<AurelionSecondaryController>();
            StartAimMode(GetAimRay());
            AkSoundEngine.PostEvent(SFX.Aurelion_qCast, characterBody.gameObject);
            // The projectile is fired before the slot is overridden; inside Fire only the
            // authority spawns it.
            Fire();

            if (base.skillLocator && base.skillLocator.secondary)
            {
                base.skillLocator.secondary.SetSkillOverride(base.gameObject, SkillDef, GenericSkill.SkillOverridePriority.Contextual);
            }
        }

        private void Fire()
        {
            Ray aimRay = GetAimRay();
            if (base.isAuthority)
            {
                // Four times body damage with a one-second stun, launched from the aim origin
                // along the aim direction.
                FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
                {
                    crit = RollCrit(),
                    damage = characterBody.damage * 4f,
                    damageColorIndex = DamageColorIndex.Default,
                    damageTypeOverride = DamageType.Stun1s,
                    force = 75f,
                    owner = base.gameObject,
                    position = aimRay.origin,
                    procChainMask = default(ProcChainMask),
                    projectilePrefab = Prefabs.aurelionSecondaryProjectile,
                    rotation = Util.QuaternionSafeLookRotation(aimRay.direction),
                    useFuseOverride = false,
                    useSpeedOverride = false,
                    target = null
                };

                ProjectileManager.instance.FireProjectile(fireProjectileInfo);
            }

        }

        public override void Update()
        {
            base.Update();
            // Each frame, a star that exists but has no parent is reattached through
            // controller.Parent while utilityOn is set.
            if (controller && controller.star && controller.star.transform.parent == null)
            {
                if (controller.utilityOn)
                {
                    controller.Parent();
                }
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // After 0.4 s, a missing override is what triggers the detonation, so removing it is
            // how the recast below ends this state.
            if (base.fixedAge >= 0.4f && base.skillLocator && base.skillLocator.secondary && !base.skillLocator.secondary.HasSkillOverrideOfPriority(GenericSkill.SkillOverridePriority.Contextual))
            {
                outer.SetNextState(new DetonateSecondary());
            }
            else if (base.fixedAge >= 0.4f && inputBank && inputBank.skill2.justPressed)
            {
                // Unsetting the override does not change state directly; the first branch picks it
                // up on the next tick.
                if (base.skillLocator && base.skillLocator.secondary && base.skillLocator.secondary.HasSkillOverrideOfPriority(GenericSkill.SkillOverridePriority.Contextual))
                {
                    base.skillLocator.secondary.UnsetSkillOverride(base.gameObject, SkillDef, GenericSkill.SkillOverridePriority.Contextual);
                }
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            // skillOn stays set for the whole wait, from OnEnter until the state is left.
            behaviour.skillOn = false;
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
    internal class AurelionSecondaryRecast : BaseSkillState
    {
        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }

    internal class DetonateSecondary : BaseSkillState
    {
        public AurelionSecondaryController controller;

        public override void OnEnter()
        {
            base.OnEnter();
            controller = base.gameObject.GetComponent<AurelionSecondaryController>();
            Detonate();
        }

        public void Detonate()
        {
            // Without a controller or a star nothing detonates, yet the state still returns to
            // main after 0.4 s.
            if (controller && controller.star)
            {
                controller.Detonate();
            }
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (base.fixedAge >= 0.4f && base.isAuthority)
            {
                outer.SetNextStateToMain();
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
