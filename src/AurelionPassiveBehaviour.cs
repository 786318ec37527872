/*
 * Tracks the owner's star item count and which passive variant was picked, and exposes these to
 * the star, comet and sphere components that scale from them. Start finds the chosen variant's
 * position in the skill family. In the stardust variant (position 1), each physics step has the
 * server keep the stardust buff stack equal to the star count. Once the star count reaches
 * minOverrideCount while the special is "AURELION_SPECNEW", the special is replaced by
 * specialOverride, and the sound plays only for the object with authority.
 */
using System;
using UnityEngine;
using RoR2;
using RoR2.Skills;
using UnityEngine.Networking;

namespace Aurelion
{
	class AurelionPassiveBehaviour : NetworkBehaviour
	{
		public CharacterBody body;
		public Inventory inventory;
		public SkillLocator skillLocator;
		public static SkillDef specialOverride;
		private int passiveIndex = 0;
		public bool skillOn = false;
		/// <summary>
		/// Star threshold for the special override, which CometEnlarge also checks before spawning
		/// the empowered shockwave.
		/// </summary>
		public static float minOverrideCount = 900f;
		public static float minSpecialRadius = 12f;
		public bool hasStardust
		{
			get
			{
				return passiveIndex == 1;
			}
		}

		public int starCount
		{
			get
			{
				return inventory ? inventory.GetItemCount(Prefabs.star) : 0;
			}
		}

		public int starBuffCount
        {
			get
            {
				return body ? body.GetBuffCount(Prefabs.stardust) : 0;
            }
        }

		void Awake()
		{
			body = GetComponent<CharacterBody>();
		}

		void Start()
		{
			if (body && body.inventory && body.skillLocator)
			{
				inventory = body.inventory;
				skillLocator = body.skillLocator;
			}
			GenericSkill skill = GetComponent<GenericSkill>();
			// The variant whose skillDef matches this GenericSkill's current skill decides
			// hasStardust.
			passiveIndex = Array.IndexOf(skill.skillFamily.variants, Array.Find(skill.skillFamily.variants, (element) =>
			{
				return element.skillDef == skill.skillDef;
			}));
		}

		protected virtual void FixedUpdate()
		{
			if (hasStardust)
			{
				// Only the server writes the buff, and only when the stack and item count differ.
				if (body && starBuffCount != starCount && NetworkServer.active)
                {
					body.SetBuffCount(Prefabs.stardust.buffIndex, starCount);
                }
			}

			// Checking for an existing Replacement override keeps the override and its sound from
			// firing again on every step once installed.
			if (starCount >= minOverrideCount && skillLocator.special && skillLocator.special.skillNameToken == "AURELION_SPECNEW" && !skillLocator.special.HasSkillOverrideOfPriority(GenericSkill.SkillOverridePriority.Replacement))
			{
                if (Util.HasEffectiveAuthority(body.gameObject))
                {
					AkSoundEngine.PostEvent(SFX.Play_Aurelion_R_Override, gameObject);
				}
				skillLocator.special.SetSkillOverride(this, specialOverride, GenericSkill.SkillOverridePriority.Replacement);
			}
		}
	}
}
