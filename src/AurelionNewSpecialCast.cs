/*
 * Cast phase of the special. On entry it plays sound and animation, falls back to the body's core
 * if no target point was written, and on the authority fires one projectile at firePosition. After
 * 0.4 s it returns to main. The empowered form is chosen when starCount reaches
 * AurelionPassiveBehaviour.minOverrideCount, and that one flag picks the sound, animation, damage
 * multiplier, damage type and prefab.
 */
using EntityStates;
using EntityStates.Huntress;
using RoR2;
using RoR2.Projectile;
using UnityEngine;

namespace Aurelion
{
    internal class AurelionNewSpecialCast : NewSolBaseSkillState
    {
        public Vector3 firePosition;

        private bool isEmp => starCount >= AurelionPassiveBehaviour.minOverrideCount;

        public override void OnEnter()
        {
            base.OnEnter();
            AkSoundEngine.PostEvent(isEmp ? SFX.Play_Aurelion_R_Emp_Cast : SFX.Play_Aurelion_R_Cast, base.gameObject);
            behaviour.skillOn = false;
            PlayAnimation("FullBody, Override", isEmp ? "NewSpecialEmp" : "NewSpecial");
            if (firePosition == Vector3.zero)
            {
                firePosition = base.characterBody.corePosition;
            }
            if (base.isAuthority)
            {
                // The star bonus is added after the multiplier. With body damage 12, 200 stars and
                // no empowerment this gives 12 * 5 + 10 = 70; empowered it gives 12 * 30 + 10 =
                // 370 and stuns.
                FireProjectileInfo info = new FireProjectileInfo
                {
                    crit = RollCrit(),
                    damage = characterBody.damage * (isEmp ? 30 : 5) + Mathf.Clamp(starCount * 0.05f, 0f, float.MaxValue),
                    damageColorIndex = DamageColorIndex.Default,
                    damageTypeOverride = isEmp ? DamageType.Stun1s : DamageType.Generic,
                    force = 0f,
                    owner = base.gameObject,
                    position = firePosition,
                    procChainMask = default(ProcChainMask),
                    projectilePrefab = isEmp ? Prefabs.aurelionNukeProjectile : Prefabs.aurelionOrbitalProjectile,
                    rotation = Quaternion.identity,
                    useFuseOverride = false,
                    useSpeedOverride = false,
                    target = null
                };

                ProjectileManager.instance.FireProjectile(info);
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
