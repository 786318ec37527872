using System;
using UnityEngine;
using Object = UnityEngine.Object;
using RoR2;
using RoR2.Audio;
using RoR2.CharacterAI;
using BepInEx;
using BepInEx.Configuration;
using UnityEngine.Networking;
using RoR2.Skills;
using R2API;
using R2API.Utils;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using RoR2.Networking;
using RoR2.Projectile;
using RoR2.UI;
using RoR2.Orbs;
using RoR2.CharacterSpeech;
using R2API.Networking;
using R2API.Networking.Interfaces;
using On.RoR2.Projectile;
using ProcChainMask = RoR2.ProcChainMask;
using RoR2.Achievements;

namespace Aurelion
{
	internal class Prefabs
	{
		internal static GameObject aurelionStars { get; set; }

		internal static GameObject aurelionOrbitalProjectileImpact { get; set; }

		internal static GameObject aurelionStarsGhost;

		internal static GameObject aurelionStarsHitEffect;

		internal static GameObject aurelionPrimaryProjectile;

		internal static GameObject aurelionPrimaryProjectileHitEffect;

		internal static GameObject aurelionPrimaryProjectileGhost;

		internal static GameObject aurelionFirebreathEffect;

		internal static GameObject aurelionFirebreathHitEffect;

		internal static GameObject aurelionBeamEffect;

		internal static GameObject aurelionSecondaryProjectile;

		internal static GameObject aurelionSecondaryProjectileGhost;

		internal static GameObject aurelionSecondaryProjectileIndicator;

		internal static GameObject aurelionSpecialPull;

		internal static GameObject aurelionInteractable;

		internal static Material aurelionIndicator;

		internal static DamageAPI.ModdedDamageType starburst;

		internal static ItemDef star;

		internal static BuffDef flight;

		internal static BuffDef stardust;

		internal static BuffDef grav;

		internal static BuffDef breath;

		internal static GameObject aurelionFireBreathEffect;

		internal static GameObject aurelionFireBreathHitEffect;

		internal static GameObject aurelionFireBreathHitEffectLarge;

		internal static GameObject aurelionGravSphereProjectile;

		internal static GameObject aurelionOrbitalProjectile;

		internal static GameObject aurelionNukeProjectile;

		internal static GameObject shockwaveProjectile;

		internal static GameObject shockwaveHitEffect;

