// Stand-in for the game's users, language, unlocks, achievements, stages, minion groups and barrels: plain, only what the mod calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RoR2.Achievements;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public partial class Language
    {
        public static readonly Dictionary<string, string> strings = new Dictionary<string, string> { ["UNLOCKED_FORMAT"] = "{0}: {1}" };

        public static string GetString(string token) => strings.TryGetValue(token, out var text) ? text : token;

        public static string GetStringFormatted(string token, params object[] args) => string.Format(GetString(token), args);
    }

    public partial class UnlockableDef : ScriptableObject
    {
        public string cachedName;
        public Func<string> getHowToUnlockString, getUnlockedString;
        public Sprite achievementIcon;
        public int sortScore;
        public bool hidden;
    }

    public partial class UserProfile
    {
        public readonly HashSet<string> unlocks = new HashSet<string>();

        public bool HasUnlockable(UnlockableDef def) => !def || unlocks.Contains(def.cachedName);

        public void AddUnlock(string cachedName)
        {
            if (unlocks.Add(cachedName))
            {
                Engine.Report("unlock", cachedName);
            }
        }
    }

    public partial class LocalUser
    {
        public UserProfile userProfile;
        public NetworkUser currentNetworkUser;
        public PlayerCharacterMasterController cachedMasterController;

        public CharacterBody cachedBody => cachedMasterController && cachedMasterController.master ? cachedMasterController.master.GetBody() : null;
    }

    public static partial class LocalUserManager
    {
        private static LocalUser first;

        public static LocalUser GetFirstLocalUser() => first;

        public static LocalUser CreateLocalUser(UserProfile profile = null)
        {
            first = new LocalUser { userProfile = profile ?? new UserProfile() };
            first.currentNetworkUser = new GameObject("NetworkUser").AddComponent<NetworkUser>();
            return first;
        }
    }

    public partial class NetworkUser : MonoBehaviour
    {
        public Rewired.Player inputPlayer = new Rewired.Player();
    }

    public partial class PlayerCharacterMasterController : MonoBehaviour
    {
        public CharacterMaster master => GetComponent<CharacterMaster>();
    }

    public enum DifficultyIndex
    {
        Easy,
        Normal,
        Hard
    }

    public partial class Run
    {
        public static event Action<DifficultyIndex> onRunCleared;

        public static void ClearGame(DifficultyIndex difficulty) => onRunCleared?.Invoke(difficulty);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class RegisterAchievementAttribute : Attribute
    {
        public string identifier, unlockableRewardIdentifier;
        public Type serverTrackerType;

        /// <summary>
        /// The prerequisite identifier is taken but dropped, so no achievement here waits for
        /// another one to be earned, unlike the game, which holds back an achievement until its
        /// prerequisite is granted.
        /// </summary>
        public RegisterAchievementAttribute(string identifier, string unlockableRewardIdentifier, string prerequisiteAchievementIdentifier, Type serverTrackerType = null)
        {
            this.identifier = identifier;
            this.unlockableRewardIdentifier = unlockableRewardIdentifier;
            this.serverTrackerType = serverTrackerType;
        }
    }

    public static partial class AchievementManager
    {
        public static readonly List<BaseAchievement> installed = new List<BaseAchievement>();

        public static void OnRunStart(LocalUser user)
        {
            OnRunEnd();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var type in types.Where(t => !t.IsAbstract && typeof(BaseAchievement).IsAssignableFrom(t)))
                {
                    var def = type.GetCustomAttribute<RegisterAchievementAttribute>(false);
                    if (def != null && !user.userProfile.unlocks.Contains(def.unlockableRewardIdentifier))
                    {
                        var achievement = (BaseAchievement)Activator.CreateInstance(type, true);
                        achievement.localUser = user;
                        achievement.achievementDef = def;
                        installed.Add(achievement);
                        achievement.OnInstall();
                    }
                }
            }
        }

        public static void OnRunEnd()
        {
            foreach (var achievement in installed)
            {
                achievement.OnUninstall();
            }
            installed.Clear();
        }
    }

    public partial class SceneDef : ScriptableObject
    {
        public string baseSceneName;
    }

    public partial class Stage : MonoBehaviour
    {
        public SceneDef sceneDef;

        public static event Action<Stage> onStageStartGlobal;

        public static Stage Begin(string sceneName)
        {
            var def = ScriptableObject.CreateInstance<SceneDef>();
            def.baseSceneName = sceneName;
            var stage = new GameObject("Stage").AddComponent<Stage>();
            stage.sceneDef = def;
            onStageStartGlobal?.Invoke(stage);
            return stage;
        }
    }

    public partial class MinionOwnership : MonoBehaviour
    {
        [NonSerialized]
        public MinionGroup group;

        public static event Action<MinionOwnership> onMinionGroupChangedGlobal;

        public void SetOwner(CharacterMaster owner)
        {
            group?.members.Remove(this);
            group = MinionGroup.FindGroup(owner.netId);
            if (group == null)
            {
                MinionGroup.groups.Add(group = new MinionGroup { ownerId = owner.netId });
            }
            group.members.Add(this);
            onMinionGroupChangedGlobal?.Invoke(this);
        }

        private void OnDestroy()
        {
            group?.members.Remove(this);
        }

        public partial class MinionGroup
        {
            public static readonly List<MinionGroup> groups = new List<MinionGroup>();
            public NetworkInstanceId ownerId;
            public readonly List<MinionOwnership> members = new List<MinionOwnership>();

            public static MinionGroup FindGroup(NetworkInstanceId ownerId) => groups.Find(g => g.ownerId == ownerId);
        }
    }

    public partial class BarrelInteraction : MonoBehaviour
    {
        public string displayNameToken;
        public bool opened;

        public void OnInteractionBegin(Interactor activator)
        {
            // The innermost call only marks the barrel opened; the game's original method also
            // gives the reward and updates the networked opened state.
            On.RoR2.BarrelInteraction.orig_OnInteractionBegin call = (self, a) => self.opened = true;
            foreach (var hook in On.RoR2.BarrelInteraction.hooks)
            {
                var next = call;
                call = (self, a) => hook(next, self, a);
            }
            call(this, activator);
        }
    }

    public partial class Interactor
    {
        public void AttemptInteraction(GameObject target)
        {
            var barrel = target.GetComponentInParent<BarrelInteraction>();
            if (barrel && !barrel.opened)
            {
                barrel.OnInteractionBegin(this);
            }
        }
    }
}

