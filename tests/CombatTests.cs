/*
 * Fires each of the survivor's attacks in a live run and checks the exact hits, projectiles,
 * effects, sounds and state changes they report. Game.Start takes six numbers that pick skill
 * variants, and monsters are spawned at fixed points. Input is scripted through host commands, and
 * frames advance in steps of 1/60 s before the damage log is read back. Hits narrows that log to
 * 'amount (types)' for one victim and Damage parses the amount, so expected values read as base
 * damage 12 times a coefficient plus a per-stardust bonus.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The survivor's attacks, through the plug-in as loaded.
    public class CombatTests
    {
        /// <summary>
        /// Health defaults to 5000, enough for most tests to read every hit without the target
        /// dying.
        /// </summary>
        static CharacterBody Monster(string name, float x, float y, float z, float hp = 5000) => Game.Host.Monster(name, new Vector3(x, y, z), hp);

        static void Run(Host host, params string[] lines)
        {
            foreach (string line in lines)
            {
                host.Execute(line);
            }
        }

        /// <summary>
        /// Keeps the survivor clone's hits on that exact victim name and drops everything through
        /// the first ' for '. For example, '... hit Lemurian for 35 (IgniteOnHit)' becomes '35
        /// (IgniteOnHit)'.
        /// </summary>
        static List<string> Hits(string victim) => Game.Reports("damage").Where(d => d.StartsWith("AurelionSolBody(Clone) hit " + victim + " for ")).Select(d => d.Substring(d.IndexOf(" for ") + 5)).ToList();

        /// <summary>
        /// The suffix check requires the type to be the only one listed, since '(X, Stun1s)' does
        /// not end with ' (Stun1s)'. The leading number is parsed with the invariant culture, so
        /// '4.8' reads the same on any locale.
        /// </summary>
        static float Damage(string hit, string type)
        {
            Assert.EndsWith(" (" + type + ")", hit);
            return float.Parse(hit.Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a private static field of the plug-in's Aurelion.Prefabs class by name. A wrong
        /// name throws, because GetField then returns null.
        /// </summary>
        static T Prefab<T>(string name) => (T)Game.Host.Mod.GetType("Aurelion.Prefabs").GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);

        /// <summary>
        /// Stardust is counted as the star item in the body's inventory.
        /// </summary>
        static int Stars(Host host) => host.Body.inventory.GetItemCount(Prefab<ItemDef>("star"));

        static BuffDef Buff(string name) => Prefab<BuffDef>(name);

        /// <summary>
        /// Compares x and z only, within 0.01, so a vertical change such as gravity is ignored.
        /// </summary>
        static bool Flat(Vector3 v, float x, float z) => Mathf.Abs(v.x - x) < 0.01f && Mathf.Abs(v.z - z) < 0.01f;

        [Fact]
        public void SolarFlareBreathesAndShootsAndCosmicCreatorCollectsFromTheBreath()
        {
            var host = Game.Start("1 0 0 0 0 0");
            Monster("Lemurian", 0, 2, 6);
            Run(host, "give stardust 50", "aim 0 2 6", "press skill1", "step 30", "release skill1", "step 40");
            // 2.5 x 12 + 0.1 x 50; BypassArmor becomes IgniteOnHit plus a stardust, the 2 x 12 shot stays IgniteOnHit.
            Assert.Equal(new[] { "35 (IgniteOnHit)", "24 (IgniteOnHit)" }, Hits("Lemurian"));
            Assert.Contains("AurelionSolBody(Clone) fired aurelionPrimaryProjectile", Game.Reports("projectile"));
            // The 50 given plus the one from the converted hit.
            Assert.Equal(51, Stars(host));
            Assert.Equal("Idle", Game.State(host.Body, "Weapon"));
        }

        [Fact]
        public void SolarFlareFiresBeforeItEndsWhenAttackSpeedAndStarsShortenIt()
        {
            var host = Game.Start("1 0 0 0 0 0");
            host.Body.baseAttackSpeed = 2.7f;
            host.Body.RecalculateStats();
            Monster("Lemurian", 0, 2, 6);
            Run(host, "give stardust 200", "aim 0 2 6", "press skill1", "step 1", "release skill1", "step 40");
            // With 200 stardust the first hit is 2.5 x 12 + 0.1 x 200 = 50. Releasing after one
            // step still fires because attack speed 2.7 and the stardust shorten the cast.
            Assert.Equal(new[] { "50 (IgniteOnHit)", "24 (IgniteOnHit)" }, Hits("Lemurian"));
        }

        [Fact]
        public void BreathOfLightTicksAndBurstsOnTheEighthHit()
        {
            var host = Game.Start("1 1 0 0 0 0");
            var lemurian = Monster("Lemurian", 0, 2, 6);
            Monster("Beetle", 0, 2, 8);
            Run(host, "aim 0 2 6", "press skill1", "step 70");
            Assert.Equal("AurelionNewPrimary", Game.State(host.Body, "Weapon"));
            // The breath effect must be spawned under the model's jawMuzzle child.
            Assert.Contains(host.Body.GetComponentsInChildren<Transform>(), t => t.name == "aurelionFireBreathEffect(Clone)" && t.parent.name == "jawMuzzle");
            var hits = Hits("Lemurian");
            // 0.2 x 12 per tick; the eighth tick bursts for 12 x 1.5 and gives a stardust.
            Assert.Equal(Enumerable.Repeat("2.4 (Generic)", 7).Append("18 (BypassBlock)").Append("2.4 (Generic)"), hits.Take(9));
            Assert.Contains(Game.Reports("effect"), e => e.StartsWith("aurelionFireBreathHitEffectLarge"));
            // The beetle two metres behind the lemurian is ticked too, so the breath passes
            // through targets.
            Assert.Equal("2.4 (Generic)", Hits("Beetle").First());
            Assert.Equal(1, Stars(host));
            // The stack equals the hit count less nine; for example, twelve hits leave three
            // stacks.
            Assert.Equal(hits.Count - 9, lemurian.GetBuffCount(Buff("breath")));
            Run(host, "release skill1", "step 1");
            Assert.Equal("Idle", Game.State(host.Body, "Weapon"));
            Assert.DoesNotContain(host.Body.GetComponentsInChildren<Transform>(), t => t.name == "aurelionFireBreathEffect(Clone)");
        }

        [Fact]
        public void TakeDamageHookRewritesOnlyExactMarkerTypes()
        {
            var host = Game.Start("1 0 0 0 0 0");
            var lemurian = Monster("Lemurian", 0, 2, 30);
            host.Step(1);
            // Calls TakeDamage directly with 1 damage from the survivor, so only the hook can
            // change the type.
            void Hit(DamageType type) => lemurian.healthComponent.TakeDamage(new DamageInfo { attacker = host.Body.gameObject, damage = 1, damageType = type });
            // Marker types combined with Stun1s must pass unchanged, giving no stardust and no
            // breath stack.
            Hit(DamageType.BypassArmor | DamageType.Stun1s);
            Hit(DamageType.BonusToLowHealth | DamageType.Stun1s);
            Assert.Equal(0, Stars(host));
            Assert.Equal(0, lemurian.GetBuffCount(Buff("breath")));
            // Each marker alone is rewritten: BypassArmor becomes IgniteOnHit plus a stardust, and
            // BonusToLowHealth becomes Generic plus a breath stack.
            Hit(DamageType.BypassArmor);
            Hit(DamageType.BonusToLowHealth);
            Assert.Equal(new[] { "1 (BypassArmor, Stun1s)", "1 (Stun1s, BonusToLowHealth)", "1 (IgniteOnHit)", "1 (Generic)" }, Hits("Lemurian"));
            Assert.Equal(1, Stars(host));
            Assert.Equal(1, lemurian.GetBuffCount(Buff("breath")));
        }

        [Fact]
        public void StarsurgeGrowsAndTheRecastDetonatesIt()
        {
            var host = Game.Start();
            Monster("Lemurian", 0, 2, 6);
            Run(host, "aim 0 2 6", "press skill2", "step 5", "release skill2", "step 30");
            var star = Engine.FindLive<ProjectileExplosion>().Single();
            // The equipped secondary must be the very SkillDef instance the plug-in stores
            // statically.
            Assert.Same(host.Mod.GetType("Aurelion.AurelionSecondary").GetField("SkillDef").GetValue(null), host.Body.skillLocator.secondary.skillDef);
            Assert.True(star.blastRadius > 11f);
            // The indicator is scaled to the diameter, twice the blast radius.
            Assert.Equal(Vector3.one * star.blastRadius * 2f, star.GetComponent<ProjectileController>().ghost.GetComponentsInChildren<Transform>().First(t => t.name.StartsWith("aurelionSecondaryProjectileIndicator")).localScale);
            Run(host, "press skill2");
            float radius = 0;
            // A destroyed star compares false, so the loop stops on detonation and radius keeps
            // the last size seen alive; ten steps bound the loop.
            for (int i = 0; i < 10 && star; i++)
            {
                radius = star.blastRadius;
                host.Step(1);
            }
            Run(host, "release skill2");
            // The star grows once more in the step it detonates.
            Assert.Equal(48f * (radius + 2.5f / 60f) / 10f, Damage(Hits("Lemurian").Single(), "Stun1s"), 2);
            Assert.Contains("AurelionSolBody(Clone) Starsurge: DetonateSecondary", Game.Reports("state"));
        }

        [Fact]
        public void StarsurgeStrayingPast13MetresDetonatesByItself()
        {
            var host = Game.Start();
            Monster("Lemurian", 0, 2, 15);
            Run(host, "aim 0 2 15", "press skill2", "step 3", "release skill2");
            var star = Engine.FindLive<ProjectileExplosion>().Single();
            float radius = 0;
            while (star)
            {
                // While alive the star stays within 13.5 of the body.
                Assert.True(Vector3.Distance(star.transform.position, host.Body.transform.position) <= 13.5f);
                radius = star.blastRadius;
                host.Step(1);
            }
            // Once by (radius + stardust) / 10 on straying, once more by radius / 10 on detonation.
            radius += 2.5f / 60f;
            // If radius comes to 12 here, the hit is 48 x 1.2 x 1.2 = 69.12, compared to one
            // decimal.
            Assert.Equal(48f * radius / 10f * radius / 10f, Damage(Hits("Lemurian").Single(), "Stun1s"), 1);
        }

        [Fact]
        public void StarsurgeWithoutAGhostStillStraysAndDetonates()
        {
            var host = Game.Start();
            var controller = Prefab<GameObject>("aurelionSecondaryProjectile").GetComponent<ProjectileController>();
            var ghost = controller.ghostPrefab;
            // The prefab is shared by every test, so the ghost is restored in finally even when
            // the run throws.
            controller.ghostPrefab = null;
            try
            {
                Monster("Lemurian", 0, 2, 15);
                Run(host, "aim 0 2 15", "press skill2", "step 3", "release skill2", "step 120");
            }
            finally
            {
                controller.ghostPrefab = ghost;
            }
            // No error report and a single hit show that both the stray and the detonation paths
            // run without a ghost.
            Assert.Empty(Game.Reports("error"));
            Assert.Single(Hits("Lemurian"));
        }

        [Fact]
        public void SingularityPullsHitsAndPaysForMarkedKills()
        {
            var host = Game.Start("0 0 1 0 0 0");
            // The lemurian has ten health: four ticks of 2.4 make 9.6, so the fifth tick kills it.
            var lemurian = Monster("Lemurian", 3, 1, 8, 10);
            Monster("Golem", 0, 1, 30);
            Run(host, "aim 0 0 6", "press skill2", "step 10");
            Assert.Equal("AurelionNewSecondary", Game.State(host.Body, "Starsurge"));
            Run(host, "release skill2", "step 20");
            var sphere = Engine.FindLive<RadialForce>().Single();
            Assert.True(Vector3.Distance(sphere.transform.position, new Vector3(0, 0, 6)) < 0.5f);
            Assert.Equal(10f, sphere.radius);
            // Starting at x = 3, a negative x velocity shows the pull toward the sphere at x = 0.
            Assert.True(lemurian.GetComponent<Rigidbody>().velocity.x < 0f);
            Assert.True(lemurian.HasBuff(Buff("grav")));
            Run(host, "step 300");
            // 0.2 x 12 every 0.25 s: the fifth hit kills the marked lemurian, whose killer gets a stardust.
            Assert.Equal(Enumerable.Repeat("2.4 (Generic)", 5), Hits("Lemurian"));
            // The golem at z = 30 is 24 from the sphere, outside its radius of 10.
            Assert.Empty(Hits("Golem"));
            Assert.Equal(1, Stars(host));
            Assert.InRange(Game.Reports("sound").Count(s => s.StartsWith("Play_Aurelion_E_Hit")), 19, 20);
            Assert.Empty(Engine.FindLive<RadialForce>());
            Assert.Contains("Play_Aurelion_E_End aurelionGravSphereProjectile(Clone)", Game.Reports("sound"));
        }

        [Fact]
        public void MarkedKillsByOthersPaySphereOwnersWithin12Metres()
        {
            var host = Game.Start("0 0 1 0 0 0");
            var near = Monster("Near", 4, 1, 6);
            var far = Monster("Far", 40, 1, 6);
            var ally = Monster("Ally", 0, 1, -20);
            Run(host, "aim 0 0 6", "press skill2", "step 5", "release skill2", "step 3");
            // Buffs are added by hand and the killing blows come from another monster, so only the
            // reward for marked kills can pay out.
            near.AddTimedBuff(Buff("grav"), 5);
            far.AddTimedBuff(Buff("grav"), 5);
            far.healthComponent.TakeDamage(new DamageInfo { attacker = ally.gameObject, damage = 9999 });
            // Far, about 40 away, pays nothing; near, well within 12, pays one stardust.
            Assert.Equal(0, Stars(host));
            near.healthComponent.TakeDamage(new DamageInfo { attacker = ally.gameObject, damage = 9999 });
            Assert.Equal(1, Stars(host));
        }

        [Fact]
        public void VoiceOfLightPullsThenBeamsAlongTheCapturedAim()
        {
            var host = Game.Start();
            var target = Monster("Lemurian", 60, 2, 0);
            var near = Monster("Beetle", 6, 2, 12);
            Monster("Golem", 90, 2, 0);
            // Aim is turned the opposite way after the cast, yet the beam must still follow the
            // captured aim toward x = 60.
            Run(host, "aim 60 2 0", "press skill4", "step 1", "release skill4", "aim 0 2 -60");
            var before = Vector3.zero;
            // Steps until the lemurian is first hit, keeping its velocity from just before that
            // step.
            while (Hits("Lemurian").Count == 0)
            {
                before = target.rigidbody.velocity;
                host.Step(1);
            }
            // 120 is ten times the base damage of 12.
            Assert.Equal("120 (Stun1s, PercentIgniteOnHit)", Hits("Lemurian").Single());
            Assert.Single(Game.Reports("projectile"), "AurelionSolBody(Clone) fired aurelionSpecialPull");
            // The beetle, off the beam line, is pulled back toward z = 0 but never hit.
            Assert.True(near.rigidbody.velocity.z < 0f);
            // The beam's own force and the knockback, 550 each along the beam, over mass 100.
            Assert.True(Flat(target.rigidbody.velocity - before, 11f, 0f));
            // The golem 30 further along the same line is hit as well.
            Assert.Equal("120 (Stun1s, PercentIgniteOnHit)", Hits("Golem").Single());
            Assert.Empty(Hits("Beetle"));
            Run(host, "step 20");
            Assert.Contains("AurelionSolBody(Clone) Slide: NewSpecialEnd", Game.Reports("state"));
            Assert.Equal("Idle", Game.State(host.Body, "Slide"));
        }

        [Fact]
        public void VoiceOfLightKnocksHeavyBodiesFifteenTimesHarder()
        {
            var host = Game.Start();
            var golem = Monster("Golem", 60, 2, 0);
            golem.rigidbody.mass = 250;
            Run(host, "aim 60 2 0", "press skill4", "step 1", "release skill4", "step 20");
            // With mass 250, the beam's 550 gives 2.2 and the knockback, fifteen times 550, gives
            // 33.
            Assert.True(Flat(golem.rigidbody.velocity, 2.2f + 33f, 0f));
        }

        [Fact]
        public void FallingStarLandsWhereAimedAfterItsFuse()
        {
            var host = Game.Start("1 0 0 0 1 0");
            Monster("Lemurian", 14, 1, 6);
            Monster("Golem", 0, 1, 28);
            Run(host, "give stardust 100", "aim 0 0 6", "press skill4", "step 10");
            // The indicator's scale matches the comet's blast radius of 17, set at cast time.
            Assert.Equal(Vector3.one * 17f, Engine.LiveObjects.Single(o => o.name == "HuntressArrowRainIndicator(Clone)").transform.localScale);
            Run(host, "release skill4", "step 3");
            var comet = Engine.FindLive<ProjectileImpactExplosion>().Single();
            Assert.Equal(17f, comet.blastRadius);
            Assert.True(Vector3.Distance(comet.transform.position, new Vector3(0, 0, 6)) < 0.5f);
            // No hit after 70 steps and exactly one within ten more pins the fuse.
            Run(host, "step 70");
            Assert.Empty(Hits("Lemurian"));
            Run(host, "step 10");
            // 5 x 12 + 0.05 x 100.
            Assert.Equal("65 (Generic)", Hits("Lemurian").Single());
            // From the aim point (0, 0, 6) the lemurian is about 14.04 away, inside 17, and the
            // golem about 22 away, outside it.
            Assert.Empty(Hits("Golem"));
            Assert.Contains("Play_Aurelion_R_Hit aurelionOrbitalProjectile(Clone)", Game.Reports("sound"));
        }

        [Fact]
        public void TheSkiesDescendNukesThenItsShockwaveHitsEachEnemyOnce()
        {
            var host = Game.Start("1 0 0 0 1 0");
            Monster("Lemurian", 3, 1, 8);
            Monster("Golem", 25, 1, 8);
            var far = Monster("Far", 70, 1, 8);
            Run(host, "give stardust 900", "step 2", "aim 0 0 6", "press skill4", "step 10", "release skill4", "step 110");
            // 900 stardust has already swapped the special to the nuke variant.
            Assert.Equal("AURELION_SPECNEW2", host.Body.skillLocator.special.skillNameToken);
            Assert.Contains("AurelionSolBody(Clone) fired aurelionNukeProjectile", Game.Reports("projectile"));
            // Nothing is damaged during the 110 steps after release.
            Assert.Empty(Game.Reports("damage"));
            Run(host, "step 250");
            // Nuke 30 x 12 + 0.05 x 900 within 12 + 45; shockwave 18 x 12 + 45 out to 2.5 x (12 + 54).
            Assert.Equal(new[] { "405 (Stun1s)", "261 (SlowOnHit)" }, Hits("Lemurian"));
            Assert.Equal(new[] { "405 (Stun1s)", "261 (SlowOnHit)" }, Hits("Golem"));
            // Far is about 70 from the aim point: past the nuke's 57 but inside the shockwave's
            // 165. It therefore takes only the shockwave and is pushed away along +x.
            Assert.Equal("261 (SlowOnHit)", Hits("Far").Single());
            Assert.True(far.rigidbody.velocity.x > 0f);
            // Each enemy takes a single shockwave hit, and the shockwave object is gone afterward.
            Assert.Empty(Engine.LiveObjects.Where(o => o.name == "shockwaveProjectile(Clone)"));
        }
    }
}
