/*
 * Wind-up for the flight utility: it plays the cast animation and sound, holds aim mode, and after
 * 0.5 s the authority switches to AurelionNewUtilityFlight.
 */
using EntityStates;
using RoR2;
using RoR2.CharacterAI;
using UnityEngine;

namespace Aurelion
{
    internal class AurelionNewUtility : BaseSkillState
    {
        private float duration = 0.5f;

        public override void OnEnter()
        {
            base.OnEnter();
            PlayAnimation("NewUtil", "NewUtil");
            StartAimMode(GetAimRay());
            AkSoundEngine.PostEvent(SFX.Aurelion_eCast, characterBody.gameObject);
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            // The switch is gated on the authority, so copies without authority never create the
            // flight state here.
            if (base.fixedAge >= duration && base.isAuthority)
            {
                AurelionNewUtilityFlight nextState = new AurelionNewUtilityFlight();
                outer.SetNextState(nextState);
            }
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
