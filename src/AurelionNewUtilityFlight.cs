/*
 * Flight state: the rigidbody motor is turned off and the body is pushed each physics tick along
 * the aim direction captured on entry, for a time that grows with stars. The first 0.5 s
 * (stopTime) is a hold with no thrust; after it the flight trigger and sprinting are set and
 * velocity builds up. A timeout or jump/utility input goes to UtilityEnd. OnExit undoes the entry:
 * the server removes the flight buff, velocity is zeroed, the motor is re-enabled and the looping
 * sound is stopped.
 */
using EntityStates;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace Aurelion
{
    internal class AurelionNewUtilityFlight : NewSolBaseSkillState
    {
        private float duration;

        private HurtBoxGroup hurtboxGroup;

        private Vector3 blinkVector = Vector3.zero;

        private Vector3 direction;

        private float stopTime = 0.5f;

        private uint SoundID;

        public VectorPID forcePID;

        Animator animator;

        /// <summary>
        /// The thrust multiplier is 0 while behaviour.skillOn is set, 5 otherwise, and 0 with no
        /// behaviour, so flight stalls while another skill is active.
        /// </summary>
        private float speedCoefficient
        {
            get
            {
                if (behaviour)
                {
                    return behaviour.skillOn ? 0 : 5;
                }
                return 0f;
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();
            PlayAnimation("NewUtil", "NewUtil");
            StartAimMode(GetAimRay());
            AkSoundEngine.PostEvent(SFX.Aurelion_eCast, characterBody.gameObject);
            SoundID = AkSoundEngine.PostEvent(SFX.Aurelion_eMis, characterBody.gameObject);

            direction = GetAimRay().direction;

            // 200 stars give 2 + 1 = 3 s of flight, so with the hold the timeout exit comes at 3.5
            // s.
            duration = 2f + Mathf.Clamp(behaviour.starCount * 0.005f, 0f, float.MaxValue);
            rigidbodyMotor.enabled = false;
            rigidbody.velocity = Vector3.zero;
            if (inputBank && rigidbodyDirection)
            {
                // Without these components blinkVector stays zero, and only the player's move
                // input adds thrust.
                blinkVector = rigidbodyDirection.aimDirection;
            }
            if (NetworkServer.active)
            {
                characterBody.AddBuff(Prefabs.flight);
            }
            animator = GetModelAnimator();
        }

        public override void Update()
        {
            base.Update();
        }

        public override void FixedUpdate()
        {
            base.FixedUpdate();
            if (base.fixedAge < stopTime)
            {
                return;
            }
            animator.SetTrigger("flight");
            characterBody.isSprinting = true;
            if (rigidbody && rigidbodyDirection)
            {
                Vector3 velocity = transform.InverseTransformDirection(GetAimRay().direction);
                Vector3 angles = Util.QuaternionSafeLookRotation(velocity, blinkVector).eulerAngles;
                animator.SetFloat("yVector", angles.y);

                // Velocity is added to each tick, not set. A move speed of 7 (clamped into 1 to
                // 41.5), times 5 and a 0.02 s step, adds 0.7 along blinkVector per tick, plus the
                // raw move vector.
                Vector3 thrust = blinkVector * (Mathf.Clamp(moveSpeedStat, 1f, 41.5f) * speedCoefficient * Time.fixedDeltaTime);
                thrust += inputBank.moveVector;
                rigidbody.velocity += thrust;
            }

            if (base.fixedAge >= duration + stopTime && base.isAuthority)
            {
                outer.SetNextState(new UtilityEnd());
            }

            // Holding jump or utility ends flight early, but not before 0.8 s, which is 0.3 s
            // after thrust starts.
            if(inputBank && (inputBank.jump.down || inputBank.skill3.down) && base.fixedAge >= 0.8f)
            {
                outer.SetNextState(new UtilityEnd());
            }
        }

        public override void OnExit()
        {
            if (NetworkServer.active)
            {
                characterBody.RemoveBuff(Prefabs.flight);
            }
            rigidbody.velocity = Vector3.zero;
            rigidbodyMotor.enabled = true;
            AkSoundEngine.PostEvent(SFX.Aurelion_eDeactiv, characterBody.gameObject);
            AkSoundEngine.StopPlayingID(SoundID);
            base.OnExit();
        }

        public override InterruptPriority GetMinimumInterruptPriority()
        {
            return InterruptPriority.PrioritySkill;
        }
    }
}
