/*
 * Runs a timed flight skill. AurelionUtility fixes a direction on entry, turns off the rigidbody
 * motor and pushes the rigidbody along that direction on every physics tick. It then hands off to
 * UtilityEnd, which waits briefly before returning to the main state. Both states share
 * AurelionSecondaryController through its utilityOn flag and Unparent call. NewSolBaseSkillState
 * supplies the AurelionPassiveBehaviour lookup that sets how long the flight lasts.
 */
using BepInEx;
using EntityStates;
using KinematicCharacterController;
using On;
using R2API;
using RoR2;
using RoR2.CharacterAI;
using UnityEngine;
using UnityEngine.Networking;

namespace Aurelion
{
    class AurelionUtility : NewSolBaseSkillState
    {

        /// <summary>
        /// Flight direction, sampled once in OnEnter and written back to the aim direction each
        /// tick, so the path stays straight when the camera turns.
        /// </summary>
        Vector3 blinkVector = Vector3.zero;

        private Transform modelTransform;
        public float speedCoefficient = 5f;
        private float stopwatch;
        private float duration;
        private CharacterModel characterModel;
        private HurtBoxGroup hurtboxGroup;
        private AurelionSecondaryController controller;
        private Vector3 direction;
        /// <summary>
        /// Playing ID of the looping flight sound, kept so OnExit can stop exactly that instance.
        /// </summary>
        private uint SoundID;

        public VectorPID forcePID;

        public override void OnEnter()
        {
            base.OnEnter();
            base.StartAimMode(base.GetAimRay(), 3f, false);
            AkSoundEngine.PostEvent(SFX.Aurelion_eCast, base.characterBody.gameObject);
            SoundID = AkSoundEngine.PostEvent(SFX.Aurelion_eMis, base.characterBody.gameObject);

            controller = base.GetComponent<AurelionSecondaryController>();
            controller.utilityOn = true;


            direction = base.GetAimRay().direction;


            // Flight lasts two seconds plus 0.005 s per star, so 100 stars give 2.5 s. The clamp
            // keeps a negative count from cutting it below two seconds, and both overlays below
            // fade over this same span.
            this.duration = 2f + Mathf.Clamp(behaviour.starCount * 0.005f, 0, float.MaxValue);
            this.modelTransform = base.GetModelTransform();
            if (this.modelTransform)
            {
                this.characterModel = this.modelTransform.GetComponent<CharacterModel>();
                this.hurtboxGroup = modelTransform.GetComponent<HurtBoxGroup>();
                modelTransform = GetModelTransform();
                // Two flash overlays are stacked on the model. Both ease alpha down to 0.1 over
                // the flight, one starting at 0.35 and a brighter one at 0.65, and each removes
                // itself when its duration ends.
                var overlay = modelTransform.gameObject.AddComponent<TemporaryOverlay>();
                overlay.duration = duration;
                overlay.animateShaderAlpha = true;
                overlay.alphaCurve = AnimationCurve.EaseInOut(0, 0.35f, 1, 0.1f);
                overlay.destroyComponentOnEnd = true;
                overlay.originalMaterial = LegacyResourcesAPI.Load<Material>("Materials/matHuntressFlashBright");
                overlay.AddToCharacerModel(modelTransform.GetComponent<CharacterModel>());
                var overlay2 = modelTransform.gameObject.AddComponent<TemporaryOverlay>();
                overlay2.duration = duration;
                overlay2.animateShaderAlpha = true;
                overlay2.alphaCurve = AnimationCurve.EaseInOut(0, 0.65f, 1, 0.1f);
                overlay2.destroyComponentOnEnd = true;
                overlay2.originalMaterial = LegacyResourcesAPI.Load<Material>("Materials/matHuntressFlashExpanded");
                overlay2.AddToCharacerModel(modelTransform.GetComponent<CharacterModel>());
            }

            this.blinkVector = this.GetBlinkVector();
            base.PlayAnimation("FullBody, Override", "Skill3");
            // With the motor off and velocity zeroed, only FixedUpdate moves the body, starting
            // from rest; OnExit undoes both.
            rigidbodyMotor.enabled = false;
            rigidbody.velocity = Vector3.zero;
        }

        virtual protected Vector3 GetBlinkVector()
        {

            // Uses the rigidbody direction component's aim when the body has one, and otherwise
            // falls back to the aim ray.
            return rigidbodyDirection ? rigidbodyDirection.aimDirection : GetAimRay().direction;
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            if (controller && controller.star)
            {
                controller.UpdateSpeedMult(moveSpeedStat);
            }

            base.characterBody.isSprinting = true;
            this.stopwatch += Time.fixedDeltaTime;
            var aimray = GetAimRay();


            if (base.rigidbody && base.rigidbodyDirection)
            {
                base.rigidbodyDirection.aimDirection = this.blinkVector;
                // Velocity is added to rather than set, so speed builds every tick. With move
                // speed 7 and a 0.02 s step, 7 × 5 × 0.02 = 0.7 units/s is added per tick. Move
                // speed is clamped to 1 through 41.5 first.
                base.rigidbody.velocity += this.blinkVector * (Mathf.Clamp(this.moveSpeedStat, 1, 41.5f) * this.speedCoefficient * Time.fixedDeltaTime);
            }

            // Only the authoritative instance ends the flight when the timer runs out.
            if (this.stopwatch >= this.duration && base.isAuthority)
            {
                this.outer.SetNextState(new UtilityEnd());
            }

            if (this.inputBank)
            {
                var cancelPressed = this.inputBank.jump.down || this.inputBank.skill3.down;

                // Holding jump or the utility key ends the flight early, but only after 0.8 s have
                // passed.
                if (stopwatch >= 0.8f & cancelPressed)
                {
                    this.outer.SetNextState(new UtilityEnd());
                }
            }
        }

        public override void OnExit()
        {
            // Restores the velocity and motor that OnEnter changed, and stops the looped sound by
            // its stored ID. Unparent is called only while the controller has a star.
            this.rigidbody.velocity = Vector3.zero;
            this.rigidbodyMotor.enabled = true;
            AkSoundEngine.PostEvent(SFX.Aurelion_eDeactiv, base.characterBody.gameObject);
            AkSoundEngine.StopPlayingID(SoundID);
            if (controller)
            {
                if (controller.star)
                {
                    controller.Unparent();
                }
            }

            base.OnExit();
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }

    class UtilityEnd : BaseSkillState
    {
        private float duration = 0.2f;

        public override void OnEnter()
        {
            base.OnEnter();
            GetModelAnimator().SetTrigger("flightOver");
            var controller = GetComponent<AurelionSecondaryController>();
            controller.utilityOn = false;
            controller.Unparent();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();

            // A 0.2 s window after the flight, after which the authority returns the machine to
            // its main state.
            if (base.fixedAge >= duration && base.isAuthority)
                outer.SetNextStateToMain();
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.Skill;
        }
    }

    class NewSolBaseSkillState : BaseSkillState
    {
        public AurelionPassiveBehaviour behaviour;
        public int starCount => behaviour ? behaviour.starBuffCount : 0;

        public override void OnEnter()
        {
            base.OnEnter();

            // Looked up after base.OnEnter, so subclasses must call base.OnEnter before reading
            // behaviour. starCount reads 0 when the component is absent.
            behaviour = GetComponent<AurelionPassiveBehaviour>();
        }
    }
}
