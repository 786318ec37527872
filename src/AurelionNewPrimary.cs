/*
 * A held fire-breath skill state. On entry it raises the rotation PID gain, attaches the breath
 * effect under the jaw muzzle, and starts cast and loop sounds. Each fixed tick it then turns the
 * character toward the aim and fires a hitscan every 0.125 s until the primary button is released.
 * OnExit reverses each of these: it sets the gain back to 1, clears the behaviour flag, destroys
 * the effect and stops the loop sound.
 */
using System;
using UnityEngine;
using RoR2;
using RoR2.Navigation;
using EntityStates;
using R2API;
using R2API.Utils;
using EntityStates.VagrantMonster;
using EntityStates.Mage.Weapon;

namespace Aurelion
{
	internal class AurelionNewPrimary : NewSolBaseSkillState
	{

		public override void OnEnter()
		{
			base.OnEnter();
			base.StartAimMode(2f, false);
			this.quat = base.GetComponent<QuaternionPID>();
			// The gain is raised to 3 while breathing so the body turns faster after the aim, and
			// OnExit drops it to 1.
			this.quat.gain = 3f;
			this.attackDelay = 0.125f;
			this.childLocator = base.GetModelChildLocator();
			this.muzzleTransform = this.childLocator.FindChild("jawMuzzle");
			this.fireInstance = UnityEngine.Object.Instantiate<GameObject>(Prefabs.aurelionFireBreathEffect, this.muzzleTransform);
			AkSoundEngine.PostEvent(SFX.Play_Aurelion_Q_Cast, base.gameObject);
			// The playing ID is kept so that OnExit stops this loop and no other sound.
			this.ID = AkSoundEngine.PostEvent(SFX.Play_Aurelion_Q_Loop, base.gameObject);
			this.aimRay = base.GetAimRay();
			this.PlayAnimation("Firebreath", "NewM1");
			this.behaviour.skillOn = true;
		}

		public override void Update()
		{
			base.Update();
			this.UpdateFlamethrowerEffect();
		}

		public override void FixedUpdate()
		{
			base.FixedUpdate();
			if (base.characterDirection)
			{
				Vector2 vector = Util.Vector3XZToVector2XY(base.GetAimRay().direction);
				if (vector != Vector2.zero)
				{
					vector.Normalize();
					Vector3 moveVector = new Vector3(vector.x, 0f, vector.y).normalized;
					base.characterDirection.moveVector = moveVector;
				}
			}
			// The stopwatch is set back to 0 rather than reduced by the delay, so leftover time is
			// dropped. With a 0.02 s step, shots land every 7 ticks (0.14 s).
			this.stopwatch += Time.fixedDeltaTime;
			if (this.stopwatch >= this.attackDelay)
			{
				this.stopwatch = 0f;
				this.Fire();
			}
			if (this.inputBank && this.inputBank.skill1.justReleased)
			{
				this.outer.SetNextStateToMain();
			}
			// The effect is aimed in both Update and FixedUpdate, so it follows the aim at render
			// and physics rates alike.
			this.UpdateFlamethrowerEffect();
		}

		private void UpdateFlamethrowerEffect()
		{
			if (this.fireInstance)
			{
				this.fireInstance.transform.forward = base.GetAimRay().direction;
			}
		}

		/// <summary>
		/// Only the authority fires. Attack speed scales damage per shot rather than the firing
		/// rate: damage 12 at attack speed 1.5 gives 12 × 0.2 × 1.5 = 3.6 per shot.
		/// </summary>
		private void Fire()
		{
			Ray aimRay = base.GetAimRay();
			if (base.isAuthority)
			{
				new BulletAttack
				{
					owner = base.gameObject,
					weapon = base.gameObject,
					origin = aimRay.origin,
					aimVector = aimRay.direction,
					minSpread = 0f,
					damage =  damageStat * (0.2f * attackSpeedStat),
					force = 80f,
					muzzleName = "jawMuzzle",
					hitEffectPrefab = Prefabs.aurelionFireBreathHitEffect,
					isCrit = base.RollCrit(),
					radius = Flamethrower.radius,
					falloffModel = BulletAttack.FalloffModel.None,
					stopperMask = LayerIndex.world.mask,
					procCoefficient = Flamethrower.procCoefficientPerTick,
					maxDistance = 40f,
					smartCollision = true,
					damageType = DamageType.BonusToLowHealth
				}.Fire();
			}
		}

		public override void OnExit()
		{
			base.OnExit();
			this.quat.gain = 1f;
			this.behaviour.skillOn = false;
			base.GetModelAnimator().SetTrigger("FlameBreath");
			if (this.fireInstance)
			{
				UnityEngine.Object.Destroy(this.fireInstance);
			}
			AkSoundEngine.StopPlayingID(this.ID);
		}

		public override InterruptPriority GetMinimumInterruptPriority()
		{
			return InterruptPriority.Skill;
		}

		private ChildLocator childLocator;

		private Transform muzzleTransform;

		private GameObject fireInstance;

		private float stopwatch;

		private float burstStopwatch;

		private float attackDelay;

		private uint ID;

		private Ray aimRay;

		private QuaternionPID quat;

		private int attackCount = 0;
	}
}
