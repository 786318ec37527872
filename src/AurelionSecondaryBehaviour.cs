/*
 * A secondary star projectile whose blast radius grows every physics step at speedMultiplier units
 * per second. An indicator attached to the projectile ghost is scaled to the current blast
 * diameter. Parent stops the star and makes it kinematic under its owner, UnParent releases it at
 * a speed equal to its radius, and UpdateSpeedMult changes the growth rate, attaching the star
 * first. AurelionSecondaryController calls these three methods. Once the star is more than 13
 * units from its owner, it scales its damage by radius and star count, stops its flight sound and
 * has the controller detonate it and clear the links.
 */
using UnityEngine;
using UnityEngine.Networking;
using RoR2;
using RoR2.Projectile;
using RoR2.Skills;
using KinematicCharacterController;
using HG;
using EntityStates;
using EntityStates.VagrantMonster;
using RoR2.Orbs;

namespace Aurelion
{
	class AurelionSecondaryBehaviour : NetworkBehaviour
	{
		private ProjectileExplosion impactExplosion;
		private ProjectileController controller;
		private ProjectileSimple simple;
		private ProjectileDamage damage;
		private Rigidbody rigidBody;
		public GameObject indicator;
		public float starSpeedMult;
		public uint SoundID;
		private float radius = 1f;
		private Vector3 indicatorScale;
		/// <summary>
		/// Blast radius growth per second; stays 2.5 until UpdateSpeedMult replaces it.
		/// </summary>
		private float speedMultiplier = 2.5f;
		public AurelionSecondaryController secondaryController;
		public AurelionPassiveBehaviour behaviour;
		void Start()
		{
			impactExplosion = gameObject.GetComponent<ProjectileExplosion>();
			controller = gameObject.GetComponent<ProjectileController>();
			simple = gameObject.GetComponent<ProjectileSimple>();
			damage = gameObject.GetComponent<ProjectileDamage>();
			rigidBody = gameObject.GetComponent<Rigidbody>();
			if (controller)
            {
				if (controller.ghost)
                {
					SoundID = AkSoundEngine.PostEvent(SFX.Aurelion_qMis, controller.ghost.gameObject);
                }
            }
        }

		public void Parent()
		{
			if (simple)
			{
				simple.desiredForwardSpeed = 0f;
			}
			if (rigidBody)
			{
				rigidBody.velocity = Vector3.zero;
				rigidBody.isKinematic = true;
			}
			if (controller && controller.owner)
			{
				// Attaching only while unparented keeps the first attachment and makes repeated
				// calls do nothing.
				if (gameObject.transform.parent == null)
				{
					gameObject.transform.SetParent(controller.owner.transform);
					// The ghost is a separate object, so it is moved under the owner too, so that
					// it follows the star.
					if (controller.ghost) controller.ghost.transform.SetParent(controller.owner.transform);
				}
			}
		}

		private void UpdateDamage()
		{
			
		}

		public void UpdateSpeedMult(float speed)
		{
			// Changing the speed also attaches the star to its owner.
			Parent();
			starSpeedMult = speed;
			speedMultiplier = starSpeedMult;
		}

		public void UnParent()
		{
			if (simple && impactExplosion && rigidBody)
			{
				rigidBody.isKinematic = false;
				gameObject.transform.SetParent(null);
				if (controller.ghost) controller.ghost.transform.SetParent(null);
				// Launch speed equals the current radius, so a radius of 6 flies at 6 and a star
				// held longer leaves faster.
				simple.desiredForwardSpeed = impactExplosion.blastRadius;
			}
		}
		void FixedUpdate()
		{
			if (impactExplosion)
			{
				radius += Time.fixedDeltaTime * speedMultiplier;
				// At the default 2.5, one second of growth adds 2.5 to the blast radius.
				impactExplosion.blastRadius += Time.fixedDeltaTime * speedMultiplier;
			}
			if (controller && impactExplosion)
            {
				// The indicator is created on the first step that a ghost exists, and it is only
				// rescaled on later steps.
				if (!indicator && controller.ghost)
                {
					indicator = Instantiate(Prefabs.aurelionSecondaryProjectileIndicator, controller.ghost.gameObject.transform);
					indicator.transform.localPosition = Vector3.zero;

				}
				else if (indicator)
                {
					// Twice the radius gives the diameter, so a radius of 4 gives scale 8.
					indicatorScale = Vector3.one * impactExplosion.blastRadius * 2f;
					indicator.transform.localScale = indicatorScale;
				}
				if (controller.owner)
                {
					if (!behaviour)
                    {
						behaviour = controller.owner.GetComponent<AurelionPassiveBehaviour>();
                    }
					if (Vector3.Distance(this.transform.position, controller.owner.transform.position) > 13f)
                    {
						if (damage)
                        {
							// For example, radius 15 with 200 stars gives (15 + 1) / 10 = 1.6
							// times the damage.
							damage.damage *= (impactExplosion.blastRadius + Mathf.Clamp(behaviour ? behaviour.starCount * .005f : 0f, 0f, float.MaxValue)) / 10f;
						}
						AkSoundEngine.StopPlayingID(SoundID);
						AkSoundEngine.PostEvent(SFX.Aurelion_qPop, gameObject);
						if (secondaryController)
                        {
							secondaryController.Detonate();
							// Clearing both links detaches the controller from this star.
							secondaryController.star = null;
							secondaryController.behaviour = null;
						}
					}
				}
            }
		}

		void OnDisable()
		{
		}
	}
}
