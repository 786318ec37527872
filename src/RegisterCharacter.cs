using R2API;
using RoR2;
using UnityEngine;

namespace Aurelion
{
    public partial class Aurelion
    {
        /// <summary>
        /// Sets up the skills, then lists the survivor with a display copy of its model. The
        /// survivor stays locked until the "Broken Shackles" unlockable is earned.
        /// </summary>
        private void RegisterCharacter()
        {
            SkillSetup();

            characterDisplay = Utils.NewDisplayModel(characterPrefab.GetComponent<ModelLocator>().modelTransform.gameObject, "AurelionSolDisplay");

            LanguageAPI.Add("AURELION_NAME", "Aurelion Sol");
            LanguageAPI.Add("AURELION_SUBTITLE", "The Star Forger");
            LanguageAPI.Add("AURELION_DESCRIPTION", "Aurelion Sol is a flying celestial dragon who breathes starfire, forges stars and calls down comets.");
            LanguageAPI.Add("AURELION_INTERACTABLE_NAME", "Shackled Star Forger");

            SurvivorDef survivorDef = ScriptableObject.CreateInstance<SurvivorDef>();
            survivorDef.cachedName = "AurelionSol";
            survivorDef.bodyPrefab = characterPrefab;
            survivorDef.displayPrefab = characterDisplay;
            survivorDef.displayNameToken = "AURELION_NAME";
            survivorDef.descriptionToken = "AURELION_DESCRIPTION";
            survivorDef.primaryColor = characterColor;
            survivorDef.unlockableDef = Achievements.aurelionUnlockDef;
            ContentAddition.AddSurvivorDef(survivorDef);
        }
    }
}
