/*
 * Runs a two-phase aimed cast. While the button is held, a ground indicator follows the aim and
 * its position is copied into a cast state built with the aiming state, and that cast state fires
 * a gravity-sphere projectile there on entry. The aiming state owns the indicator: it creates it
 * in OnEnter, moves it every frame and destroys it in OnExit, so the indicator lasts only as long
 * as the aiming. The hand-off works because the same cast instance that received each firePosition
 * is the one passed to SetNextState.
 */
using EntityStates;
using EntityStates.Huntress;
using RoR2;
using RoR2.Projectile;
using UnityEngine;

namespace Aurelion
{
    internal class AurelionNewSecondary : NewSolBaseSkillState
    {
        private float duration = 2f;

        private GameObject areaIndicator;

        private AurelionNewSecondaryCast state = new AurelionNewSecondaryCast();

        public override void OnEnter()
        {
            base.OnEnter();
            behaviour.skillOn = true;
            areaIndicator = Object.Instantiate(ArrowRain.areaIndicatorPrefab);
            // Scale grows with stars: 100 stars give 10 + 5 = 15, and the clamp keeps a negative
            // count from shrinking it below 10.
            areaIndicator.transform.localScale = Vector3.one * (10f + Mathf.Clamp(behaviour.starCount * 0.05f, 0f, float.MaxValue));
        }

        public override void Update()
        {
            base.Update();
            if (areaIndicator)
            {
                Ray aimRay = GetAimRay();
                float maxDistance = 1000f;
                float distance = 0f;
                RaycastHit hitInfo;
                // The camera rig may shift the ray and report the extra distance, so the range is
                // lengthened by it to still reach 1000 units. Only world geometry counts as a hit.
                if (Physics.Raycast(CameraRigController.ModifyAimRayIfApplicable(aimRay, base.gameObject, out distance), out hitInfo, maxDistance + distance, LayerIndex.world.mask))
                {
                    areaIndicator.transform.position = hitInfo.point;
                    areaIndicator.transform.up = hitInfo.normal;
                }
                else
                {
                    // With nothing hit in range, the indicator floats 1000 units along the aim
                    // from the body and keeps its last up direction.
                    areaIndicator.transform.position = base.transform.position + aimRay.direction * maxDistance;
                }

                if (state != null)
                {
                    state.firePosition = areaIndicator.transform.position;
                }
            }

            // Releasing the button or the two-second timeout switches state, only on the authority.
            if (base.isAuthority && (base.fixedAge >= duration || !base.inputBank.skill2.down))
            {
                outer.SetNextState(this.state);
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            if (areaIndicator)
            {
                Destroy(areaIndicator);
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
    internal class AurelionNewSecondaryCast : NewSolBaseSkillState
    {
        public Vector3 firePosition;
        
        public override void OnEnter()
        {
            base.OnEnter();
            AkSoundEngine.PostEvent(SFX.Play_Aurelion_E_Cast, base.gameObject);
            behaviour.skillOn = false;
            PlayAnimation("FullBody, Override", "NewM2");
            // A zero firePosition means none was written during aiming, so the body's core is used
            // instead.
            if(firePosition == Vector3.zero)
            {
                firePosition = base.characterBody.corePosition;
            }
            if (base.isAuthority)
            {
                // Only the authority spawns the projectile, at 0.2 times body damage with no
                // rotation, and then returns to main at once.
                FireProjectileInfo info = new FireProjectileInfo
                {
                    crit = RollCrit(),
                    damage = characterBody.damage * 0.2f,
                    damageColorIndex = DamageColorIndex.Default,
                    damageTypeOverride = DamageType.Generic,
                    force = 0f,
                    owner = base.gameObject,
                    position = firePosition,
                    procChainMask = default(ProcChainMask),
                    projectilePrefab = Prefabs.aurelionGravSphereProjectile,
                    rotation = Quaternion.identity,
                    useFuseOverride = false,
                    useSpeedOverride = false,
                    target = null
                };

                ProjectileManager.instance.FireProjectile(info);

                outer.SetNextStateToMain();
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
