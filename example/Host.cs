using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace Example
{
    // The host's part: loads the plug-in as BepInEx does and plays the game's part from typed commands.
    public class Host
    {
        // Rewired action ids the game gives the four skill buttons (skill1..skill4).
        public const int FirstSkillAction = 7;

        readonly Action<string> print;
        readonly Dictionary<uint, string> soundNames = new Dictionary<uint, string>();
        public readonly Assembly Mod;
        public LocalUser User;
        public CharacterMaster Master;
        public Loadout Loadout = new Loadout { variants = new int[5] };

        public CharacterBody Body => Master ? Master.GetBody() : null;

        public Host(string configFolder, Action<string> print)
        {
            this.print = print;
            Engine.Reported += (kind, text) => print($"{kind}: {(kind == "sound" ? SoundName(text) : kind == "unlock" ? UnlockText(text) : text)}");
            Paths.ConfigPath = configFolder;
            Mod = Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "Aurelion.dll"));
            var sfx = Mod.GetTypes().First(t => t.Name == "SFX");
            foreach (var field in sfx.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                soundNames[(uint)field.GetValue(null)] = field.Name;
            }
            User = LocalUserManager.CreateLocalUser();
            var plugin = Mod.GetTypes().First(t => t.IsDefined(typeof(BepInPlugin)));
            new GameObject("BepInEx_Manager").AddComponent(plugin);
        }

        string SoundName(string text)
        {
            var parts = text.Split(' ');
            return uint.TryParse(parts[0], out var id) && soundNames.TryGetValue(id, out var name) ? name + " " + parts[1] : text;
        }

        static string UnlockText(string cachedName)
        {
            var def = ContentAddition.unlockables.FirstOrDefault(u => u.cachedName == cachedName);
            return def ? def.getUnlockedString() : cachedName;
        }

        public void Execute(string line)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            try
            {
                switch (words[0])
                {
                    case "survivors": Survivors(); break;
                    case "loadout": Loadout = new Loadout { variants = words.Skip(1).Take(5).Select(int.Parse).ToArray(), skinIndex = words.Length > 6 ? int.Parse(words[6]) : 0 }; break;
                    case "stage": Stage(words[1]); break;
                    case "monster": Monster(words[1], Vector(words, 2), Number(words[5])); break;
                    case "minion": Minion(); break;
                    case "aim": Body.inputBank.aimDirection = (Vector(words, 1) - Body.inputBank.aimOrigin).normalized; break;
                    case "move": Body.inputBank.moveVector = Vector(words, 1); break;
                    case "press": Button(words[1], true); break;
                    case "release": Button(words[1], false); break;
                    case "give": Body.inventory.GiveItem(ItemCatalog.items.First(i => i.name.IndexOf(words[1], StringComparison.OrdinalIgnoreCase) >= 0), int.Parse(words[2])); break;
                    case "step": Step(int.Parse(words[1])); break;
                    case "interact": Interact(); break;
                    case "clear": Run.ClearGame(words[1] == "monsoon" ? DifficultyIndex.Hard : words[1] == "rainstorm" ? DifficultyIndex.Normal : DifficultyIndex.Easy); break;
                    case "master": SpawnMaster(words[1]); break;
                    default: print($"error: unknown command '{words[0]}'"); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is InvalidOperationException || e is NullReferenceException || e is ArgumentException)
            {
                print($"error: {line}: {e.Message}");
            }
        }

        static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);
        static Vector3 Vector(string[] words, int at) => new Vector3(Number(words[at]), Number(words[at + 1]), Number(words[at + 2]));

        public void Step(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.Step();
            }
        }

        void Survivors()
        {
            foreach (var survivor in SurvivorCatalog.allSurvivorDefs)
            {
                var profile = User.userProfile;
                print($"survivor: {Language.GetString(survivor.displayNameToken)} ({survivor.bodyPrefab.name}, display {survivor.displayPrefab?.name}){(profile.HasUnlockable(survivor.unlockableDef) ? "" : " locked")}");
                var locator = survivor.bodyPrefab.GetComponent<SkillLocator>();
                foreach (var skill in survivor.bodyPrefab.GetComponents<GenericSkill>())
                {
                    var slot = skill == locator.primary ? "primary" : skill == locator.secondary ? "secondary" : skill == locator.utility ? "utility" : skill == locator.special ? "special" : "passive";
                    print($"  {slot}: {string.Join(", ", skill.skillFamily.variants.Select(v => Language.GetString(v.skillDef.skillNameToken)))}");
                }
                var skins = survivor.bodyPrefab.GetComponent<ModelLocator>().modelTransform.GetComponent<ModelSkinController>().skins;
                print($"  skins: {string.Join(", ", skins.Select(s => Language.GetString(s.nameToken) + (profile.HasUnlockable(s.unlockableDef) ? "" : " (locked)")))}");
            }
        }

        void Stage(string name)
        {
            AchievementManager.OnRunEnd();
            Engine.Clear();
            User = LocalUserManager.CreateLocalUser(User.userProfile);
            var floor = new GameObject("Floor") { layer = LayerIndex.world.intVal };
            floor.transform.position = new Vector3(0, -0.5f, 0);
            floor.AddComponent<BoxCollider>().size = new Vector3(2000, 1, 2000);
            var survivor = SurvivorCatalog.allSurvivorDefs.First();
            var masterObject = new GameObject("PlayerMaster");
            masterObject.AddComponent<NetworkIdentity>();
            masterObject.AddComponent<Inventory>();
            Master = masterObject.AddComponent<CharacterMaster>();
            Master.bodyPrefab = survivor.bodyPrefab;
            Master.teamIndex = TeamIndex.Player;
            Master.loadout = Loadout;
            User.cachedMasterController = masterObject.AddComponent<PlayerCharacterMasterController>();
            AchievementManager.OnRunStart(User);
            RoR2.Stage.Begin(name);
            Master.SpawnBody(new Vector3(0, 2, 0), Quaternion.identity);
        }

        public CharacterBody Monster(string name, Vector3 position, float health)
        {
            var monster = new GameObject(name);
            monster.transform.position = position;
            var body = monster.AddComponent<CharacterBody>();
            body.baseMaxHealth = health;
            body.baseDamage = 10;
            monster.AddComponent<HealthComponent>();
            monster.AddComponent<TeamComponent>().teamIndex = TeamIndex.Monster;
            var rigidbody = monster.AddComponent<Rigidbody>();
            rigidbody.useGravity = false;
            rigidbody.mass = 100;
            var hurtbox = new GameObject("HurtBox") { layer = LayerIndex.entityPrecise.intVal };
            hurtbox.transform.SetParent(monster.transform, false);
            hurtbox.AddComponent<SphereCollider>().radius = 1;
            hurtbox.AddComponent<HurtBox>();
            Engine.Report("spawn", $"{name} at {position}");
            return body;
        }

        void Minion()
        {
            var prefab = Engine.NewPrefab("Drone1Body");
            prefab.AddComponent<CharacterBody>().bodyFlags = CharacterBody.BodyFlags.Mechanical;
            prefab.AddComponent<HealthComponent>();
            prefab.AddComponent<TeamComponent>();
            var droneMaster = new GameObject("Drone1Master");
            droneMaster.AddComponent<NetworkIdentity>();
            var master = droneMaster.AddComponent<CharacterMaster>();
            master.bodyPrefab = prefab;
            master.teamIndex = TeamIndex.Player;
            master.SpawnBody(Body.transform.position + new Vector3(2, 1, 0), Quaternion.identity);
            droneMaster.AddComponent<MinionOwnership>().SetOwner(Master);
        }

        void Button(string name, bool down)
        {
            var bank = Body.inputBank;
            switch (name)
            {
                case "skill1": bank.skill1.PushState(down); break;
                case "skill2": bank.skill2.PushState(down); break;
                case "skill3": bank.skill3.PushState(down); break;
                case "skill4": bank.skill4.PushState(down); break;
                case "jump": bank.jump.PushState(down); break;
                case "sprint": bank.sprint.PushState(down); break;
                default: Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), name), down); return;
            }
            if (name.StartsWith("skill"))
            {
                User.currentNetworkUser.inputPlayer.SetButton(FirstSkillAction + name[5] - '1', down);
            }
        }

        void Interact()
        {
            var barrel = Engine.FindLive<BarrelInteraction>().OrderBy(b => Vector3.Distance(b.transform.position, Body.transform.position)).First();
            Body.GetComponent<Interactor>().AttemptInteraction(barrel.gameObject);
        }

        public CharacterBody SpawnMaster(string name)
        {
            var master = UnityEngine.Object.Instantiate(MasterCatalog.FindMasterPrefab(name)).GetComponent<CharacterMaster>();
            return master.SpawnBody(new Vector3(0, 2, 10), Quaternion.identity);
        }
    }
}
