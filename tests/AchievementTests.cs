/*
 * Checks that each of the four survivor unlocks is granted by its own trigger and by nothing near
 * it. Each test drives a run through host commands such as interact, clear and minion, or through
 * scripted kills, then reads the captured achievement and unlock reports and the profile's unlock
 * set. Positive and negative tests are paired per rule, so a rule that is too loose and one that
 * is too strict both fail.
 */
using System;
using System.Linq;
using Example;
using RoR2;
using RoR2.Achievements;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Unlocks live in the one profile of the run: each test starts and ends with none.
    public class AchievementTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a fresh instance for every test method, so this clear runs before each one.
        /// </summary>
        public AchievementTests() => Game.Host.User.userProfile.unlocks.Clear();

        /// <summary>
        /// Clearing again at disposal keeps this class's grants out of later tests that read the
        /// same profile.
        /// </summary>
        public void Dispose() => Game.Host.User.userProfile.unlocks.Clear();

        /// <summary>
        /// Spawns the target at (0, 2, 6) with 1 in the last slot, the slot the config test fills
        /// with 1000000 health, and holds the primary for 30 steps. The closing assertion stops the
        /// test unless the survivor's clone is the named killer.
        /// </summary>
        static void Kill(Host host, string name)
        {
            host.Execute($"monster {name} 0 2 6 1");
            host.Execute("aim 0 2 6");
            host.Execute("press skill1");
            host.Step(30);
            host.Execute("release skill1");
            host.Step(30);
            Assert.Contains($"{name} died (killed by AurelionSolBody(Clone))", Game.Reports("death"));
        }

        /// <summary>
        /// Lines is cleared first so that Lines[0] is the survivor's header line. That line ends in
        /// ' locked' while the profile lacks the survivor's unlockable.
        /// </summary>
        static void Survivor(Host host, string expected)
        {
            Game.Lines.Clear();
            host.Execute("survivors");
            Assert.Equal(expected, Game.Lines[0]);
        }

        /// <summary>
        /// Exact-array checks make a second grant or a stray unlock fail. For example, id
        /// SKIN02UNLOCKABLE must add ACHIEVEMENT_AURELION_SKIN02UNLOCKABLE_ID to the profile.
        /// </summary>
        static void Granted(Host host, string id, string unlockText)
        {
            Assert.Equal(new[] { $"AURELION_{id} granted" }, Game.Reports("achievement"));
            Assert.Equal(new[] { unlockText }, Game.Reports("unlock"));
            Assert.Contains($"ACHIEVEMENT_AURELION_{id}_UNLOCKABLE_ID", host.User.userProfile.unlocks);
        }

        [Fact]
        public void FreeingTheLimboInteractableUnlocksTheSurvivor()
        {
            var host = Game.Start(stage: "limbo");
            // Single fails unless the stage holds exactly one barrel, and the position check ties
            // the test to that placement.
            var barrel = Engine.FindLive<BarrelInteraction>().Single();
            Assert.Equal(new Vector3(-152.4677f, -22f, 519.8533f), barrel.transform.position);
            Survivor(host, "survivor: Aurelion Sol (AurelionSolBody, display AurelionSolDisplay) locked");
            // Reports are read from Lines, so clearing here leaves Granted only the output of the
            // interaction.
            Game.Lines.Clear();
            host.Execute("interact");
            Assert.True(barrel.opened);
            Granted(host, "SURVIVORUNLOCKABLE", "Broken Shackles: Visit A Moment, Whole and free Aurelion Sol.");
            Survivor(host, "survivor: Aurelion Sol (AurelionSolBody, display AurelionSolDisplay)");
        }

        [Fact]
        public void ClearingMonsoonAsTheSurvivorUnlocksMastery()
        {
            var host = Game.Start();
            host.Execute("clear monsoon");
            Granted(host, "SKIN01UNLOCKABLE", "Aurelion: Mastery: As Aurelion, beat the game or obliterate on Monsoon.");
        }

        [Fact]
        public void TenMechanicalMinionsUnlockCarrierShip()
        {
            var host = Game.Start();
            // Nine minions stay below the threshold and only the tenth may grant, which separates
            // 'at least 10' from 'more than 10'.
            for (var i = 0; i < 9; i++)
            {
                host.Execute("minion");
            }
            Assert.Empty(Game.Reports("achievement"));
            host.Execute("minion");
            Granted(host, "SKIN02UNLOCKABLE", "Aurelion: Carrier Ship: As Aurelion, have 10 or more drones at once.");
        }

        [Fact]
        public void KillingMithrixThenVoidlingUnlocksAssertingDominance()
        {
            var host = Game.Start();
            Kill(host, "BrotherHurtBody");
            // Mithrix alone grants nothing; the grant needs the Voidling kill to follow it.
            Assert.Empty(Game.Reports("achievement"));
            Kill(host, "MiniVoidRaidCrabBodyPhase3");
            Granted(host, "SKIN03UNLOCKABLE", "Aurelion: Asserting Dominance: As Aurelion, defeat Mithrix and Voidling on Monsoon.");
        }

        [Fact]
        public void OnlyTheInstalledHookOnTheLimboInteractableGrants()
        {
            var host = Game.Start();
            Assert.Empty(Engine.FindLive<BarrelInteraction>());
            // A hand-made barrel beside the player on an ordinary stage opens but must not grant,
            // so the component type alone is not enough.
            var other = new GameObject("Barrel1");
            other.transform.position = host.Body.transform.position;
            var barrel = other.AddComponent<BarrelInteraction>();
            barrel.displayNameToken = "BARREL1_NAME";
            host.Execute("interact");
            Assert.True(barrel.opened);
            Assert.Empty(Game.Reports("achievement"));

            Game.Start(stage: "limbo");
            // The run is ended before interacting on limbo, so the barrel opens with no listener
            // left and nothing may grant.
            AchievementManager.OnRunEnd();
            host.Execute("interact");
            Assert.True(Engine.FindLive<BarrelInteraction>().Single().opened);
            Assert.Empty(Game.Reports("achievement"));
            Assert.Empty(host.User.userProfile.unlocks);
        }

        [Fact]
        public void MonsoonRuleRejectsOtherDifficultiesAndOtherBodies()
        {
            var host = Game.Start();
            host.Execute("clear rainstorm");
            host.Execute("clear drizzle");
            Assert.Empty(Game.Reports("achievement"));

            // Swaps in a registered CommandoBody under the survivor's master. The monsoon clear
            // must still be refused, so the rule checks the body, not the master.
            var commando = Engine.NewPrefab("CommandoBody");
            commando.AddComponent<CharacterBody>();
            commando.AddComponent<HealthComponent>();
            commando.AddComponent<TeamComponent>();
            BodyCatalog.Register(commando);
            UnityEngine.Object.Destroy(host.Body.gameObject);
            host.Master.bodyPrefab = commando;
            host.Master.SpawnBody(new Vector3(0, 2, 0), Quaternion.identity);
            host.Execute("master AurelionMaster");
            host.Execute("clear monsoon");
            Assert.Empty(Game.Reports("achievement"));
            Assert.Empty(host.User.userProfile.unlocks);
        }

        [Fact]
        public void MinionsWithAnotherFlagBesideMechanicalCount()
        {
            var host = Game.Start();
            for (var i = 0; i < 9; i++)
            {
                host.Execute("minion");
            }
            // Setting ImmuneToExecutes on one drone must not stop it counting. The count therefore
            // looks for the mechanical flag rather than an exact flag set.
            Engine.FindLive<CharacterBody>().First(b => b.name.StartsWith("Drone1Body")).bodyFlags |= CharacterBody.BodyFlags.ImmuneToExecutes;
            Assert.Empty(Game.Reports("achievement"));
            host.Execute("minion");
            Assert.Equal(new[] { "AURELION_SKIN02UNLOCKABLE granted" }, Game.Reports("achievement"));
        }

        [Fact]
        public void VoidlingBeforeMithrixGrantsNothing()
        {
            var host = Game.Start();
            // In reversed order, Voidling then Mithrix, nothing may be granted.
            Kill(host, "MiniVoidRaidCrabBodyPhase3");
            Kill(host, "BrotherHurtBody");
            Assert.Empty(Game.Reports("achievement"));
            Assert.Empty(host.User.userProfile.unlocks);
        }
    }
}
