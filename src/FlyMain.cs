/*
 * Main state for a flying body. On authority, PerformInputs maps move input onto the rigidbody
 * motor, faces the aim unless the flight buff is present, and executes each skill whose button is
 * held. FixedUpdate sets sprinting, drives the animator's moving and sprinting flags, and scales
 * the torque PID gain with move speed.
 */
using System;
using UnityEngine;
using RoR2;
using EntityStates;
using R2API;
using R2API.Utils;

namespace Aurelion
{
	internal class FlyMain : FlyState
	{

		public override void OnEnter()
		{
			base.OnEnter();
			// Finds the PID whose customName is "torquePID". If there is none, the result is null,
			// and FixedUpdate skips the gain.
			this.torque = Array.Find(base.gameObject.GetComponents<VectorPID>(), element => element.customName == "torquePID");
		}

		public override void PerformInputs()
		{
			if (base.isAuthority)
			{
				if (this.inputBank)
				{
					if (this.rigidbodyMotor)
					{
						this.rigidbodyMotor.moveVector = this.inputBank.moveVector * this.characterBody.moveSpeed;
						if (this.modelAnimator)
						{
							this.modelAnimator.SetFloat(FlyState.flyRate, Vector3.Magnitude(this.rigidbodyMotor.rigid.velocity));
						}
					}
					// While the flight buff is present, the aim direction is left to whatever else
					// sets it.
					if (this.rigidbodyDirection && !this.inFlight)
					{
						this.rigidbodyDirection.aimDirection = base.GetAimRay().direction;
					}
					this.skill1InputReceived = this.inputBank.skill1.down;
					this.skill2InputReceived = this.inputBank.skill2.down;
					this.skill3InputReceived = this.inputBank.skill3.down;
					this.skill4InputReceived = this.inputBank.skill4.down;
				}
				if (this.skillLocator)
				{
					if (this.skill1InputReceived && this.skillLocator.primary && base.CanExecuteSkill(this.skillLocator.primary))
					{
						this.skillLocator.primary.ExecuteIfReady();
					}
					if (this.skill2InputReceived && this.skillLocator.secondary && base.CanExecuteSkill(this.skillLocator.secondary))
					{
						this.skillLocator.secondary.ExecuteIfReady();
					}
					if (this.skill3InputReceived && this.skillLocator.utility && base.CanExecuteSkill(this.skillLocator.utility))
					{
						this.skillLocator.utility.ExecuteIfReady();
					}
					if (this.skill4InputReceived && this.skillLocator.special && base.CanExecuteSkill(this.skillLocator.special))
					{
						this.skillLocator.special.ExecuteIfReady();
					}
				}
			}
		}

		private bool isSprinting
		{
			get
			{
				return base.characterBody ? base.characterBody.isSprinting : false;
			}
		}

		private bool inFlight
		{
			get
			{
				return base.characterBody ? base.characterBody.HasBuff(Prefabs.flight) : false;
			}
		}

		public override void FixedUpdate()
		{
			base.FixedUpdate();
			if (base.isAuthority && this.rigidbodyMotor && this.inputBank)
			{
				// The |= latches sprint: once pressed, it stays requested for the rest of this
				// state.
				this.sprintInputReceived |= this.inputBank.sprint.down;
				bool sprinting = this.sprintInputReceived;
				// moveVector is input times moveSpeed, so at moveSpeed 7 any input under about
				// 0.07 counts as standing still. Sprinting is false for that tick, but the latch
				// stays.
				if (this.rigidbodyMotor.moveVector.magnitude <= 0.5f)
				{
					sprinting = false;
				}
				this.characterBody.isSprinting = sprinting;
			}
			if (this.modelAnimator)
			{
				Vector3 moveVector = this.inputBank ? this.inputBank.moveVector : Vector3.zero;
				bool isMoving = moveVector != Vector3.zero && this.characterBody.moveSpeed > Mathf.Epsilon;
				this.modelAnimator.SetBool("isMoving", isMoving);
				this.modelAnimator.SetBool("isSprinting", this.isSprinting);
			}
			if (this.torque)
			{
				// For example, moveSpeedStat 10 gives a gain of 3 + 0.5 = 3.5, so faster bodies
				// turn harder.
				this.torque.gain = 3f + moveSpeedStat * 0.05f;
			}
		}

		private VectorPID torque;

		private bool sprintInputReceived;
	}
}
