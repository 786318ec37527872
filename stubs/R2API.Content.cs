// Stand-in for R2API's ContentAddition, PrefabAPI and LoadoutAPI: small working replacements that fill the game's catalogs.
using System;
using System.Collections.Generic;
using EntityStates;
using RoR2;
using RoR2.Skills;
using UnityEngine;
using UnityEngine.Networking;

namespace R2API
{
    public static partial class ContentAddition
    {
        public static readonly List<SkillDef> skillDefs = new List<SkillDef>();
        public static readonly List<SkillFamily> skillFamilies = new List<SkillFamily>();
        public static readonly List<Type> entityStates = new List<Type>();
        public static readonly List<UnlockableDef> unlockables = new List<UnlockableDef>();
        public static readonly List<GameObject> projectiles = new List<GameObject>(), effects = new List<GameObject>(), networkedObjects = new List<GameObject>();

        private static bool Add<T>(List<T> list, T item)
        {
            if (list.Contains(item))
            {
                return false;
            }
            list.Add(item);
            return true;
        }

        public static bool AddBody(GameObject bodyPrefab) => BodyCatalog.Register(bodyPrefab);

        public static bool AddMaster(GameObject masterPrefab) => Add(MasterCatalog.masterPrefabs, masterPrefab);

        public static bool AddSurvivorDef(SurvivorDef survivorDef) => Add(SurvivorCatalog.allSurvivorDefs, survivorDef);

        public static bool AddSkillDef(SkillDef skillDef) => Add(skillDefs, skillDef);

        public static bool AddSkillFamily(SkillFamily skillFamily) => Add(skillFamilies, skillFamily);

        public static bool AddUnlockableDef(UnlockableDef unlockableDef) => Add(unlockables, unlockableDef);

        public static bool AddProjectile(GameObject projectile) => Add(projectiles, projectile);

        public static bool AddEffect(GameObject effect) => Add(effects, effect);

        public static bool AddNetworkedObject(GameObject networkedObject) => Add(networkedObjects, networkedObject);

        public static SerializableEntityStateType AddEntityState<T>(out bool wasAdded) where T : EntityState
        {
            wasAdded = Add(entityStates, typeof(T));
            return new SerializableEntityStateType(typeof(T));
        }

        public static bool AddBuffDef(BuffDef buffDef)
        {
            BuffCatalog.Register(buffDef);
            return true;
        }

        public static bool AddItemDef(ItemDef itemDef)
        {
            ItemCatalog.Register(itemDef);
            return true;
        }
    }

    public static partial class PrefabAPI
    {
        public static GameObject InstantiateClone(GameObject g, string nameToSet, bool registerNetwork)
        {
            var clone = Engine.ClonePrefab(g, nameToSet);
            if (registerNetwork && !clone.GetComponent<NetworkIdentity>())
            {
                clone.AddComponent<NetworkIdentity>();
            }
            return clone;
        }
    }

    public static partial class LoadoutAPI
    {
        public partial struct SkinDefInfo
        {
            public SkinDef[] BaseSkins;
            public Sprite Icon;
            public string NameToken, Name;
            public UnlockableDef UnlockableDef;
            public GameObject RootObject;
            public CharacterModel.RendererInfo[] RendererInfos;
            public SkinDef.GameObjectActivation[] GameObjectActivations;
            public SkinDef.MeshReplacement[] MeshReplacements;
            public SkinDef.MinionSkinReplacement[] MinionSkinReplacements;
            public SkinDef.ProjectileGhostReplacement[] ProjectileGhostReplacements;
        }

        public static SkinDef CreateNewSkinDef(SkinDefInfo skin)
        {
            var skinDef = ScriptableObject.CreateInstance<SkinDef>();
            skinDef.name = skin.Name;
            skinDef.nameToken = skin.NameToken;
            skinDef.unlockableDef = skin.UnlockableDef;
            skinDef.rootObject = skin.RootObject;
            skinDef.rendererInfos = skin.RendererInfos;
            skinDef.gameObjectActivations = skin.GameObjectActivations;
            return skinDef;
        }
    }
}
