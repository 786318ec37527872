using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // The plug-in is loaded once per test run, as the game loads it once; each test starts its own stage.
    public static class Game
    {
        public static readonly List<string> Lines = new List<string>();
        public static readonly string ConfigFolder = Path.Combine(Path.GetTempPath(), "aurelion-tests-" + Guid.NewGuid().ToString("N"));
        static Host host;

        public static Host Host => host ??= new Host(ConfigFolder, Lines.Add);

        // Loadout: passive, primary, secondary, utility, special variant and skin.
        public static Host Start(string loadout = "0 0 0 0 0 0", string stage = "golemplains")
        {
            Host.Execute("loadout " + loadout);
            Host.Execute("stage " + stage);
            Host.Body.baseCrit = 0;
            Host.Step(1);
            Lines.Clear();
            return Host;
        }

        // The type name of the state the body's machine of that name is in.
        public static string State(RoR2.CharacterBody body, string machine) => body.GetComponents<RoR2.EntityStateMachine>().First(m => m.customName == machine).state.GetType().Name;

        public static List<string> Reports(string kind) => Lines.Where(l => l.StartsWith(kind + ": ")).Select(l => l.Substring(kind.Length + 2)).ToList();
    }
}
