/*
 * Beam special. The body is rooted and faced along the aim captured on entry, a pull projectile
 * spawns at the model's specialPullPosition after 0.2 s, and at 0.25 s the state hands off to
 * NewSpecialEnd. The beam is a single wide bullet fired from OnExit on the authority, so it fires
 * whenever this state ends, including when a state of Pain priority or higher interrupts it. A hit
 * callback adds knockback along the beam after the normal bullet hit.
 */
using BepInEx.Configuration;
using EntityStates;
using RoR2;
using RoR2.Projectile;
using RoR2.Skills;
using System;
using UnityEngine;
using UnityEngine.Networking;
using Random = UnityEngine.Random;

namespace Aurelion
{
    internal class AurelionSpecial : NewSolBaseSkillState
    {
        private float duration = 0.25f;

        private string muzzleString = "specialBeamMuzzle";

        private GameObject tracerEffectPrefab = Prefabs.aurelionBeamEffect;

        private GameObject hitEffectPrefab = Prefabs.aurelionFirebreathHitEffect;

        private Transform pullTransform;

        private ChildLocator childLocator;

        private float bulletForce = 550f;

        private float bulletDamage = 10f;

        private float bulletRadius = 5f;

        private float radius = 45f;

        private float pullForce = -90000f;

        private Ray aimRay;

        private Vector3 direction;

        /// <summary>
        /// Set once the pull is spawned, so each cast spawns one.
        /// </summary>
        private bool hasFired = false;

        public override void OnEnter()
        {
            base.OnEnter();
            behaviour.skillOn = true;
            StartAimMode(GetAimRay());
            // aimRay and direction are captured once here, so the beam in OnExit and the knockback
            // in OnHit use the aim at cast start.
            aimRay = GetAimRay();
            direction = aimRay.direction;
            PlayAnimation("FullBody, Override", "Skill4");
            Transform modelTransform = base.GetModelTransform();
            if (modelTransform)
            {
                childLocator = modelTransform.GetComponent<ChildLocator>();
                if (childLocator)
                {
                    pullTransform = childLocator.FindChild("specialPullPosition");
                }
            }
            AkSoundEngine.PostEvent(SFX.Aurelion_rCast, characterBody.gameObject);
        }

        private void SpawnPull()
        {
            // Only owner, position, prefab and rotation are set; every other field keeps the
            // struct's default.
            FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
            {
                owner = base.gameObject,
                position = pullTransform.position,
                projectilePrefab = Prefabs.aurelionSpecialPull,
                rotation = Quaternion.identity
            };
            ProjectileManager.instance.FireProjectile(fireProjectileInfo);
        }

        private void Fire()
        {
            // Stars widen, strengthen and lengthen the beam: 1000 stars give radius 5 + 2 = 7, a
            // flat bonus of 150 on top of 10 times body damage, and range 120 + 10 = 130.
            new BulletAttack
            {
                falloffModel = BulletAttack.FalloffModel.DefaultBullet,
                stopperMask = LayerIndex.world.mask,
                damageType = DamageType.Stun1s | DamageType.PercentIgniteOnHit,
                owner = base.gameObject,
                weapon = base.gameObject,
                origin = aimRay.origin,
                aimVector = aimRay.direction,
                minSpread = 0f,
                maxSpread = 0f,
                radius = bulletRadius + Mathf.Clamp(behaviour.starCount * 0.002f, 0f, float.MaxValue),
                bulletCount = 1u,
                procCoefficient = 1f,
                damage = characterBody.damage * bulletDamage + Mathf.Clamp(behaviour.starCount * 0.15f, 0f, float.MaxValue),
                force = bulletForce,
                tracerEffectPrefab = tracerEffectPrefab,
                hitEffectPrefab = hitEffectPrefab,
                isCrit = RollCrit(),
                smartCollision = true,
                maxDistance = 120f + Mathf.Clamp(behaviour.starCount * 0.01f, 0f, float.MaxValue),
                hitCallback = OnHit
            }.Fire();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            base.characterBody.isSprinting = false;
            if (base.characterMotor && base.characterDirection)
            {
                // Motor velocity is zeroed every tick, holding the body in place while it faces
                // the captured direction.
                base.characterMotor.velocity = Vector3.zero;
                base.characterDirection.moveVector = direction;
            }
            // The pull is spawned once, on the first tick after 0.2 s.
            if (base.fixedAge >= 0.2f && base.isAuthority && !hasFired)
            {
                hasFired = true;
                SpawnPull();
            }
            // The exit at 0.25 s also fires the beam through OnExit, shortly after the pull
            // spawned at 0.2 s.
            if (base.fixedAge >= duration && base.isAuthority)
            {
                outer.SetNextState(new NewSpecialEnd());
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            behaviour.skillOn = false;
            // Only the authority fires the beam; other copies just clear skillOn.
            if (base.isAuthority)
            {
                Fire();
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Pain;
        }

        private bool OnHit(BulletAttack bulletAttack, ref BulletAttack.BulletHit info)
        {
            // The default callback applies the normal hit first, and its result is returned on
            // every path, so the extra force below does not alter it.
            bool result = BulletAttack.defaultHitCallback(bulletAttack, ref info);
            // Knockback applies only to a living target with a body and a rigidbody; anything else
            // gets just the default hit.
            HealthComponent healthComponent = info.hitHurtBox ? info.hitHurtBox.healthComponent : null;
            if (healthComponent && healthComponent.alive && healthComponent.body)
            {
                if (healthComponent.body.rigidbody)
                {
                    // Lighter bodies get the base force; bodies of mass 199 or more get 15 times
                    // as much so the knockback still moves them. The force is along the beam.
                    if (healthComponent.body.rigidbody.mass < 199f)
                    {
                        // alwaysApply pushes the force through. With the 550 base, a light target
                        // is pushed by 550 along the beam and a heavy one by 8250.
                        healthComponent.TakeDamageForce(new DamageInfo
                        {
                            attacker = base.gameObject,
                            force = direction * bulletForce,
                            position = healthComponent.body.corePosition
                        }, alwaysApply: true, disableAirControlUntilCollision: false);
                        return result;
                    }
                    healthComponent.TakeDamageForce(new DamageInfo
                    {
                        attacker = base.gameObject,
                        force = direction * bulletForce * 15f,
                        position = healthComponent.body.corePosition
                    }, alwaysApply: true, disableAirControlUntilCollision: false);
                    return result;
                }
            }
            return result;
        }
        
    }

    internal class NewSpecialEnd : BaseSkillState
    {
        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // Recovery: 0.25 s after the beam fires, the authority returns to the main state.
            if (base.fixedAge >= 0.25f && base.isAuthority)
            {
                outer.SetNextStateToMain();
            }
        }
    }
}
