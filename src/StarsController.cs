using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using RoR2;

namespace Aurelion
{
	// Token: 0x0200000E RID: 14
	internal class StarsController : MonoBehaviour
	{
		// Token: 0x1700001A RID: 26
		// (get) Token: 0x0600004E RID: 78 RVA: 0x00003888 File Offset: 0x00001A88
		private float resetInterval
		{
			get
			{
				// Attack speed shortens the window between hit resets. For example, 2.7 s at
				// attack speed 1.5 gives 1.8 s. Without a body the base value is used.
				return this.body ? (this.baseresetInterval / this.body.attackSpeed) : this.baseresetInterval;
			}
		}

		// Token: 0x1700001B RID: 27
		// (get) Token: 0x0600004F RID: 79 RVA: 0x000038B8 File Offset: 0x00001AB8
		private float damageCoefficient
		{
			get
			{
				// This is the damage each star deals per tick, and it replaces the value set in
				// NewOverlapAttack before every fire. It is five times body damage, or a flat 60
				// when there is no body.
				return this.body ? (this.body.damage * 5f) : 60f;
			}
		}

		// Token: 0x1700001C RID: 28
		// (get) Token: 0x06000050 RID: 80 RVA: 0x000038E0 File Offset: 0x00001AE0
		private float bodyAttackSpeed
		{
			get
			{
				return this.body ? this.body.attackSpeed : 1f;
			}
		}

		// Token: 0x06000055 RID: 85 RVA: 0x00003924 File Offset: 0x00001B24
		private void Awake()
		{
			childLocator = base.gameObject.GetComponent<ChildLocator>();
		}

		private void Start()
		{
			if (this.body)
			{
				StarsAttachment component = this.body.GetComponent<StarsAttachment>();
				// Registers this controller on the body's StarsAttachment unless it already points
				// here.
				if (component && (component.controller == null || component.controller != this))
				{
					component.controller = this;
				}
			}
		}

		// Token: 0x06000056 RID: 86 RVA: 0x00003970 File Offset: 0x00001B70
		public void Update()
		{
			if (this.body)
			{
				// Eases the ring toward the outer or inner scale. The blend rate grows with level
				// and attack speed. For example, at level 10 and attack speed 1 it is 0.01 × (1 +
				// 10 × 0.1) = 0.02 per frame.
				base.transform.localScale = Vector3.Lerp(base.transform.localScale, this.toggle ? this.outerRadiusValue : this.innerRadiusValue, 0.01f * (1 + body.level * (bodyAttackSpeed / 10)));
			}
		}

		// Token: 0x06000059 RID: 89 RVA: 0x00003B78 File Offset: 0x00001D78
		private OverlapAttack NewOverlapAttack(CharacterBody body, HitBoxGroup hitBox)
		{
			OverlapAttack overlapAttack = new OverlapAttack();
			overlapAttack.procChainMask = default(ProcChainMask);
			// Hits in the outer-ring mode carry a lower proc coefficient than the inner mode.
			overlapAttack.procCoefficient = this.toggle ? 0.5f : 0.8f;
			overlapAttack.attacker = body.gameObject;
			overlapAttack.inflictor = body.gameObject;
			overlapAttack.teamIndex = body.teamComponent.teamIndex;
			overlapAttack.damage = body.damage * 2.5f;
			overlapAttack.forceVector = new Vector3(40f, 40f, 40f) * body.attackSpeed;
			overlapAttack.hitEffectPrefab = Prefabs.aurelionStarsHitEffect;
			// Crit is rolled once per attack object, so a crit result lasts until the next reset
			// rebuilds the attacks.
			overlapAttack.isCrit = body.RollCrit();
			overlapAttack.damageColorIndex = DamageColorIndex.Default;
			overlapAttack.damageType = DamageType.Generic;
			overlapAttack.maximumOverlapTargets = 100;
			overlapAttack.hitBoxGroup = hitBox;
			return overlapAttack;
		}

		// Token: 0x0600005A RID: 90 RVA: 0x00003A4C File Offset: 0x00001C4C
		private void FixedUpdate()
		{
			if (this.body && this.childLocator)
			{
				// Only one sphere is looked up per physics step, so all three hitboxes exist only
				// from the third step on. No attack fires before then.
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
				// Spins at 135 degrees per second times attack speed. Time.deltaTime inside
				// FixedUpdate returns the fixed step.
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
					if (this.resetTimer <= 0f)
					{
						// New OverlapAttack objects forget which targets they already hit. This
						// lets the stars strike the same enemies again once per reset interval.
						this.resetTimer = this.resetInterval;
						attack1 = NewOverlapAttack(this.body, this.hitbox1);
						attack2 = NewOverlapAttack(this.body, this.hitbox2);
						attack3 = NewOverlapAttack(this.body, this.hitbox3);
						this.victimsStruck.Clear();
					}
					this.fireTimer -= Time.fixedDeltaTime;
					if (this.fireTimer <= 0f)
					{
						// With a frequency of 60, the timer asks for a fire every 1/60 s, so it
						// fires at most once per physics step.
						this.fireTimer = 1f / this.fireFrequency;
						this.attack1.damage = this.damageCoefficient;
						this.attack2.damage = this.damageCoefficient;
						this.attack3.damage = this.damageCoefficient;
						// Only the instance with authority fires, so hits are not applied once per
						// client.
						if (Util.HasEffectiveAuthority(this.body.networkIdentity))
						{
							// Each star that lands a hit keeps the body in combat.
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

		// Token: 0x0400004A RID: 74
		public CharacterBody body;

		// Token: 0x0400004B RID: 75
		private ChildLocator childLocator;

		// Token: 0x0400004D RID: 77
		private float fireFrequency = 60f;

		// Token: 0x0400004E RID: 78
		public float baseresetInterval = 2.7f;

		// Token: 0x0400004F RID: 79
		private Vector3 hitboxScale = new Vector3(0.85f, 2f, 0.85f);

		// Token: 0x04000050 RID: 80
		public Vector3 innerRadiusValue = Vector3.one * 0.75f;

		// Token: 0x04000051 RID: 81
		public Vector3 outerRadiusValue = Vector3.one * 1.65f;

		// Token: 0x04000052 RID: 82
		public bool toggle = true;

		// Token: 0x04000053 RID: 83
		public float baseRadius = 1.5f;

		// Token: 0x04000054 RID: 84
		public List<HurtBox> victimsStruck = new List<HurtBox>();

		// Token: 0x04000055 RID: 85
		private GameObject Sphere1;

		// Token: 0x04000056 RID: 86
		private GameObject Sphere2;

		// Token: 0x04000057 RID: 87
		private GameObject Sphere3;

		// Token: 0x04000058 RID: 88
		private HitBoxGroup hitbox1;

		// Token: 0x04000059 RID: 89
		private HitBoxGroup hitbox2;

		// Token: 0x0400005A RID: 90
		private HitBoxGroup hitbox3;

		// Token: 0x0400005B RID: 91
		private OverlapAttack attack1;

		// Token: 0x0400005C RID: 92
		private OverlapAttack attack2;

		// Token: 0x0400005D RID: 93
		private OverlapAttack attack3;

		// Token: 0x0400005E RID: 94
		private float resetTimer;

		// Token: 0x0400005F RID: 95
		private float fireTimer;
	}
}
