// Stand-in for the library's DamageAPI and RecalculateStatsAPI (R2API): a small working replacement, only what the mod calls.
using System;
using System.Collections.Generic;
using RoR2;

namespace R2API
{
    public static partial class DamageAPI
    {
        public enum ModdedDamageType
        {
        }

        private static int reserved;

        public static ModdedDamageType ReserveDamageType()
        {
            return (ModdedDamageType)(++reserved);
        }

        public static void AddModdedDamageType(this DamageInfo damageInfo, ModdedDamageType moddedDamageType)
        {
            damageInfo.moddedDamageTypes.Add(moddedDamageType);
        }

        public static bool HasModdedDamageType(this DamageInfo damageInfo, ModdedDamageType moddedDamageType)
        {
            return damageInfo.moddedDamageTypes.Contains(moddedDamageType);
        }
    }

    public static partial class RecalculateStatsAPI
    {
        public partial class StatHookEventArgs : EventArgs
        {
            public float damageMultAdd;
        }

        public delegate void StatHookEventHandler(CharacterBody sender, StatHookEventArgs args);

        public static event StatHookEventHandler GetStatCoefficients;

        internal static StatHookEventArgs GetArgs(CharacterBody body)
        {
            var args = new StatHookEventArgs();
            GetStatCoefficients?.Invoke(body, args);
            return args;
        }
    }
}

namespace RoR2
{
    public partial class DamageInfo
    {
        internal readonly HashSet<R2API.DamageAPI.ModdedDamageType> moddedDamageTypes = new HashSet<R2API.DamageAPI.ModdedDamageType>();
    }
}
