/*
 * Primary breath attack. On entry it scales duration and fire delay by attack speed plus a star
 * bonus, picks a normal or high-speed muzzle and animation, and finds the hitbox group under the
 * model's FireBreath child. FixedUpdate fires once on the authority, either at the delay or at
 * once when attack speed or the star bonus is high, and returns to main when the duration ends.
 * Each fire is both a melee overlap hit through that hitbox group and a projectile sent forward
 * from the aim origin.
 */
using EntityStates;
using RoR2;
using RoR2.Projectile;
using RoR2.Skills;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Aurelion
{
    internal class AurelionPrimary : NewSolBaseSkillState
    {
        public float baseDuration = 0.85f;

        public float baseDelay = 0.25f;

        private float duration, delay;

        private bool hasFired;

        private string muzzleString = "jawMuzzle";

        private GameObject muzzleflashEffectPrefab = Prefabs.aurelionFirebreathEffect;

        private GameObject hitEffectPrefab = Prefabs.aurelionFirebreathHitEffect;

        private HitBoxGroup hitBox;

        private ChildLocator childLocator;

        private float starBonus;

        public override void OnEnter()
        {
            base.OnEnter();
            behaviour.skillOn = true;
            starBonus = Mathf.Clamp(behaviour.starCount * 0.005f, 0f, float.MaxValue);
            // With attack speed 1 and 100 stars, starBonus is 0.5, so duration is 0.85 / 1.5 ≈
            // 0.57 s and delay is 0.25 / 1.5 ≈ 0.17 s.
            duration = baseDuration / (attackSpeedStat + starBonus);
            delay = baseDelay / (attackSpeedStat + starBonus);
            StartAimMode(GetAimRay());
            Transform modelTransform = base.GetModelTransform();
            if (modelTransform)
            {
                childLocator = modelTransform.GetComponent<ChildLocator>();
                if (childLocator)
                {
                    hitBox = childLocator.FindChild("FireBreath").Find("PrimaryHitbox").gameObject.GetComponent<HitBoxGroup>();
                }
            }
            // Above 2.8 attack speed the high-speed muzzle is used, and the muzzle flash in Fire
            // also reads it.
            if(attackSpeedStat > 2.8)
            {
                muzzleString = "FireBreathHighSpeedMuzzle";
                PlayAnimation("FullBody, Override", "Attack1HighSpeed");
            }
            else
            {
                muzzleString = "jawMuzzle";
                PlayAnimation("FullBody, Override", "Attack1");
            }
        }

        private void Fire()
        {
            Util.PlayAttackSpeedSound("Aurelion_baCast", base.gameObject, attackSpeedStat);
            Ray aimRay = GetAimRay();
            if (muzzleflashEffectPrefab)
            {
                EffectManager.SimpleMuzzleFlash(muzzleflashEffectPrefab, base.gameObject, muzzleString, transmit: true);
            }

            OverlapAttack overlapAttack = new OverlapAttack();
            overlapAttack.procChainMask = default(ProcChainMask);
            overlapAttack.procCoefficient = 1f;
            overlapAttack.attacker = characterBody.gameObject;
            overlapAttack.inflictor = characterBody.gameObject;
            overlapAttack.teamIndex = base.characterBody.teamComponent.teamIndex;
            // Stars add flat damage: body damage 12 with 100 stars gives 30 + 10 = 40.
            overlapAttack.damage = characterBody.damage * 2.5f + Mathf.Clamp(behaviour.starCount * 0.1f, 0f, float.MaxValue);
            overlapAttack.forceVector = new Vector3(90f, 90f, 90f);
            overlapAttack.hitEffectPrefab = hitEffectPrefab;
            overlapAttack.isCrit = characterBody.RollCrit();
            overlapAttack.damageColorIndex = DamageColorIndex.Default;
            // Holding stardust swaps ignition for armor bypass on the overlap hit only; the
            // projectile below always ignites.
            overlapAttack.damageType = behaviour.hasStardust ? DamageType.BypassArmor : DamageType.IgniteOnHit;
            overlapAttack.maximumOverlapTargets = 100;
            overlapAttack.hitBoxGroup = hitBox;
            overlapAttack.Fire();

            // The projectile is a second hit alongside the overlap, at 2 times body damage with no
            // star bonus, aimed along the aim ray.
            FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
            {
                crit = RollCrit(),
                damage = characterBody.damage * 2f,
                damageColorIndex = DamageColorIndex.Default,
                damageTypeOverride = DamageType.IgniteOnHit,
                force = 75f,
                owner = base.gameObject,
                position = aimRay.origin,
                procChainMask = default(ProcChainMask),
                projectilePrefab = Prefabs.aurelionPrimaryProjectile,
                rotation = Util.QuaternionSafeLookRotation(aimRay.direction),
                useFuseOverride = false,
                useSpeedOverride = false,
                target = null
            };

            ProjectileManager.instance.FireProjectile(fireProjectileInfo);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // skillOn is cleared on every tick after OnEnter set it, so it stays true only until
            // the first physics step.
            behaviour.skillOn = false;
            base.characterBody.isSprinting = false;
            if (base.isAuthority && !hasFired)
            {
                // Fires at the scaled delay. It fires on the first tick when starBonus reaches 2.5
                // (500 stars) or attack speed reaches 2.8.
                if(base.fixedAge >= delay || starBonus >= 2.5f || attackSpeedStat >= 2.8)
                {
                    hasFired = true;
                    Fire();
                }
            }
            // Exit is checked apart from firing; with a very short duration both can happen on the
            // same tick, with Fire first.
            if (base.fixedAge >= duration && base.isAuthority)
            {
                outer.SetNextStateToMain();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
