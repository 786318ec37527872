/*
 * Runs the survivor's movement and non-attack behaviour through host commands and checks body
 * state, component fields and the report log. Mod finds plug-in components by type name and Field
 * reads their private fields, so tests can inspect the stars toggle or flip the passive's skillOn.
 * Most tests share the in-process Game.Host and put back the profile or passive state they change.
 * The key-binding test instead starts the example host as a child process with its own config
 * folder and scripts it through standard input.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using RoR2;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Flight, the two passives, the two utilities, character select and skins, the monster copy.
    public class ControlTests
    {
        /// <summary>
        /// Looks up a plug-in component on c by its type name in the Aurelion namespace.
        /// </summary>
        static Component Mod(Component c, string type) => c.GetComponent(Game.Host.Mod.GetType("Aurelion." + type));

        /// <summary>
        /// Searches public and non-public instance fields of the runtime type, so private state
        /// such as toggle can be read.
        /// </summary>
        static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        /// <summary>
        /// Holds the button for exactly one step.
        /// </summary>
        static void Press(Example.Host host, string button)
        {
            host.Execute("press " + button);
            host.Step(1);
            host.Execute("release " + button);
        }

        /// <summary>
        /// The monster is kinematic, so contact and knockback leave it in place, and a million
        /// health keeps it alive.
        /// </summary>
        static CharacterBody StillMonster(Example.Host host, float z)
        {
            var monster = host.Monster("Lemurian", new Vector3(0, 1.1f, z), 1e6f);
            monster.GetComponent<Rigidbody>().isKinematic = true;
            return monster;
        }

        [Fact]
        public void FlightMovesTurnsToTheAimLatchesSprintAndFiresHeldSkills()
        {
            var host = Game.Start();
            var body = host.Body;
            var motor = body.GetComponent<RigidbodyMotor>();
            Assert.Equal("FlyMain", Game.State(body, "Body"));
            host.Execute("move 1 0 0");
            host.Execute("aim 10 3.36 0");
            host.Step(60);
            // A move input of 1 becomes a move vector of 9.
            Assert.Equal(new Vector3(9, 0, 0), motor.moveVector);
            Assert.InRange(body.transform.position.x, 5f, 9f);
            // The body turns to face the aim within one degree.
            Assert.True(Vector3.Angle(body.transform.forward, Vector3.right) < 1f);
            Press(host, "sprint");
            host.Step(1);
            Assert.True(body.isSprinting);
            // Sprint scales the move vector by 1.45, giving 13.05 here.
            Assert.Equal(9 * 1.45f, motor.moveVector.x, 3);
            host.Execute("move 0 0 0");
            host.Step(2);
            Assert.False(body.isSprinting);
            // Sprint comes back with movement without another press, so it stays latched while
            // input lasts.
            host.Execute("move 0 0 1");
            host.Step(2);
            Assert.True(body.isSprinting);
            host.Execute("press skill1");
            host.Step(1);
            // A held primary starts in the Weapon machine while flying and sprinting.
            Assert.Equal("AurelionPrimary", Game.State(body, "Weapon"));
            host.Execute("release skill1");
        }

        [Fact]
        public void CenterOfTheUniverseStarsHitPassingEnemiesAndLeftAltOrSpecialTogglesTheRing()
        {
            var host = Game.Start();
            StillMonster(host, 3.6f);
            var stars = Engine.LiveObjects.Single(o => o.name == "aurelionStars(Clone)").transform;
            // The ring sits on the foot position and turns 45 degrees in 20 steps.
            Assert.Equal(host.Body.footPosition, stars.position);
            var turn = stars.rotation;
            host.Step(20);
            Assert.Equal(45f, Quaternion.Angle(turn, stars.rotation), 1);
            host.Step(143);
            // The lemurian 3.6 away takes three hits by step 163 and three more by step 323, each
            // for 60.
            Assert.Equal(3, Game.Reports("damage").Count);
            host.Step(160);
            Assert.Equal(6, Game.Reports("damage").Count);
            Assert.All(Game.Reports("damage"), d => Assert.Equal("AurelionSolBody(Clone) hit Lemurian for 60 (Generic)", d));
            Assert.Equal(1.65f, stars.localScale.x, 1);
            // LeftAlt flips the private toggle field to false. The ring then shrinks to 0.75, out
            // of the lemurian's reach, so the cleared log stays free of damage.
            Press(host, "LeftAlt");
            Assert.False((bool)Field(Mod(host.Body, "StarsAttachment"), "toggle"));
            host.Step(300);
            Game.Lines.Clear();
            host.Step(200);
            Assert.Equal(0.75f, stars.localScale.x, 2);
            Assert.Empty(Game.Reports("damage"));
            // Pressing the special turns the ring back on, and it grows past 1.4.
            Press(host, "skill4");
            host.Step(200);
            Assert.True(stars.localScale.x > 1.4f);
        }

        [Fact]
        public void TheKeyNamedInTheConfigFileTogglesTheStarsAndLeftAltDoesNot()
        {
            // A separate process makes the example host read this config at start-up, and the
            // unique folder keeps runs apart.
            var folder = Path.Combine(Path.GetTempPath(), "aurelion-key-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "com.Garterio.AurelionSol.cfg"), "[Orbiting Stars Radius Toggle Key]\nKey = RightAlt\n");
            // Each round loads golemplains afresh with a lemurian 3.6 ahead holding 1000000
            // health, presses the given key for one step, then runs 150 steps.
            var round = "stage golemplains\nmonster Lemurian 0 1.1 3.6 1000000\npress {0}\nstep 1\nrelease {0}\nstep 150\n";
            var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Example.dll")}\" \"{folder}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using var example = Process.Start(start);
            example.StandardInput.Write(string.Format(round, "LeftAlt") + string.Format(round, "RightAlt") + "quit\n");
            example.StandardInput.Close();
            // Output is read to the end before WaitForExit, so a full output pipe cannot block the
            // child while the test waits.
            var output = example.StandardOutput.ReadToEnd().Split('\n');
            example.WaitForExit();
            Directory.Delete(folder, true);
            // The last survivor spawn line splits the output: the LeftAlt round comes before it
            // and the RightAlt round from it on.
            var second = Array.FindLastIndex(output, l => l.StartsWith("spawn: AurelionSolBody"));
            // With the key bound to RightAlt, LeftAlt no longer shrinks the ring and hits still
            // land. RightAlt does shrink it, so no damage or error follows.
            Assert.Contains(output.Take(second), l => l.StartsWith("damage: AurelionSolBody(Clone) hit Lemurian"));
            Assert.DoesNotContain(output.Skip(second), l => l.StartsWith("damage:") || l.StartsWith("error:"));
        }

        [Fact]
        public void CosmicCreatorKeepsStardustAsABuffAndAt900FallingStarBecomesTheSkiesDescend()
        {
            var host = Game.Start("1 0 0 0 1 0");
            var special = host.Body.skillLocator.special;
            host.Execute("give stardust 5");
            host.Step(2);
            // With the first slot set to 1, the orbiting stars are not spawned.
            Assert.DoesNotContain(Engine.LiveObjects, o => o.name == "aurelionStars(Clone)");
            Assert.Contains("AurelionSolBody(Clone) AurelionStardust x5", Game.Reports("buff"));
            Assert.Equal("AURELION_SPECNEW", special.skillNameToken);
            host.Execute("give stardust 895");
            host.Step(10);
            // The buff follows the total of 900 and the special swaps, with the override sound
            // played once.
            Assert.Equal("AurelionSolBody(Clone) AurelionStardust x900", Game.Reports("buff").Last());
            Assert.Equal("AURELION_SPECNEW2", special.skillNameToken);
            Assert.Single(Game.Reports("sound"), "Play_Aurelion_R_Override AurelionSolBody(Clone)");
        }

        [Fact]
        public void TheSkiesDescendReplacesOnlyFallingStarAndOnlyCosmicCreatorMirrorsTheBuff()
        {
            var host = Game.Start("1 0 0 0 0 0");
            host.Execute("give stardust 900");
            host.Step(2);
            // Without the Falling Star slot, 900 stardust leaves the special as it was.
            Assert.Equal("AURELION_SPEC", host.Body.skillLocator.special.skillNameToken);
            host = Game.Start("0 0 0 0 1 0");
            host.Execute("give stardust 900");
            host.Step(2);
            Assert.Equal("AURELION_SPECNEW2", host.Body.skillLocator.special.skillNameToken);
            // With the default passive the swap still happens, but no stardust buff is reported.
            Assert.Empty(Game.Reports("buff"));
        }

        [Fact]
        public void CometOfLegendDashesAlongTheAimCarryingStarsurgeAndLetsItGo()
        {
            var host = Game.Start();
            var body = host.Body;
            host.Execute("aim 0 3.36 10");
            Press(host, "skill2");
            host.Step(10);
            // The Starsurge cast ten steps earlier is the star the dash will carry.
            var star = Engine.LiveObjects.Single(o => o.name == "aurelionSecondaryProjectile(Clone)").GetComponent<RoR2.Projectile.ProjectileExplosion>();
            Press(host, "skill3");
            Assert.Equal("AurelionUtility", Game.State(body, "Slide"));
            // The rigidbody motor is off for the dash, and two temporary overlays show on the
            // model.
            Assert.False(body.GetComponent<RigidbodyMotor>().enabled);
            Assert.Equal(2, body.modelLocator.modelTransform.GetComponent<CharacterModel>().temporaryOverlays.Count);
            host.Step(50);
            var velocity = body.rigidbody.velocity;
            host.Step(10);
            // Velocity along the aim grows by 7.5 every ten steps.
            Assert.Equal(new Vector3(0, 0, 7.5f), body.rigidbody.velocity - velocity);
            // The star rides the dash as a child of the body.
            Assert.Equal(body.transform, star.transform.parent);
            var radius = star.blastRadius;
            host.Step(62);
            Assert.Equal("UtilityEnd", Game.State(body, "Slide"));
            Assert.True(body.modelLocator.modelTransform.GetComponent<Animator>().GetTrigger("flightOver"));
            // At the end velocity is zeroed, the motor is back on and the star is set free.
            Assert.Equal(Vector3.zero, body.rigidbody.velocity);
            Assert.True(body.GetComponent<RigidbodyMotor>().enabled);
            Assert.Null(star.transform.parent);
            // The star kept growing at 9 a second: 62 steps at 60 a second add 9.3 to the radius.
            Assert.Equal(radius + 62 * 9f / 60, star.blastRadius, 2);
            // It leaves forward at a speed just under its radius.
            Assert.InRange(star.GetComponent<Rigidbody>().velocity.z, star.blastRadius - 0.5f, star.blastRadius);
            host.Step(12);
            Assert.Equal("Idle", Game.State(body, "Slide"));
        }

        [Fact]
        public void DragonflightWaitsThenThrustsAlongTheEntryAimWithTheFlightBuff()
        {
            var host = Game.Start("0 0 0 1 0 0");
            var body = host.Body;
            host.Execute("aim 0 3.36 10");
            host.Step(1);
            Press(host, "skill3");
            Assert.Equal("AurelionNewUtilityFlight", Game.State(body, "Util"));
            // The flight buff raises damage by 20%, from 12 to 14.4, until the state ends.
            Assert.Equal(12f * 1.2f, body.damage, 3);
            // Turning the aim after the cast must not change the thrust direction.
            host.Execute("aim 10 3.36 0");
            host.Step(28);
            // The state waits first: velocity is still zero 29 steps in.
            Assert.Equal(Vector3.zero, body.rigidbody.velocity);
            host.Step(10);
            var velocity = body.rigidbody.velocity;
            host.Step(10);
            Assert.Equal(new Vector3(0, 0, 7.5f), body.rigidbody.velocity - velocity);
            var passive = Mod(body, "AurelionPassiveBehaviour");
            // While the passive's skillOn field is true, the thrust pauses and velocity holds.
            passive.GetType().GetField("skillOn").SetValue(passive, true);
            velocity = body.rigidbody.velocity;
            host.Step(10);
            Assert.Equal(velocity, body.rigidbody.velocity);
            passive.GetType().GetField("skillOn").SetValue(passive, false);
            host.Step(94);
            Assert.Equal("UtilityEnd", Game.State(body, "Util"));
            // After the state, damage is back to 12 and the body stops.
            Assert.Equal(12f, body.damage, 3);
            Assert.Equal(Vector3.zero, body.rigidbody.velocity);
            Assert.True(body.GetComponent<RigidbodyMotor>().enabled);
        }

        [Fact]
        public void DragonflightIgnoresJumpBefore08Seconds()
        {
            var host = Game.Start("0 0 0 1 0 0");
            // Jump is held from before the cast. It ends the flight only once 0.8 s, 48 steps at
            // 60 a second, has passed.
            host.Execute("press jump");
            Press(host, "skill3");
            host.Step(47);
            Assert.Equal("AurelionNewUtilityFlight", Game.State(host.Body, "Util"));
            host.Step(3);
            Assert.Equal("UtilityEnd", Game.State(host.Body, "Util"));
            host.Execute("release jump");
        }

        [Fact]
        public void CharacterSelectListsTheSurvivorLocksEarnedSkinsAndTheSkinShowsOnlyItsMesh()
        {
            var host = Game.Start("0 0 0 0 0 0");
            var survivor = SurvivorCatalog.allSurvivorDefs.Single();
            var skins = survivor.bodyPrefab.GetComponentInChildren<ModelSkinController>().skins;
            // These are the survivor's unlockable and those of the first three skins; the last two
            // skins carry no lock in the listing.
            var locks = new[] { survivor.unlockableDef, skins[1].unlockableDef, skins[2].unlockableDef, skins[3].unlockableDef }.Select(u => u.cachedName).ToArray();
            var unlocks = host.User.userProfile.unlocks;
            // The profile is shared, so its earned unlocks are copied here and restored exactly in
            // finally.
            var earned = unlocks.ToArray();
            try
            {
                unlocks.ExceptWith(locks);
                host.Execute("survivors");
                Assert.Equal("survivor: Aurelion Sol (AurelionSolBody, display AurelionSolDisplay) locked", Game.Lines[0]);
                // Lines[4] lists both utility variants and Lines[6] the skins.
                Assert.Equal("  utility: Comet of Legend, Dragonflight", Game.Lines[4]);
                Assert.Equal("  skins: Default, Ashen Lord (locked), Mecha (locked), Storm Dragon (locked), PROJECT, Inkshadow", Game.Lines[6]);
                unlocks.UnionWith(locks);
                Game.Lines.Clear();
                host.Execute("survivors");
                Assert.EndsWith("display AurelionSolDisplay)", Game.Lines[0]);
                Assert.Equal("  skins: Default, Ashen Lord, Mecha, Storm Dragon, PROJECT, Inkshadow", Game.Lines[6]);
            }
            finally
            {
                unlocks.Clear();
                unlocks.UnionWith(earned);
            }
            var model = host.Body.modelLocator.modelTransform;
            // Only the default skin's four renderers are active on the model.
            Assert.Equal(new[] { "Default", "Default1", "DefaultSplit", "Default2" }, model.GetComponentsInChildren<Renderer>(true).Where(r => r.gameObject.activeSelf).Select(r => r.name));
            // Every base renderer lies under the body's own hierarchy.
            Assert.All(model.GetComponent<CharacterModel>().baseRendererInfos, i => Assert.Equal(host.Body.transform, i.renderer.transform.root));
        }

        [Fact]
        public void TheMonsterMasterSpawnsTheSurvivorBodyOnTheMonsterTeam()
        {
            var host = Game.Start();
            // The monster master spawns a copy of the survivor's body.
            var copy = host.SpawnMaster("AurelionMaster");
            host.Step(1);
            Assert.Equal("AurelionSolBody(Clone)", copy.name);
            Assert.Equal(TeamIndex.Monster, copy.teamComponent.teamIndex);
            // The copy carries its own inventory, held on its master's object.
            Assert.NotSame(host.Body.inventory, copy.inventory);
            Assert.Equal(copy.master.gameObject, copy.inventory.gameObject);
            // The copy starts in the flight state like the player.
            Assert.Equal("FlyMain", Game.State(copy, "Body"));
        }
    }
}
