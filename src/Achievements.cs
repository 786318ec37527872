/*
 * Registers four unlockables and defines the achievements that grant them. RegisterUnlockables
 * builds each UnlockableDef through NewUnlockable. NewUnlockable adds language tokens and a cached
 * name equal to the second argument of the RegisterAchievement attribute on the matching challenge
 * class, which is how each def is tied to its achievement. The survivor unlock is server tracked:
 * the client half only switches server tracking on, and the nested server achievement grants on a
 * barrel interaction with a given display token. Skin02 and Skin03 listen to global minion and
 * death events and grant only while meetsBodyRequirement holds. Every event subscribed in an
 * OnInstall is removed in the matching OnUninstall.
 */
using System;
using System.Linq;
using R2API;
using RoR2;
using RoR2.Achievements;
using UnityEngine;
using UnityEngine.Networking;

namespace Aurelion
{
	internal class Achievements
	{
		internal static UnlockableDef aurelionUnlockDef;

		internal static UnlockableDef aurelionAshenDef;

		internal static UnlockableDef aurelionMechaDef;

		internal static UnlockableDef aurelionStormDef;

		/// <summary>
		/// Needs Assets.MainAssetBundle loaded first, since each icon is read from it. The returned
		/// defs are kept in the static fields so other code can reference them.
		/// </summary>
		public static void RegisterUnlockables()
		{
			aurelionUnlockDef = NewUnlockable<SurvivorChallenge>("SURVIVORUNLOCKABLE", Assets.MainAssetBundle.LoadAsset<Sprite>("portraitDefault"), "Broken Shackles", "Visit A Moment, Whole and free Aurelion Sol.");
			aurelionAshenDef = NewUnlockable<Skin01Challenge>("SKIN01UNLOCKABLE", Assets.MainAssetBundle.LoadAsset<Sprite>("portraitSkin01"), "Aurelion: Mastery", "As Aurelion, beat the game or obliterate on Monsoon.");
			aurelionMechaDef = NewUnlockable<Skin02Challenge>("SKIN02UNLOCKABLE", Assets.MainAssetBundle.LoadAsset<Sprite>("portraitSkin02"), "Aurelion: Carrier Ship", "As Aurelion, have 10 or more drones at once.");
			aurelionStormDef = NewUnlockable<Skin03Challenge>("SKIN03UNLOCKABLE", Assets.MainAssetBundle.LoadAsset<Sprite>("portraitSkin03"), "Aurelion: Asserting Dominance", "As Aurelion, defeat Mithrix and Voidling on Monsoon.");
		}

		/// <summary>
		/// The cached name is built from the identifier. For example, "SKIN01UNLOCKABLE" becomes
		/// "ACHIEVEMENT_AURELION_SKIN01UNLOCKABLE_UNLOCKABLE_ID", the exact unlockable id in
		/// Skin01Challenge's attribute. Renaming one side without the other leaves that achievement
		/// with no def to unlock.
		/// </summary>
		private static UnlockableDef NewUnlockable<T>(string achievementIdentifier, Sprite icon, string title, string description) where T : BaseAchievement
		{
			string prefix = "ACHIEVEMENT_AURELION_";
			UnlockableDef unlockableDef = ScriptableObject.CreateInstance<UnlockableDef>();
			string langName = prefix + achievementIdentifier + "_NAME";
			string langDesc = prefix + achievementIdentifier + "_DESCRIPTION";
			LanguageAPI.Add(langName, title);
			LanguageAPI.Add(langDesc, description);
			// The same delegate serves as both the how-to-unlock and the unlocked string. It looks
			// the tokens up each time it is called, so the text follows the current language.
			Func<string> func = () => Language.GetStringFormatted("UNLOCKED_FORMAT", new object[]
			{
				Language.GetString(langName),
				Language.GetString(langDesc)
			});
			unlockableDef.cachedName = prefix + achievementIdentifier + "_UNLOCKABLE_ID";
			unlockableDef.getHowToUnlockString = func;
			unlockableDef.getUnlockedString = func;
			unlockableDef.achievementIcon = icon;
			unlockableDef.sortScore = 200;
			unlockableDef.hidden = false;
			ContentAddition.AddUnlockableDef(unlockableDef);
			return unlockableDef;
		}

		/// <summary>
		/// The fourth argument names the server-side class, and it only runs because OnInstall
		/// turns server tracking on.
		/// </summary>
		[RegisterAchievement("AURELION_SURVIVORUNLOCKABLE", "ACHIEVEMENT_AURELION_SURVIVORUNLOCKABLE_UNLOCKABLE_ID", null, typeof(SurvivorChallenge.SurvivorChallengeServerAchievement))]
		internal class SurvivorChallenge : BaseAchievement
		{
			public override void OnInstall()
			{
				base.OnInstall();
				base.SetServerTracked(true);
			}

			public override void OnUninstall()
			{
				base.OnUninstall();
			}

			private class SurvivorChallengeServerAchievement : BaseServerAchievement
			{
				public override void OnInstall()
				{
					base.OnInstall();
					On.RoR2.BarrelInteraction.OnInteractionBegin += this.BarrelInteraction_OnInteractionBegin;
				}

