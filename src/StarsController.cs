/*
 * Drives three orbiting stars around a body. Update eases the ring's scale toward the outer or
 * inner radius according to toggle. FixedUpdate finds Sphere1 to Sphere3, spins the ring with
 * attack speed, and fires one overlap attack per sphere at fireFrequency on the body's authority.
 * The attacks are rebuilt each reset interval, which lets targets be hit again. Nothing runs until
 * body is assigned, and Start registers this controller on the body's StarsAttachment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using RoR2;

namespace Aurelion
{
	internal class StarsController : MonoBehaviour
	{
		/// <summary>
		/// For example, 2.7 / 1.5 attack speed = 1.8 s between rebuilds.
		/// </summary>
		private float resetInterval
		{
			get
			{
				return this.body ? (this.baseResetInterval / this.body.attackSpeed) : this.baseResetInterval;
			}
		}

		/// <summary>
		/// Overrides the 2.5× damage set when an attack is built, on every firing.
		/// </summary>
		private float damageCoefficient
		{
			get
			{
				return this.body ? (this.body.damage * 5f) : 60f;
			}
		}

		private float bodyAttackSpeed
		{
			get
			{
				return this.body ? this.body.attackSpeed : 1f;
			}
		}

		private void Awake()
		{
			childLocator = base.gameObject.GetComponent<ChildLocator>();
		}

		private void Start()
		{
			if (this.body)
			{
				StarsAttachment attachment = this.body.GetComponent<StarsAttachment>();
				if (attachment && (attachment.controller == null || attachment.controller != this))
				{
					attachment.controller = this;
				}
			}
		}

		public void Update()
		{
			if (this.body)
			{
				// The lerp step grows with level and attack speed: level 10 at attack speed 1
				// gives 0.01 × 2 = 0.02 of the gap per frame.
				base.transform.localScale = Vector3.Lerp(base.transform.localScale, this.toggle ? this.outerRadiusValue : this.innerRadiusValue, 0.01f * (1 + body.level * (bodyAttackSpeed / 10)));
			}
		}

		private OverlapAttack NewOverlapAttack(CharacterBody body, HitBoxGroup hitBox)
		{
			OverlapAttack overlapAttack = new OverlapAttack();
			overlapAttack.procChainMask = default(ProcChainMask);
			// Outer radius uses 0.5 and inner uses 0.8. This value is fixed when the attack is
			// built, so a toggle change takes effect at the next reset.
			overlapAttack.procCoefficient = this.toggle ? 0.5f : 0.8f;
			overlapAttack.attacker = body.gameObject;
			overlapAttack.inflictor = body.gameObject;
			overlapAttack.teamIndex = body.teamComponent.teamIndex;
			overlapAttack.damage = body.damage * 2.5f;
			overlapAttack.forceVector = new Vector3(40f, 40f, 40f) * body.attackSpeed;
			overlapAttack.hitEffectPrefab = Prefabs.aurelionStarsHitEffect;
			overlapAttack.isCrit = body.RollCrit();
			overlapAttack.damageColorIndex = DamageColorIndex.Default;
			overlapAttack.damageType = DamageType.Generic;
			overlapAttack.maximumOverlapTargets = 100;
			overlapAttack.hitBoxGroup = hitBox;
			return overlapAttack;
		}

		private void FixedUpdate()
		{
			if (this.body && this.childLocator)
			{
				// One sphere is looked up per tick, so all three hitboxes are ready on the third
				// tick.
				if (!this.Sphere1)
				{
					this.Sphere1 = childLocator.FindChild("Sphere1").gameObject;
					if (this.Sphere1)
					{
						this.hitbox1 = this.Sphere1.GetComponent<HitBoxGroup>();
					}
				}
				else if (!this.Sphere2)
				{
					this.Sphere2 = childLocator.FindChild("Sphere2").gameObject;
					if (this.Sphere2)
					{
						this.hitbox2 = this.Sphere2.GetComponent<HitBoxGroup>();
					}
				}
				else if (!this.Sphere3)
				{
					this.Sphere3 = childLocator.FindChild("Sphere3").gameObject;
					if (this.Sphere3)
					{
						this.hitbox3 = this.Sphere3.GetComponent<HitBoxGroup>();
					}
				}
				// Inside FixedUpdate, Unity's deltaTime is the fixed step, so the ring turns 135
				// degrees per second times attack speed.
				base.transform.Rotate(new Vector3(0f, -135.0f * body.attackSpeed, 0f) * Time.deltaTime);
				if (this.hitbox1 && this.hitbox2 && this.hitbox3)
				{
					if (this.attack1 == null)
					{
						this.attack1 = this.NewOverlapAttack(this.body, this.hitbox1);
					}
					if (this.attack2 == null)
					{
						this.attack2 = this.NewOverlapAttack(this.body, this.hitbox2);
					}
					if (this.attack3 == null)
					{
						this.attack3 = this.NewOverlapAttack(this.body, this.hitbox3);
					}
					this.resetTimer -= Time.fixedDeltaTime;
					// A fresh OverlapAttack has hit no one yet, so rebuilding lets earlier targets
					// be struck again. It also rerolls crit and picks up the current proc
					// coefficient and force.
					if (this.resetTimer <= 0f)
					{
						this.resetTimer = this.resetInterval;
						attack1 = NewOverlapAttack(this.body, this.hitbox1);
						attack2 = NewOverlapAttack(this.body, this.hitbox2);
						attack3 = NewOverlapAttack(this.body, this.hitbox3);
						this.victimsStruck.Clear();
					}
					this.fireTimer -= Time.fixedDeltaTime;
					if (this.fireTimer <= 0f)
					{
						// At 60 per second the timer is about 0.017 s. Any fixed step at least
						// that long fires every tick.
						this.fireTimer = 1f / this.fireFrequency;
						this.attack1.damage = this.damageCoefficient;
						this.attack2.damage = this.damageCoefficient;
						this.attack3.damage = this.damageCoefficient;
						if (Util.HasEffectiveAuthority(this.body.networkIdentity))
						{
							// Any hit resets outOfCombatStopwatch, which keeps the body in combat.
							if (this.attack1.Fire(this.victimsStruck))
							{
								this.body.outOfCombatStopwatch = 0f;
							}
							if (this.attack2.Fire(this.victimsStruck))
							{
								this.body.outOfCombatStopwatch = 0f;
							}
							if (this.attack3.Fire(this.victimsStruck))
							{
								this.body.outOfCombatStopwatch = 0f;
							}
						}
					}
				}
			}
		}

		public CharacterBody body;

		private ChildLocator childLocator;

		private float fireFrequency = 60f;

		public float baseResetInterval = 2.7f;

		private Vector3 hitboxScale = new Vector3(0.85f, 2f, 0.85f);

		public Vector3 innerRadiusValue = Vector3.one * 0.75f;

		public Vector3 outerRadiusValue = Vector3.one * 1.65f;

		public bool toggle = true;

		public float baseRadius = 1.5f;

		public List<HurtBox> victimsStruck = new List<HurtBox>();

		private GameObject Sphere1;

		private GameObject Sphere2;

		private GameObject Sphere3;

		private HitBoxGroup hitbox1;

		private HitBoxGroup hitbox2;

		private HitBoxGroup hitbox3;

		private OverlapAttack attack1;

		private OverlapAttack attack2;

		private OverlapAttack attack3;

		private float resetTimer;

		private float fireTimer;
	}
}
