// Stand-in for the game's content lookups (catalogs, LegacyResourcesAPI, Addressables) and the few game assets the mod loads by name: plain, built once with only what the mod reads.
using System;
using System.Collections.Generic;
using EntityStates;
using KinematicCharacterController;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public static partial class BodyCatalog
    {
        public static readonly List<GameObject> bodyPrefabs = new List<GameObject>();

        public static bool Register(GameObject bodyPrefab)
        {
            if (bodyPrefabs.Contains(bodyPrefab))
            {
                return false;
            }
            bodyPrefab.GetComponent<CharacterBody>().bodyIndex = (BodyIndex)bodyPrefabs.Count;
            bodyPrefabs.Add(bodyPrefab);
            return true;
        }

        public static BodyIndex FindBodyIndex(string bodyName) => (BodyIndex)bodyPrefabs.FindIndex(b => b.name == bodyName);

        public static GameObject GetBodyPrefab(BodyIndex bodyIndex) => (uint)bodyIndex < (uint)bodyPrefabs.Count ? bodyPrefabs[(int)bodyIndex] : null;
    }

    public static partial class MasterCatalog
    {
        public static readonly List<GameObject> masterPrefabs = new List<GameObject>();

        public static GameObject FindMasterPrefab(string name) => masterPrefabs.Find(m => m.name == name);
    }

    public static partial class SurvivorCatalog
    {
        public static readonly List<SurvivorDef> allSurvivorDefs = new List<SurvivorDef>();
    }

    public partial class SurvivorDef : ScriptableObject
    {
        public string cachedName, displayNameToken, descriptionToken;
        public GameObject bodyPrefab, displayPrefab;
        public Color primaryColor;
        public UnlockableDef unlockableDef;
    }

    public static partial class LegacyResourcesAPI
    {
        public static T Load<T>(string path) => GameContent.Load(path) is T asset ? asset : default;
    }

    internal static class GameContent
    {
        private static readonly Dictionary<string, object> cache = new Dictionary<string, object>();

        public static object Load(string key)
        {
            if (!cache.TryGetValue(key, out var asset))
            {
                cache[key] = asset = Build(key);
            }
            return asset;
        }

        private static object Build(string key)
        {
            switch (key)
            {
                case "Prefabs/CharacterBodies/CommandoBody":
                    return CommandoBody();
                case "Prefabs/CharacterMasters/CommandoMonsterMaster":
                    var master = Engine.NewPrefab("CommandoMonsterMaster");
                    master.AddComponent<NetworkIdentity>();
                    master.AddComponent<CharacterMaster>().teamIndex = TeamIndex.Monster;
                    master.AddComponent<Inventory>();
                    return master;
                case "RoR2/Base/UI/SimpleDotCrosshair.prefab":
                    return RendererPrefab("SimpleDotCrosshair");
                case "Materials/matHuntressFlashBright":
                case "Materials/matHuntressFlashExpanded":
                case "RoR2/Base/CrippleWard/matCrippleSphereIndicator.mat":
                    return NewMaterial(key);
                case "RoR2/Base/Croco/ccpCroco.asset":
                    return Named(ScriptableObject.CreateInstance<CharacterCameraParams>(), key);
                case "RoR2/Base/Shaders/HGUIOverbrighten.shader":
                    return Named(new Shader(), key);
            }
            return null;
        }

        public static GameObject RendererPrefab(string name)
        {
            var prefab = Engine.NewPrefab(name);
            prefab.AddComponent<MeshRenderer>();
            return prefab;
        }

        private static T Named<T>(T asset, string key) where T : UnityEngine.Object
        {
            asset.name = System.IO.Path.GetFileNameWithoutExtension(key);
            return asset;
        }

        private static Material NewMaterial(string key) => Named(new Material(Named(new Shader(), "HGStandard")), key);

        private static Transform Child(Transform parent, string name)
        {
            var child = new GameObject(name).transform;
            child.SetParent(parent);
            return child;
        }

        private static EntityStateMachine Machine(GameObject body, string name, Type initialState)
        {
            var machine = body.AddComponent<EntityStateMachine>();
            machine.customName = name;
            machine.initialStateType = new SerializableEntityStateType(initialState);
            machine.mainStateType = new SerializableEntityStateType(typeof(Idle));
            return machine;
        }

        private static GenericSkill Skill(GameObject body, string name)
        {
            var skillDef = ScriptableObject.CreateInstance<SkillDef>();
            skillDef.skillName = skillDef.skillNameToken = name;
            skillDef.activationState = new SerializableEntityStateType(typeof(Idle));
            skillDef.activationStateMachineName = "Weapon";
            var family = ScriptableObject.CreateInstance<SkillFamily>();
            family.variants = new[] { new SkillFamily.Variant { skillDef = skillDef } };
            var skill = body.AddComponent<GenericSkill>();
            skill._skillFamily = family;
            return skill;
        }

        private static GameObject CommandoBody()
        {
            var body = Engine.NewPrefab("CommandoBody");
            foreach (var type in new[] { typeof(NetworkIdentity), typeof(CharacterBody), typeof(CharacterDirection), typeof(CharacterMotor), typeof(InputBankTest), typeof(CameraTargetParams), typeof(ModelLocator), typeof(HealthComponent), typeof(TeamComponent), typeof(SfxLocator), typeof(Rigidbody), typeof(CapsuleCollider), typeof(KinematicCharacterMotor), typeof(Interactor), typeof(SkillLocator), typeof(CharacterDeathBehavior), typeof(NetworkStateMachine) })
            {
                body.AddComponent(type);
            }
            var bodyMachine = Machine(body, "Body", null);
            body.GetComponent<NetworkStateMachine>().stateMachines = new[] { bodyMachine, Machine(body, "Weapon", typeof(Idle)), Machine(body, "Slide", typeof(Idle)) };
            var death = body.GetComponent<CharacterDeathBehavior>();
            death.deathStateMachine = bodyMachine;
            death.deathState = new SerializableEntityStateType(typeof(GenericCharacterDeath));
            var skills = body.GetComponent<SkillLocator>();
            skills.primary = Skill(body, "FirePistol");
            skills.secondary = Skill(body, "FireFMJ");
            skills.utility = Skill(body, "Roll");
            skills.special = Skill(body, "Barrage");
            var modelBase = Child(body.transform, "ModelBase");
            var model = Child(modelBase, "mdlCommando");
            Child(body.transform, "CameraPivot");
            var characterBody = body.GetComponent<CharacterBody>();
            characterBody.aimOriginTransform = Child(body.transform, "AimOrigin");
            var characterModel = model.gameObject.AddComponent<CharacterModel>();
            characterModel.body = characterBody;
            characterModel.baseRendererInfos = new[] { new CharacterModel.RendererInfo { renderer = model.gameObject.AddComponent<SkinnedMeshRenderer>(), defaultMaterial = NewMaterial("matCommando") } };
            var modelLocator = body.GetComponent<ModelLocator>();
            modelLocator.modelTransform = model;
            modelLocator.modelBaseTransform = modelBase;
            return body;
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static partial class Addressables
    {
        /// <summary>
        /// The asset is looked up at once and stored in the handle, so WaitForCompletion never
        /// waits. A key the stub does not know gives a default Result rather than the failed
        /// operation Addressables reports for an invalid key. A key that is not a string throws on
        /// the cast.
        /// </summary>
        public static ResourceManagement.AsyncOperations.AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key) => new ResourceManagement.AsyncOperations.AsyncOperationHandle<TObject>(RoR2.GameContent.Load((string)key) is TObject asset ? asset : default);
    }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public partial struct AsyncOperationHandle<TObject>
    {
        public TObject Result;

        public AsyncOperationHandle(TObject result)
        {
            Result = result;
        }

        public TObject WaitForCompletion() => Result;
    }
}
