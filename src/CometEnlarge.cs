/*
 * Sizes a comet projectile's impact radius from the owner's star count and keeps its scale equal
 * to that radius every physics step. On disable, an owner at or above minOverrideCount gets an
 * empowered hit sound and a CometImpact shockwave that carries the same owner. Any other owner
 * gets the plain hit sound.
 */
using UnityEngine;
using RoR2;
using RoR2.Projectile;
using UnityEngine.Networking;
using MonoMod.Cil;
using UnityEngine.AddressableAssets;


namespace Aurelion
{
	class CometEnlarge : MonoBehaviour
	{
		private ProjectileController projectile;
		private ProjectileDamage damage;
		private ProjectileImpactExplosion impact;
		private AurelionPassiveBehaviour collector;
		private GameObject owner;

		void Start()
		{
			damage = GetComponent<ProjectileDamage>();
			projectile = GetComponent<ProjectileController>();
			if (projectile && projectile.owner)
			{
				owner = projectile.owner;
				collector = projectile.owner.GetComponent<AurelionPassiveBehaviour>();
			}
			impact = GetComponent<ProjectileImpactExplosion>();
			// For example, 100 stars give 12 + 5 = 17, and with no collector the radius stays at
			// 12.
			impact.blastRadius = AurelionPassiveBehaviour.minSpecialRadius + Mathf.Clamp(collector ? collector.starCount * .05f : 0f, 0f, float.MaxValue);
			transform.localScale = Vector3.one * impact.blastRadius;
		}

		void FixedUpdate()
		{
			// Re-syncs the scale if the radius changes after Start.
			if (transform.localScale != (Vector3.one * impact.blastRadius))
			{
				transform.localScale = Vector3.one * impact.blastRadius;
			}
		}

		void OnDisable()
		{
			if (collector && collector.starCount >= AurelionPassiveBehaviour.minOverrideCount)
            {
				AkSoundEngine.PostEvent(SFX.Play_Aurelion_R_Emp_Hit, gameObject);
				Instantiate(Prefabs.shockwaveProjectile, transform.position, Quaternion.identity).GetComponent<CometImpact>().owner = owner;
			}
            else
            {
				AkSoundEngine.PostEvent(SFX.Play_Aurelion_R_Hit, gameObject);
			}
		}
	}
}