		/// <summary>
		/// Makes the stardust item, the buffs, the starburst damage type and every prefab above from
		/// the blank bundle assets, and registers them. The clones are prefabs, so the components
		/// added here stay dormant until the game instantiates them.
		/// </summary>
		internal static void CreatePrefabs()
		{
			GameObject Clone(string name, bool network) => PrefabAPI.InstantiateClone(Assets.MainAssetBundle.LoadAsset<GameObject>(name), name, network);
			GameObject Effect(string name)
			{
				GameObject effect = Clone(name, false);
				ContentAddition.AddEffect(effect);
				return effect;
			}
			GameObject Ghost(string name)
			{
				GameObject ghost = Clone(name, false);
				ghost.AddComponent<ProjectileGhostController>();
				return ghost;
			}
			// Every projectile has a controller showing its ghost and the damage that
			// FireProjectile fills in.
			GameObject Projectile(string name, GameObject ghost)
			{
				GameObject projectile = Clone(name, true);
				projectile.AddComponent<RoR2.Projectile.ProjectileController>().ghostPrefab = ghost;
				projectile.AddComponent<ProjectileDamage>();
				ContentAddition.AddProjectile(projectile);
				return projectile;
			}
			// The comets land when their lifetime ends, not on contact. CometEnlarge sizes the
			// blast from the star count.
			GameObject Comet(string name, float lifetime)
			{
				GameObject comet = Projectile(name, null);
				ProjectileImpactExplosion impact = comet.AddComponent<ProjectileImpactExplosion>();
				impact.lifetime = lifetime;
				impact.explosionEffect = aurelionOrbitalProjectileImpact;
				comet.AddComponent<CometEnlarge>();
				return comet;
			}
			BuffDef Buff(string name, bool canStack, bool isDebuff)
			{
				BuffDef buff = ScriptableObject.CreateInstance<BuffDef>();
				buff.name = name;
				buff.canStack = canStack;
				buff.isDebuff = isDebuff;
				ContentAddition.AddBuffDef(buff);
				return buff;
			}

			// Stardust is counted as a hidden item that no tier drops. The stacked stardust buff
			// mirrors the count.
			star = ScriptableObject.CreateInstance<ItemDef>();
			star.name = "AurelionStardust";
			star.hidden = true;
			star.tier = ItemTier.NoTier;
			ContentAddition.AddItemDef(star);
			stardust = Buff("AurelionStardust", true, false);
			grav = Buff("AurelionGrav", false, true);
			breath = Buff("AurelionBreath", true, true);
			flight = Buff("AurelionFlight", false, false);
			starburst = DamageAPI.ReserveDamageType();
			aurelionIndicator = Assets.MainAssetBundle.LoadAsset<Material>("aurelionIndicator");

			aurelionStarsGhost = Clone("aurelionStarsGhost", false);
			aurelionStarsHitEffect = Effect("aurelionStarsHitEffect");
			aurelionPrimaryProjectileHitEffect = Effect("aurelionPrimaryProjectileHitEffect");
			aurelionFirebreathEffect = Effect("aurelionFirebreathEffect");
			aurelionFirebreathHitEffect = Effect("aurelionFirebreathHitEffect");
			aurelionBeamEffect = Effect("aurelionBeamEffect");
			aurelionFireBreathHitEffect = Effect("aurelionFireBreathHitEffect");
			aurelionFireBreathHitEffectLarge = Effect("aurelionFireBreathHitEffectLarge");
			aurelionOrbitalProjectileImpact = Effect("aurelionOrbitalProjectileImpact");
			shockwaveHitEffect = Effect("shockwaveHitEffect");
			// The breath beam and the Starsurge indicator are instantiated under a muzzle or a
			// ghost, not spawned as effects.
			aurelionFireBreathEffect = Clone("aurelionFireBreathEffect", false);
			aurelionSecondaryProjectileIndicator = Clone("aurelionSecondaryProjectileIndicator", false);
			aurelionPrimaryProjectileGhost = Ghost("aurelionPrimaryProjectileGhost");
			aurelionSecondaryProjectileGhost = Ghost("aurelionSecondaryProjectileGhost");

			// Each peer instantiates its own stars, so they are not networked. The bundle places
			// Sphere1 to Sphere3 around the center, and each gets its hitbox here.
			aurelionStars = Clone("aurelionStars", false);
			aurelionStars.AddComponent<StarsController>();
			for (int i = 1; i <= 3; i++)
			{
				Utils.NewStarHitbox(aurelionStars.GetComponent<ChildLocator>().FindChild("Sphere" + i));
			}

			// Solar Flare's shot bursts on the first enemy or wall it touches.
			aurelionPrimaryProjectile = Projectile("aurelionPrimaryProjectile", aurelionPrimaryProjectileGhost);
			aurelionPrimaryProjectile.AddComponent<Rigidbody>().useGravity = false;
			ProjectileSimple primarySimple = aurelionPrimaryProjectile.AddComponent<ProjectileSimple>();
			primarySimple.desiredForwardSpeed = 80f;
			primarySimple.lifetime = 2f;
			ProjectileImpactExplosion primaryImpact = aurelionPrimaryProjectile.AddComponent<ProjectileImpactExplosion>();
			primaryImpact.blastRadius = 3f;
			primaryImpact.destroyOnEnemy = true;
			primaryImpact.destroyOnWorld = true;
			primaryImpact.impactEffect = aurelionPrimaryProjectileHitEffect;

			// Starsurge starts at blast radius 10, where its damage is x1, and grows from there.
			aurelionSecondaryProjectile = Projectile("aurelionSecondaryProjectile", aurelionSecondaryProjectileGhost);
			aurelionSecondaryProjectile.AddComponent<Rigidbody>().useGravity = false;
			aurelionSecondaryProjectile.AddComponent<ProjectileSimple>().desiredForwardSpeed = 15f;
			aurelionSecondaryProjectile.AddComponent<ProjectileExplosion>().blastRadius = 10f;
			aurelionSecondaryProjectile.AddComponent<AurelionSecondaryBehaviour>();

			// Singularity has no speed and is gone after 5 s. Its behaviour sizes the pull and the
			// blast.
			aurelionGravSphereProjectile = Projectile("aurelionGravSphereProjectile", null);
			aurelionGravSphereProjectile.AddComponent<ProjectileSimple>().lifetime = 5f;
			aurelionGravSphereProjectile.AddComponent<ProjectileExplosion>();
			aurelionGravSphereProjectile.AddComponent<RadialForce>().forceMagnitude = -1500f;
			aurelionGravSphereProjectile.AddComponent<AurelionGravSphereBehaviour>();

			// Voice of Light's pull drags enemies within 45 units in for a quarter second.
			aurelionSpecialPull = Projectile("aurelionSpecialPull", null);
			aurelionSpecialPull.AddComponent<ProjectileSimple>().lifetime = 0.25f;
			RadialForce pull = aurelionSpecialPull.AddComponent<RadialForce>();
			pull.radius = 45f;
			pull.forceMagnitude = -3000f;

			aurelionOrbitalProjectile = Comet("aurelionOrbitalProjectile", 1.25f);
			aurelionNukeProjectile = Comet("aurelionNukeProjectile", 2f);
			// CometEnlarge instantiates the shockwave on every peer, so it is not networked.
			shockwaveProjectile = Clone("shockwaveProjectile", false);
			shockwaveProjectile.AddComponent<CometImpact>();

			// Freeing the shackled star in limbo unlocks the survivor. The bundle gives it an
			// Animation and a collider; AnimStatePause holds its pose.
			aurelionInteractable = Clone("aurelionInteractable", true);
			aurelionInteractable.AddComponent<BarrelInteraction>().displayNameToken = "AURELION_INTERACTABLE_NAME";
			aurelionInteractable.AddComponent<AnimStatePause>();
			ContentAddition.AddNetworkedObject(aurelionInteractable);
		}
	}
}
