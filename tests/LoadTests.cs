/*
 * Verifies, through the shared host, that loading the plug-in writes its key binding to the config
 * file, registers sound banks and entity states, and adds exactly one survivor with its body,
 * skills, skins and master.
 */
using System.IO;
using System.Linq;
using R2API;
using RoR2;
using Xunit;

namespace Tests
{
    public class LoadTests
    {
        [Fact]
        public void AwakeRegistersTheSurvivorAndItsContent()
        {
            // Reading Game.Host creates the host on first use, which runs the plug-in's loading;
            // later tests reuse that same instance.
            var host = Game.Host;
            Assert.Contains("[Orbiting Stars Radius Toggle Key]", File.ReadAllText(Path.Combine(Game.ConfigFolder, "com.Garterio.AurelionSol.cfg")));
            Assert.Contains("Key = LeftAlt", File.ReadAllText(Path.Combine(Game.ConfigFolder, "com.Garterio.AurelionSol.cfg")));
            Assert.NotEmpty(SoundAPI.SoundBanks.banks);
            // Only entity states from the mod's own assembly are counted.
            Assert.Equal(17, ContentAddition.entityStates.Count(t => t.Assembly == host.Mod));
            // Single throws if any other survivor is registered.
            var survivor = SurvivorCatalog.allSurvivorDefs.Single();
            Assert.Equal("Aurelion Sol", Language.GetString(survivor.displayNameToken));
            Assert.Equal(survivor.bodyPrefab, BodyCatalog.GetBodyPrefab(BodyCatalog.FindBodyIndex("AurelionSolBody")));
            var skills = survivor.bodyPrefab.GetComponents<GenericSkill>();
            Assert.Equal(5, skills.Length);
            Assert.All(skills, s => Assert.Equal(2, s.skillFamily.variants.Length));
            Assert.Equal(6, survivor.bodyPrefab.GetComponentInChildren<ModelSkinController>().skins.Length);
            Assert.Equal(survivor.bodyPrefab, MasterCatalog.FindMasterPrefab("AurelionMaster").GetComponent<CharacterMaster>().bodyPrefab);
        }
    }
}
