/*
 * Aiming phase of the special. For up to two seconds while the button is held, an area indicator
 * tracks where the aim meets world geometry. That point is written into an AurelionNewSpecialCast
 * built with this state, and that instance becomes the next state. The indicator exists only
 * between OnEnter and OnExit.
 */
using EntityStates;
using EntityStates.Huntress;
using RoR2;
using RoR2.Projectile;
using UnityEngine;

namespace Aurelion
{
    internal class AurelionNewSpecial : NewSolBaseSkillState
    {
        private float duration = 2f;

        private GameObject areaIndicator;

        private AurelionNewSpecialCast state = new AurelionNewSpecialCast();

        public override void OnEnter()
        {
            base.OnEnter();
            behaviour.skillOn = true;
            areaIndicator = Object.Instantiate(ArrowRain.areaIndicatorPrefab);
            // The base radius is AurelionPassiveBehaviour.minSpecialRadius, plus 0.05 per star, so
            // 200 stars add 10. The clamp turns a negative count into no bonus.
            areaIndicator.transform.localScale = Vector3.one * (AurelionPassiveBehaviour.minSpecialRadius + Mathf.Clamp(behaviour.starCount * 0.05f, 0f, float.MaxValue));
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
                if (Physics.Raycast(CameraRigController.ModifyAimRayIfApplicable(aimRay, base.gameObject, out distance), out hitInfo, maxDistance + distance, LayerIndex.world.mask))
                {
                    areaIndicator.transform.position = hitInfo.point;
                    areaIndicator.transform.up = hitInfo.normal;
                }
                else
                {
                    // With no world hit within 1000 units plus the camera offset, the indicator is
                    // placed 1000 units along the aim from the body.
                    areaIndicator.transform.position = base.transform.position + aimRay.direction * maxDistance;
                }

                if (state != null)
                {
                    state.firePosition = areaIndicator.transform.position;
                }
            }

            // A released button or the two-second timeout exits, only on the authority.
            if (base.isAuthority && (base.fixedAge >= duration || !base.inputBank.skill4.down))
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
}
