/*
 * An expanding shockwave that damages enemies of its owner's team. It destroys itself at once if
 * no owner was assigned. Start sets a starting and a maximum radius from the star count and runs
 * one search on the server. Each physics step grows the radius, and every 0.2 s while it grows,
 * the server searches again. hitList lets each hurtbox take damage only once. When the radius
 * reaches maxRadius, the object is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RoR2;
using RoR2.Projectile;
using UnityEngine.Networking;
using MonoMod.Cil;
using UnityEngine.AddressableAssets;

namespace Aurelion
{
	class CometImpact : MonoBehaviour
	{
		public GameObject owner;
		private CharacterBody body;
		private AurelionPassiveBehaviour collector;
		public float maxRadius;
		/// <summary>
		/// Seconds taken to grow from zero to maxRadius, since the growth per second is maxRadius /
		/// speed.
		/// </summary>
		private float speed = 3f;
		private AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);
		private SphereSearch search = new SphereSearch();
		private List<HurtBox> hitList = new List<HurtBox>();
		private float stopwatch = 0f;
		void Start()
		{
			if (!owner)
            {
				Destroy(this.gameObject);
            }
            else
            {
				body = owner.GetComponent<CharacterBody>();
				collector = owner.GetComponent<AurelionPassiveBehaviour>();
				// For example, 100 stars give 2.5 × (12 + 6) = 45.
				this.maxRadius = 2.5f * (AurelionPassiveBehaviour.minSpecialRadius + collector.starCount * 0.06f);
				this.search.origin = this.transform.position;
				// The starting radius with 100 stars is 12 + 5 = 17.
				this.search.radius = AurelionPassiveBehaviour.minSpecialRadius + collector.starCount * 0.05f;
				this.search.mask = LayerIndex.entityPrecise.mask;
				if (NetworkServer.active)
				{
					this.Search();
				}
				base.transform.localScale = Vector3.one * this.search.radius;
			}
		}

		private void Search()
		{
			// Keeps only enemy hurtboxes, nearest first and one per entity.
			HurtBox[] hurtBoxes = this.search.RefreshCandidates().FilterCandidatesByHurtBoxTeam(TeamMask.GetEnemyTeams(this.body.teamComponent.teamIndex)).OrderCandidatesByDistance().FilterCandidatesByDistinctHurtBoxEntities().GetHurtBoxes();
			foreach (HurtBox hurtBox in hurtBoxes)
            {
				// hitList persists across searches, so a target still inside the growing sphere is
				// not hit again.
				if (!hitList.Contains(hurtBox) && hurtBox.healthComponent)
                {
					hitList.Add(hurtBox);
					EffectData effectData = new EffectData
					{
						origin = hurtBox.transform.position,
						scale = 1f
					};
					EffectManager.SpawnEffect(Prefabs.shockwaveHitEffect, effectData, true);
					DamageInfo damageInfo = new DamageInfo();
					// For example, 100 body damage and 100 stars give 1800 + 5 = 1805.
					damageInfo.damage = body.damage * 18f + collector.starCount * 0.05f;
					damageInfo.attacker = owner;
					damageInfo.inflictor = owner;
					// The negative factor turns the target-to-center direction around, pushing the
					// target away from the center.
					damageInfo.force = (base.transform.position - hurtBox.transform.position).normalized * -1200f;
					damageInfo.crit = body.RollCrit();
					damageInfo.procChainMask = default(ProcChainMask);
					damageInfo.procCoefficient = 0f;
					damageInfo.position = hurtBox.transform.position;
					damageInfo.damageColorIndex = DamageColorIndex.Default;
					damageInfo.damageType = DamageType.SlowOnHit;
					HealthComponent healthComponent = hurtBox.healthComponent;
					healthComponent.TakeDamage(damageInfo);
					GlobalEventManager.instance.OnHitEnemy(damageInfo, healthComponent.gameObject);
					GlobalEventManager.instance.OnHitAll(damageInfo, healthComponent.gameObject);
				}
            }
			
		}
		private void FixedUpdate()
		{
			this.stopwatch += Time.fixedDeltaTime;
			if (this.search.radius < this.maxRadius)
			{
				// For example, a maxRadius of 45 with speed 3 grows by 15 per second.
				this.search.radius += this.maxRadius / this.speed * Time.fixedDeltaTime;
				base.transform.localScale = Vector3.one * this.search.radius;
				if (this.stopwatch >= .2f)
                {
					if (NetworkServer.active)
					{
						// The stopwatch resets only on the server; on clients it keeps counting,
						// but Search never runs there.
						this.stopwatch = 0f;
						this.Search();
					}
				}
			}
			else
			{
				Destroy(this.gameObject);
			}
		}
	}
}