namespace RoR2.Achievements
{
    public partial class BaseAchievement
    {
        public LocalUser localUser;
        public RegisterAchievementAttribute achievementDef;
        public BodyIndex requiredBodyIndex = BodyIndex.None;
        public BaseServerAchievement serverAchievement;
        public bool granted;

        public UserProfile userProfile => localUser.userProfile;

        protected bool meetsBodyRequirement => requiredBodyIndex == BodyIndex.None || (localUser.cachedBody && localUser.cachedBody.bodyIndex == requiredBodyIndex);

        public virtual BodyIndex LookUpRequiredBodyIndex() => BodyIndex.None;

        public virtual void OnInstall()
        {
            requiredBodyIndex = LookUpRequiredBodyIndex();
        }

        public virtual void OnUninstall()
        {
            SetServerTracked(false);
        }

        public void Grant()
        {
            if (granted)
            {
                return;
            }
            granted = true;
            Engine.Report("achievement", achievementDef.identifier + " granted");
            userProfile.AddUnlock(achievementDef.unlockableRewardIdentifier);
        }

        protected void SetServerTracked(bool shouldTrack)
        {
            if (shouldTrack == (serverAchievement != null))
            {
                return;
            }
            if (shouldTrack)
            {
                serverAchievement = (BaseServerAchievement)Activator.CreateInstance(achievementDef.serverTrackerType, true);
                serverAchievement.achievement = this;
                serverAchievement.OnInstall();
            }
            else
            {
                serverAchievement.OnUninstall();
                serverAchievement = null;
            }
        }
    }

    public partial class BasePerSurvivorClearGameMonsoonAchievement : BaseAchievement
    {
        public override void OnInstall()
        {
            base.OnInstall();
            Run.onRunCleared += OnRunCleared;
        }

        public override void OnUninstall()
        {
            Run.onRunCleared -= OnRunCleared;
            base.OnUninstall();
        }

        private void OnRunCleared(DifficultyIndex difficulty)
        {
            if (difficulty == DifficultyIndex.Hard && meetsBodyRequirement)
            {
                Grant();
            }
        }
    }

    public partial class BaseServerAchievement
    {
        public BaseAchievement achievement;

        public virtual void OnInstall()
        {
        }

        public virtual void OnUninstall()
        {
        }

        public void Grant() => achievement.Grant();
    }
}

namespace RoR2.UI
{
    public partial class PauseScreenController
    {
        public static bool paused;
    }
}

namespace On.RoR2
{
    public static partial class BarrelInteraction
    {
        public delegate void orig_OnInteractionBegin(global::RoR2.BarrelInteraction self, global::RoR2.Interactor activator);

        public delegate void hook_OnInteractionBegin(orig_OnInteractionBegin orig, global::RoR2.BarrelInteraction self, global::RoR2.Interactor activator);

        internal static readonly List<hook_OnInteractionBegin> hooks = new List<hook_OnInteractionBegin>();

        public static event hook_OnInteractionBegin OnInteractionBegin
        {
            add => hooks.Add(value);
            remove => hooks.Remove(value);
        }
    }
}
