/*
 * Static helpers for building the character's assets: a one-box hitbox group, SkinDef info whose
 * renderer toggles follow a name substring, materials cloned from the Commando body's first
 * renderer material with chosen shader properties, and display-model clones with dithering turned
 * off. The helpers share no state, and each call loads or creates its own objects.
 */
using EntityStates;
using On;
using R2API;
using RoR2;
using RoR2.EntitlementManagement;
using System.Collections.Generic;
using UnityEngine;

namespace Aurelion
{
    class Utils
    {
        internal static void NewStarHitbox(Transform parent)
        {
            // Each call adds a new child and a new HitBoxGroup named "Sphere" to the parent, so
            // calling it twice leaves two groups.
            var hitbox = new GameObject("SphereHitbox");
            hitbox.transform.SetParent(parent);
            hitbox.transform.localPosition = Vector3.zero;
            hitbox.transform.localRotation = Quaternion.identity;
            // The box sits on the parent's origin, stretched to 2 on the local y axis and 0.85 on
            // x and z.
            hitbox.transform.localScale = new Vector3(0.85f, 2f, 0.85f);

            var boxGroup = parent.gameObject.AddComponent<HitBoxGroup>();
            var box = hitbox.AddComponent<HitBox>();
            hitbox.layer = LayerIndex.projectile.intVal;
            boxGroup.hitBoxes = new HitBox[1] { box };
            boxGroup.groupName = "Sphere";
        }

        internal static LoadoutAPI.SkinDefInfo CreateNewSkinDefInfo(Renderer[] childList, GameObject rootObject, string skinName, string objectToEnable, CharacterModel.RendererInfo[] rendererInfos)
        {
            var skinDefInfo = new LoadoutAPI.SkinDefInfo();
            skinDefInfo.BaseSkins = System.Array.Empty<SkinDef>();
            skinDefInfo.MinionSkinReplacements = new SkinDef.MinionSkinReplacement[0];
            skinDefInfo.ProjectileGhostReplacements = new SkinDef.ProjectileGhostReplacement[0];

            List<SkinDef.GameObjectActivation> gameObjectActivations = new List<SkinDef.GameObjectActivation>();

            foreach (Renderer child in childList)
            {
                // A renderer is switched on only if its name contains objectToEnable, a
                // case-sensitive substring test. With "Gold", "BodyGold" is enabled and "Body" is
                // disabled.
                bool shouldEnable = child.name.Contains(objectToEnable);
                gameObjectActivations.Add(
                     new SkinDef.GameObjectActivation()
                     {
                         gameObject = child.gameObject,
                         shouldActivate = shouldEnable
                     });
            }

            skinDefInfo.GameObjectActivations = gameObjectActivations.ToArray();
            // The icon is the bundle sprite named "portrait" followed by the same substring. The
            // skin name doubles as its name token, and no unlockable is attached.
            skinDefInfo.Icon = Assets.MainAssetBundle.LoadAsset<Sprite>("portrait" + objectToEnable);
            skinDefInfo.MeshReplacements = new SkinDef.MeshReplacement[0];
            skinDefInfo.Name = skinName;
            skinDefInfo.NameToken = skinName;
            skinDefInfo.RendererInfos = rendererInfos;
            skinDefInfo.RootObject = rootObject;
            skinDefInfo.UnlockableDef = null;

            return skinDefInfo;
        }

        public static Material InstantiateMaterial(Texture tex)
        {
            // Cloning the Commando material gives the result that material's shader, and because
            // the result is a new instance, the changes below leave the Commando body alone. This
            // overload sets a white tint, zero emission with no emission map, and normal strength
            // 1 with no normal map.
            var result = UnityEngine.Object.Instantiate(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
            if (result)
            {
                result.SetColor("_Color", Color.white);
                result.SetTexture("_MainTex", tex);
                result.SetColor("_EmColor", Color.black);
                result.SetFloat("_EmPower", 0);
                result.SetTexture("_EmTex", null);
                result.SetFloat("_NormalStrength", 1);
                result.SetTexture("_NormalTex", null);
            }
            return result;
        }

        public static Material InstantiateMaterial(Color color, Texture tex, Color emColor, float emPower, Texture emTex, float normStr, Texture normTex)
        {
            // Same clone as the single-texture overload, with every shader property taken from the
            // arguments.
            var result = UnityEngine.Object.Instantiate(LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterBodies/CommandoBody").GetComponentInChildren<CharacterModel>().baseRendererInfos[0].defaultMaterial);
            if (result)
            {
                result.SetColor("_Color", color);
                result.SetTexture("_MainTex", tex);
                result.SetColor("_EmColor", emColor);
                result.SetFloat("_EmPower", emPower);
                result.SetTexture("_EmTex", emTex);
                result.SetFloat("_NormalStrength", normStr);
                result.SetTexture("_NormalTex", normTex);
            }
            return result;
        }

        public static GameObject NewDisplayModel(GameObject model, string name)
        {
            // The clone is made without network registration.
            var result = R2API.PrefabAPI.InstantiateClone(model, name, false);
            var characterModel = result.GetComponentInChildren<CharacterModel>();

            CharacterModel.RendererInfo[] baseRendererInfos = characterModel.baseRendererInfos;
            for (int i = 0; i < baseRendererInfos.Length; i++)
            {
                CharacterModel.RendererInfo rendererInfo = baseRendererInfos[i];
                // RendererInfo is a struct, so the loop variable is a copy, but defaultMaterial
                // still refers to the same Material object. The keyword is therefore disabled on
                // that material itself.
                if (rendererInfo.defaultMaterial && rendererInfo.defaultMaterial.IsKeywordEnabled("DITHER"))
                {
                    rendererInfo.defaultMaterial.DisableKeyword("DITHER");
                }
            }

            return result;
        }

    }
}