				private void BarrelInteraction_OnInteractionBegin(On.RoR2.BarrelInteraction.orig_OnInteractionBegin orig, BarrelInteraction self, Interactor activator)
				{
					// orig runs first, so the barrel opens normally before any grant. The exact
					// token match is on the name that Prefabs gives the shackled-star
					// interactable.
					orig(self, activator);
					if (self.displayNameToken == "AURELION_INTERACTABLE_NAME")
					{
						base.Grant();
					}
				}

				public override void OnUninstall()
				{
					base.OnUninstall();
					On.RoR2.BarrelInteraction.OnInteractionBegin -= this.BarrelInteraction_OnInteractionBegin;
				}
			}
		}

		[RegisterAchievement("AURELION_SKIN01UNLOCKABLE", "ACHIEVEMENT_AURELION_SKIN01UNLOCKABLE_UNLOCKABLE_ID", null, null)]
		internal class Skin01Challenge : BasePerSurvivorClearGameMonsoonAchievement
		{
			public override BodyIndex LookUpRequiredBodyIndex()
			{
				return BodyCatalog.FindBodyIndex("AurelionSolBody");
			}
		}

		[RegisterAchievement("AURELION_SKIN02UNLOCKABLE", "ACHIEVEMENT_AURELION_SKIN02UNLOCKABLE_UNLOCKABLE_ID", null, null)]
		internal class Skin02Challenge : BaseAchievement
		{
			public override BodyIndex LookUpRequiredBodyIndex()
			{
				return BodyCatalog.FindBodyIndex("AurelionSolBody");
			}

			public override void OnInstall()
			{
				base.OnInstall();
				MinionOwnership.onMinionGroupChangedGlobal += this.MinionOwnership_onMinionGroupChangedGlobal;
			}

			/// <summary>
			/// Fires for every minion group change in the game. The guards drop out until the local
			/// user has a live master.
			/// </summary>
			private void MinionOwnership_onMinionGroupChangedGlobal(MinionOwnership minion)
			{
				if (!minion)
				{
					return;
				}
				if (minion.group == null)
				{
					return;
				}
				if (base.localUser == null)
				{
					return;
				}
				if (!base.localUser.cachedMasterController)
				{
					return;
				}
				if (!base.localUser.cachedMasterController.master)
				{
					return;
				}
				CharacterMaster master = base.localUser.cachedMasterController.master;
				if (!master)
				{
					return;
				}
				NetworkInstanceId netId = master.netId;
				// Only groups owned by the local master are counted. Every member is recounted on
				// each change rather than tracked incrementally.
				if (minion.group.ownerId == netId)
				{
					int mechanicalCount = 0;
					MinionOwnership.MinionGroup minionGroup = MinionOwnership.MinionGroup.FindGroup(netId);
					if (minionGroup != null && minionGroup.members != null)
					{
						foreach (MinionOwnership minionOwnership in minionGroup.members)
						{
							if (minionOwnership)
							{
								CharacterMaster minionMaster = minionOwnership.GetComponent<CharacterMaster>();
								if (minionMaster)
								{
									CharacterBody body = minionMaster.GetBody();
									// Only bodies with the Mechanical flag are counted.
									if (body && (body.bodyFlags & CharacterBody.BodyFlags.Mechanical) != 0)
									{
										mechanicalCount++;
									}
								}
							}
						}
						// Grants once ten or more such minions are counted, and only while the
						// local body is the required one.
						if (mechanicalCount >= 10 && base.meetsBodyRequirement)
						{
							// For example, nine mechanical drones and three other minions count 9,
							// so there is no grant; one more drone makes 10 and grants.
							base.Grant();
						}
					}
				}
			}

			public override void OnUninstall()
			{
				base.OnUninstall();
				MinionOwnership.onMinionGroupChangedGlobal -= this.MinionOwnership_onMinionGroupChangedGlobal;
			}
		}

		[RegisterAchievement("AURELION_SKIN03UNLOCKABLE", "ACHIEVEMENT_AURELION_SKIN03UNLOCKABLE_UNLOCKABLE_ID", null, null)]
		internal class Skin03Challenge : BaseAchievement
		{
			public override BodyIndex LookUpRequiredBodyIndex()
			{
				return BodyCatalog.FindBodyIndex("AurelionSolBody");
			}

			public override void OnInstall()
			{
				base.OnInstall();
				GlobalEventManager.onCharacterDeathGlobal += this.GlobalEventManager_onCharacterDeathGlobal;
			}

			/// <summary>
			/// Mithrix's body must die first, and that sets brotherKilled. A later death of the
			/// Voidling's final phase then grants. Both checks need meetsBodyRequirement at the
			/// moment of each death. Names are matched with Contains, so clone suffixes still
			/// match.
			/// </summary>
			private void GlobalEventManager_onCharacterDeathGlobal(DamageReport report)
			{
				if (report.victimBody && report.victimBody.name.Contains("BrotherHurtBody") && base.meetsBodyRequirement)
				{
					this.brotherKilled = true;
				}
				if (report.victimBody && report.victimBody.name.Contains("MiniVoidRaidCrabBodyPhase3") && base.meetsBodyRequirement && this.brotherKilled)
				{
					base.Grant();
				}
			}

			public override void OnUninstall()
			{
				base.OnUninstall();
				GlobalEventManager.onCharacterDeathGlobal -= this.GlobalEventManager_onCharacterDeathGlobal;
			}

			/// <summary>
			/// Set by the first kill and read by the second. Nothing shown clears it, so it lasts
			/// as long as this achievement instance.
			/// </summary>
			private bool brotherKilled;
		}
	}
}
