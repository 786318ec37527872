/*
 * Lives on the character and links it to its current secondary star. It finds the star's
 * AurelionSecondaryBehaviour and gives it a back reference. Parent, Unparent and UpdateSpeedMult
 * are passed on only while both the star and its behaviour exist. Detonate removes the Contextual
 * secondary override, scales the star's damage by its radius and explodes it.
 */
using UnityEngine;
using RoR2;
using RoR2.Projectile;
using RoR2.Skills;
using KinematicCharacterController;
using HG;
using EntityStates;
using EntityStates.VagrantMonster;
using UnityEngine.Networking;
using RoR2.Orbs;

namespace Aurelion
{
	class AurelionSecondaryController : NetworkBehaviour
	{
		public GameObject star;
		public AurelionSecondaryBehaviour behaviour;
		public bool utilityOn = false;

		void FixedUpdate()
		{
			// The lookup runs only while no behaviour is cached, so each new star is wired up
			// once.
			if (star && behaviour == null)
            {
				behaviour = star.GetComponent<AurelionSecondaryBehaviour>();
				if (behaviour)
                {
					behaviour.secondaryController = this;
                }
            }
		}

		public void Parent()
        {
			if (star && behaviour)
            {
				behaviour.Parent();
            }
        }

		public void Unparent()
        {
			if (star && behaviour)
            {
				behaviour.UnParent();
            }
        }

		public void UpdateSpeedMult(float speed)
        {
			if (star && behaviour)
            {
				behaviour.UpdateSpeedMult(speed);
            }
        }

		public void Detonate()
		{
			CharacterBody body = GetComponent<CharacterBody>();
			if (body)
			{
				if (body.skillLocator)
				{
					if (body.skillLocator.secondary)
					{
						// Removes the Contextual override that is held under this gameObject.
						body.skillLocator.secondary.UnsetSkillOverride(gameObject, AurelionSecondary.SkillDef, GenericSkill.SkillOverridePriority.Contextual);
					}
				}
			}
			if (star)
            {
				ProjectileExplosion star_explosion = star.GetComponent<ProjectileExplosion>();
				ProjectileDamage star_damage = star.GetComponent<ProjectileDamage>();
				if (star_explosion && star_damage)
				{
					// Radius 20 doubles the damage, and a radius below 10 reduces it.
					star_damage.damage *= star_explosion.blastRadius / 10f;
					AkSoundEngine.StopPlayingID(behaviour.SoundID);
					AkSoundEngine.PostEvent(SFX.Aurelion_qPop, base.gameObject);
					star_explosion.Detonate();
				}
			}
		}
	}
}
