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
	// Token: 0x0200000F RID: 15
	internal class Prefabs
	{
		// Token: 0x17000022 RID: 34
		// (get) Token: 0x0600005D RID: 93 RVA: 0x00003C5F File Offset: 0x00001E5F
		internal static GameObject aurelionStars { get; set; }

		// Token: 0x17000023 RID: 35
		// (get) Token: 0x0600005E RID: 94 RVA: 0x00003C67 File Offset: 0x00001E67
		internal static GameObject aurelionOrbitalProjectileImpact { get; set; }

		// Token: 0x04000065 RID: 101
		internal static GameObject aurelionStarsGhost;

		// Token: 0x04000066 RID: 102
		internal static GameObject aurelionStarsHitEffect;

		// Token: 0x04000067 RID: 103
		internal static GameObject aurelionPrimaryProjectile;

		// Token: 0x04000068 RID: 104
		internal static GameObject aurelionPrimaryProjectileHitEffect;

		// Token: 0x04000069 RID: 105
		internal static GameObject aurelionPrimaryProjectileGhost;

		// Token: 0x0400006A RID: 106
		internal static GameObject aurelionFirebreathEffect;

		// Token: 0x0400006B RID: 107
		internal static GameObject aurelionFirebreathHitEffect;

		// Token: 0x0400006C RID: 108
		internal static GameObject aurelionBeamEffect;

		// Token: 0x0400006D RID: 109
		internal static GameObject aurelionSecondaryProjectile;

		// Token: 0x0400006E RID: 110
		internal static GameObject aurelionSecondaryProjectileGhost;

		// Token: 0x0400006F RID: 111
		internal static GameObject aurelionSecondaryProjectileIndicator;

		// Token: 0x04000070 RID: 112
		internal static GameObject aurelionSpecialPull;

		// Token: 0x04000071 RID: 113
		internal static GameObject aurelionInteractable;

		// Token: 0x04000072 RID: 114
		internal static Material aurelionIndicator;

		// Token: 0x04000073 RID: 115
		internal static DamageAPI.ModdedDamageType starburst;

		// Token: 0x04000074 RID: 116
		internal static ItemDef star;

		// Token: 0x04000075 RID: 117
		internal static BuffDef flight;

		// Token: 0x04000076 RID: 118
		internal static BuffDef stardust;

		// Token: 0x04000077 RID: 119
		internal static BuffDef grav;

		// Token: 0x04000078 RID: 120
		internal static BuffDef breath;

		// Token: 0x04000079 RID: 121
		internal static GameObject aurelionFireBreathEffect;

		// Token: 0x0400007A RID: 122
		internal static GameObject aurelionFireBreathHitEffect;

		// Token: 0x0400007B RID: 123
		internal static GameObject aurelionFireBreathHitEffectLarge;

		// Token: 0x0400007C RID: 124
		internal static GameObject aurelionGravSphereProjectile;

		// Token: 0x0400007D RID: 125
		internal static GameObject aurelionOrbitalProjectile;

		// Token: 0x0400007E RID: 126
		internal static GameObject aurelionNukeProjectile;

		// Token: 0x0400007F RID: 127
		internal static GameObject shockwaveProjectile;

		// Token: 0x04000080 RID: 128
		internal static GameObject shockwaveHitEffect;
	}
}
