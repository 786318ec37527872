// Stand-in for the game's bodies, damage, teams, buffs, items and hit searches (RoR2) and the TakeDamage hook (On.RoR2.HealthComponent): plain, only what the mod calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public enum TeamIndex
    {
        None = -1,
        Neutral,
        Player,
        Monster
    }

    public enum BuffIndex
    {
        None = -1
    }

    public enum ItemIndex
    {
        None = -1
    }

    public enum BodyIndex
    {
        None = -1
    }

    public enum ItemTier
    {
        Tier1,
        Tier2,
        Tier3,
        Lunar,
        Boss,
        NoTier
    }

    public enum HullClassification
    {
        Human,
        Golem,
        BeetleQueen
    }

    public enum AttackerFiltering
    {
        Default,
        NeverHitSelf
    }

    public enum DamageColorIndex
    {
        Default,
        Luminous
    }

    [Flags]
    public enum DamageType
    {
        Generic = 0,
        BypassArmor = 2,
        SlowOnHit = 8,
        Stun1s = 32,
        IgniteOnHit = 128,
        PercentIgniteOnHit = 8192,
        BypassBlock = 65536,
        BonusToLowHealth = 262144
    }

    public partial struct ProcChainMask
    {
    }

    public partial struct TeamMask
    {
        private int a;

        public static TeamMask GetEnemyTeams(TeamIndex teamIndex)
        {
            return new TeamMask { a = 7 & ~(1 << (int)teamIndex) };
        }

        public bool HasTeam(TeamIndex teamIndex)
        {
            return teamIndex >= 0 && (a & 1 << (int)teamIndex) != 0;
        }
    }

    public partial struct LayerIndex
    {
        public static readonly LayerIndex world = new LayerIndex(11);
        public static readonly LayerIndex projectile = new LayerIndex(13);
        public static readonly LayerIndex entityPrecise = new LayerIndex(22);

        private LayerIndex(int value)
        {
            intVal = value;
        }

        public int intVal { get; }

        public LayerMask mask => new LayerMask { value = 1 << intVal };
    }

    public partial class BuffDef : ScriptableObject
    {
        public bool canStack;
        public bool isDebuff;
        public BuffIndex buffIndex = BuffIndex.None;
    }

    public partial class ItemDef : ScriptableObject
    {
        public ItemTier tier;
        public bool hidden;
        public ItemIndex itemIndex = ItemIndex.None;
    }

    public static partial class BuffCatalog
    {
        private static readonly List<BuffDef> defs = new List<BuffDef>();

        public static void Register(BuffDef buffDef)
        {
            buffDef.buffIndex = (BuffIndex)defs.Count;
            defs.Add(buffDef);
        }

        public static BuffDef GetBuffDef(BuffIndex buffIndex)
        {
            return defs[(int)buffIndex];
        }
    }

    public static partial class ItemCatalog
    {
        public static readonly List<ItemDef> items = new List<ItemDef>();

        public static void Register(ItemDef itemDef)
        {
            itemDef.itemIndex = (ItemIndex)items.Count;
            items.Add(itemDef);
        }
    }

    public partial class Inventory : MonoBehaviour
    {
        private readonly Dictionary<ItemIndex, int> items = new Dictionary<ItemIndex, int>();

        public int GetItemCount(ItemDef itemDef)
        {
            items.TryGetValue(itemDef.itemIndex, out int count);
            return count;
        }

        public void GiveItem(ItemDef itemDef, int count = 1)
        {
            int total = GetItemCount(itemDef) + count;
            items[itemDef.itemIndex] = total;
            Engine.Report("item", name + " " + itemDef.name + " x" + total);
        }
    }

    public partial class TeamComponent : MonoBehaviour
    {
        public TeamIndex teamIndex = TeamIndex.None;

        internal static TeamIndex Of(GameObject gameObject)
        {
            TeamComponent team = gameObject ? gameObject.GetComponent<TeamComponent>() : null;
            return team ? team.teamIndex : TeamIndex.None;
        }
    }

    public partial class CharacterBody : MonoBehaviour
    {
        [Flags]
        public enum BodyFlags
        {
            None = 0,
            Mechanical = 1,
            ImmuneToExecutes = 2
        }

        private class TimedBuff
        {
            public BuffIndex index;
            public float timer;
        }

        public string baseNameToken;
        public string subtitleNameToken;
        public BodyFlags bodyFlags;
        public Color bodyColor;
        public Texture portraitIcon;
        public GameObject preferredPodPrefab;
        public GameObject _defaultCrosshairPrefab;
        public GameObject currentVehicle;
        public Transform aimOriginTransform;
        public HullClassification hullClassification;
        public bool hideCrosshair;
        public bool isChampion;
        public bool rootMotionInMainState;
        public bool wasLucky;
        public float mainRootSpeed;
        public uint skinIndex;
        public BodyIndex bodyIndex = BodyIndex.None;
        public float level = 1f;
        public float baseMaxHealth, levelMaxHealth, baseRegen, levelRegen, baseMaxShield, levelMaxShield;
        public float baseMoveSpeed, levelMoveSpeed, baseAcceleration, baseJumpPower, levelJumpPower;
        public float baseDamage, levelDamage, baseAttackSpeed = 1f, levelAttackSpeed;
        public float baseCrit, levelCrit, baseArmor, levelArmor;
        public int baseJumpCount = 1;
        public float sprintingSpeedMultiplier = 1.45f;
        [NonSerialized] public CharacterMaster master;
        [NonSerialized] public float outOfCombatStopwatch;

        private readonly Dictionary<BuffIndex, int> buffs = new Dictionary<BuffIndex, int>();
        private readonly List<TimedBuff> timedBuffs = new List<TimedBuff>();
        private bool sprinting;
        private Inventory _inventory;
        private HealthComponent _healthComponent;
        private TeamComponent _teamComponent;
        private InputBankTest _inputBank;
        private SkillLocator _skillLocator;
        private Rigidbody _rigidbody;
        private ModelLocator _modelLocator;
        private NetworkIdentity _networkIdentity;

        public float damage { get; private set; }
        public float attackSpeed { get; private set; }
        public float moveSpeed { get; private set; }
        public float crit { get; private set; }
        public float maxHealth { get; private set; }

        private T Link<T>(ref T cached) where T : Component
        {
            return cached ? cached : (cached = GetComponent<T>());
        }

        public Inventory inventory { get => _inventory || !master ? Link(ref _inventory) : master.inventory; set => _inventory = value; }
        public HealthComponent healthComponent => Link(ref _healthComponent);
        public TeamComponent teamComponent => Link(ref _teamComponent);
        public InputBankTest inputBank => Link(ref _inputBank);
        public SkillLocator skillLocator => Link(ref _skillLocator);
        public Rigidbody rigidbody => Link(ref _rigidbody);
        public ModelLocator modelLocator => Link(ref _modelLocator);
        public NetworkIdentity networkIdentity => Link(ref _networkIdentity);

        public Vector3 corePosition => transform.position;

        public Vector3 aimOrigin => aimOriginTransform ? aimOriginTransform.position : corePosition;

        public Vector3 footPosition
        {
            get
            {
                CapsuleCollider capsule = GetComponent<CapsuleCollider>();
                return capsule ? transform.position + Vector3.down * capsule.radius : transform.position;
            }
        }

        public bool isSprinting
        {
            get => sprinting;
            set
            {
                if (sprinting != value)
                {
                    sprinting = value;
                    RecalculateStats();
                }
            }
        }

        private void Awake()
        {
            RecalculateStats();
        }

        private void Start()
        {
            RecalculateStats();
            if (healthComponent)
            {
                healthComponent.health = maxHealth;
            }
        }

        private void FixedUpdate()
        {
            outOfCombatStopwatch += Time.fixedDeltaTime;
            for (int i = timedBuffs.Count - 1; i >= 0; i--)
            {
                TimedBuff timed = timedBuffs[i];
                timed.timer -= Time.fixedDeltaTime;
                if (timed.timer <= 0f)
                {
                    timedBuffs.RemoveAt(i);
                    RemoveBuff(BuffCatalog.GetBuffDef(timed.index));
                }
            }
        }

        public void RecalculateStats()
        {
            // Of the RecalculateStatsAPI arguments, only damageMultAdd is read here. Items, most
            // buffs, armor, regen, shield and jumping are left out, though the game's
            // RecalculateStats folds all of these into the final stats.
            var args = R2API.RecalculateStatsAPI.GetArgs(this);
            float levels = level - 1f;
            damage = (baseDamage + levelDamage * levels) * (1f + args.damageMultAdd);
            attackSpeed = baseAttackSpeed + levelAttackSpeed * levels;
            moveSpeed = (baseMoveSpeed + levelMoveSpeed * levels) * (sprinting ? sprintingSpeedMultiplier : 1f);
            crit = baseCrit + levelCrit * levels;
            maxHealth = baseMaxHealth + levelMaxHealth * levels;
        }

        public bool RollCrit()
        {
            return Util.CheckRoll(crit);
        }

        public int GetBuffCount(BuffDef buffDef)
        {
            buffs.TryGetValue(buffDef.buffIndex, out int count);
            return count;
        }

        public bool HasBuff(BuffDef buffDef)
        {
            return GetBuffCount(buffDef) > 0;
        }

        public void SetBuffCount(BuffIndex buffType, int newCount)
        {
            buffs.TryGetValue(buffType, out int old);
            if (old == newCount)
            {
                return;
            }
            buffs[buffType] = newCount;
            Engine.Report("buff", name + " " + BuffCatalog.GetBuffDef(buffType).name + " x" + newCount);
            RecalculateStats();
        }

        public void AddBuff(BuffDef buffDef)
        {
            int count = GetBuffCount(buffDef);
            if (buffDef.canStack || count == 0)
            {
                SetBuffCount(buffDef.buffIndex, count + 1);
            }
        }

        public void RemoveBuff(BuffDef buffDef)
        {
            SetBuffCount(buffDef.buffIndex, Math.Max(0, GetBuffCount(buffDef) - 1));
        }

        public void AddTimedBuff(BuffDef buffDef, float duration)
        {
            TimedBuff existing = timedBuffs.Find(t => t.index == buffDef.buffIndex);
            if (!buffDef.canStack && existing != null)
            {
                existing.timer = Mathf.Max(existing.timer, duration);
                return;
            }
            timedBuffs.Add(new TimedBuff { index = buffDef.buffIndex, timer = duration });
            AddBuff(buffDef);
        }

        public void ClearTimedBuffs(BuffDef buffDef)
        {
            int removed = timedBuffs.RemoveAll(t => t.index == buffDef.buffIndex);
            SetBuffCount(buffDef.buffIndex, Math.Max(0, GetBuffCount(buffDef) - removed));
        }
    }

    public partial class DamageInfo
    {
        public float damage;
        public bool crit;
        public GameObject attacker;
        public GameObject inflictor;
        public Vector3 position;
        public Vector3 force;
        public ProcChainMask procChainMask;
        public float procCoefficient = 1f;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
    }

    public partial class DamageReport
    {
        public CharacterBody attackerBody;
        public CharacterBody victimBody;
        public DamageInfo damageInfo;
    }

    public partial class HealthComponent : MonoBehaviour
    {
        public CharacterBody body;
        public float health;
        public float shield;
        public float barrier;
        public float magnetiCharge;
        public float globalDeathEventChanceCoefficient = 1f;
        public bool dontShowHealthbar;
        private bool dead;

        public bool alive => !dead;

        private void Awake()
        {
            if (!body)
            {
                body = GetComponent<CharacterBody>();
            }
        }

        public void TakeDamage(DamageInfo damageInfo)
        {
            global::On.RoR2.HealthComponent.Run(this, damageInfo);
        }

        /// <summary>
        /// The stub subtracts damage (doubled on a crit) straight from health. Armor, shield,
        /// barrier and the other defences are skipped, though the game's HealthComponent applies
        /// them before health drops.
        /// </summary>
        internal void ApplyDamage(DamageInfo damageInfo)
        {
            if (dead)
            {
                return;
            }
            TakeDamageForce(damageInfo);
            float amount = damageInfo.crit ? damageInfo.damage * 2f : damageInfo.damage;
            health -= amount;
            string attacker = damageInfo.attacker ? damageInfo.attacker.name : "nobody";
            Engine.Report("damage", attacker + " hit " + name + " for " + amount.ToString("0.##", CultureInfo.InvariantCulture) + " (" + damageInfo.damageType + ")");
            if (health > 0f)
            {
                return;
            }
            dead = true;
            Engine.Report("death", name + " died (killed by " + attacker + ")");
            GlobalEventManager.RaiseDeath(new DamageReport
            {
                attackerBody = damageInfo.attacker ? damageInfo.attacker.GetComponent<CharacterBody>() : null,
                victimBody = body,
                damageInfo = damageInfo
            });
            Destroy(body ? body.gameObject : gameObject);
        }

        /// <summary>
        /// Both flags are ignored, and force only changes a Rigidbody's velocity. The game's
        /// version can also push a body through its character motor.
        /// </summary>
        public void TakeDamageForce(DamageInfo damageInfo, bool alwaysApply = false, bool disableAirControlUntilCollision = false)
        {
            Rigidbody rigidbody = body ? body.rigidbody : null;
            if (rigidbody)
            {
                rigidbody.velocity += damageInfo.force / rigidbody.mass;
            }
        }
    }

    public partial class GlobalEventManager
    {
        public static readonly GlobalEventManager instance = new GlobalEventManager();

        public static event Action<DamageReport> onCharacterDeathGlobal;

        internal static void RaiseDeath(DamageReport damageReport)
        {
            onCharacterDeathGlobal?.Invoke(damageReport);
        }

        /// <summary>
        /// Empty in this stub, so a hit triggers no on-hit item effects; the game's
        /// GlobalEventManager runs item procs and similar effects from this method.
        /// </summary>
        public void OnHitEnemy(DamageInfo damageInfo, GameObject victim)
        {
        }

        public void OnHitAll(DamageInfo damageInfo, GameObject hitObject)
        {
        }
    }

    public partial class HitBox : MonoBehaviour
    {
    }

    public partial class HitBoxGroup : MonoBehaviour
    {
        public string groupName;
        public HitBox[] hitBoxes;
    }

    public partial class HurtBox : MonoBehaviour
    {
        public enum DamageModifier
        {
            Normal
        }

        public HealthComponent healthComponent;
        public HurtBoxGroup hurtBoxGroup;
        public TeamIndex teamIndex = TeamIndex.None;
        public bool isBullseye;
        public DamageModifier damageModifier;
        public short indexInGroup;

        internal TeamIndex team
        {
            get
            {
                CharacterBody body = healthComponent ? healthComponent.body : null;
                TeamComponent teamComponent = body ? body.teamComponent : null;
                return teamComponent ? teamComponent.teamIndex : teamIndex;
            }
        }

        private void Awake()
        {
            if (!healthComponent)
            {
                healthComponent = GetComponentInParent<HealthComponent>();
            }
        }

        internal static HurtBox Of(Collider collider)
        {
            HurtBox hurtBox = collider.GetComponent<HurtBox>();
            return hurtBox && hurtBox.healthComponent ? hurtBox : null;
        }
    }

    public partial class HurtBoxGroup : MonoBehaviour
    {
        public HurtBox[] hurtBoxes;
        public HurtBox mainHurtBox;
        public int bullseyeCount;
    }

    public partial class EffectData
    {
        public Vector3 origin;
        public float scale = 1f;
    }

    public static partial class EffectManager
    {
        /// <summary>
        /// Nothing is spawned and transmit is ignored; the effect is only reported by name and
        /// origin. The game's EffectManager instantiates the effect prefab and can send it to
        /// clients.
        /// </summary>
        public static void SpawnEffect(GameObject effectPrefab, EffectData effectData, bool transmit)
        {
            if (effectPrefab)
            {
                Engine.Report("effect", effectPrefab.name + " at " + effectData.origin);
            }
        }

        public static void SimpleMuzzleFlash(GameObject effectPrefab, GameObject obj, string muzzleName, bool transmit)
        {
            ChildLocator locator = obj.GetComponentInChildren<ChildLocator>();
            Transform muzzle = locator ? locator.FindChild(muzzleName) : null;
            SpawnEffect(effectPrefab, new EffectData { origin = muzzle ? muzzle.position : obj.transform.position }, transmit);
        }
    }

    public static partial class Util
    {
        private static uint soundId;

        /// <summary>
        /// Any existing object counts as having authority here, so both overloads are true for
        /// every live object. The game checks network authority instead.
        /// </summary>
        public static bool HasEffectiveAuthority(GameObject gameObject)
        {
            return gameObject;
        }

        public static bool HasEffectiveAuthority(NetworkIdentity networkIdentity)
        {
            return networkIdentity;
        }

        /// <summary>
        /// No sound plays and the attack speed argument is ignored. The call only reports the sound
        /// string and returns an ever-increasing id, unlike the game, which plays the sound through
        /// its audio engine.
        /// </summary>
        public static uint PlayAttackSpeedSound(string soundString, GameObject gameObject, float attackSpeedStat)
        {
            Engine.Report("sound", soundString + " " + gameObject.name);
            return ++soundId;
        }

        public static Quaternion QuaternionSafeLookRotation(Vector3 forward)
        {
            return forward == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(forward);
        }

        public static Quaternion QuaternionSafeLookRotation(Vector3 forward, Vector3 upwards)
        {
            return forward == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(forward, upwards);
        }

        public static Vector2 Vector3XZToVector2XY(Vector3 vector3)
        {
            return new Vector2(vector3.x, vector3.z);
        }

        public static bool CheckRoll(float percent)
        {
            return percent > 0f && UnityEngine.Random.Range(0f, 100f) < percent;
        }
    }

    public static partial class InstanceTracker
    {
        private static class Store<T>
        {
            public static readonly List<T> list = new List<T>();
        }

        public static void Add<T>(T instance)
        {
            Store<T>.list.Add(instance);
        }

        public static void Remove<T>(T instance)
        {
            Store<T>.list.Remove(instance);
        }

        public static List<T> GetInstancesList<T>()
        {
            return Store<T>.list;
        }
    }

    public partial class OverlapAttack
    {
        public GameObject attacker;
        public GameObject inflictor;
        public GameObject hitEffectPrefab;
        public float damage;
        public float procCoefficient = 1f;
        public bool isCrit;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
        public Vector3 forceVector;
        public ProcChainMask procChainMask;
        public TeamIndex teamIndex = TeamIndex.None;
        public HitBoxGroup hitBoxGroup;
        public int maximumOverlapTargets = 100;
        private readonly List<HealthComponent> struck = new List<HealthComponent>();

        public bool Fire(List<HurtBox> hitResults = null)
        {
            var hits = new List<HurtBox>();
            foreach (HitBox hitBox in hitBoxGroup.hitBoxes)
            {
                Transform box = hitBox.transform;
                foreach (Collider collider in Physics.OverlapBox(box.position, box.lossyScale * 0.5f, box.rotation, LayerIndex.entityPrecise.mask))
                {
                    HurtBox hurtBox = HurtBox.Of(collider);
                    if (hurtBox && hurtBox.team != teamIndex && !struck.Contains(hurtBox.healthComponent) && hits.Count < maximumOverlapTargets)
                    {
                        struck.Add(hurtBox.healthComponent);
                        hits.Add(hurtBox);
                    }
                }
            }
            foreach (HurtBox hurtBox in hits)
            {
                if (!hurtBox)
                {
                    continue;
                }
                Vector3 position = hurtBox.transform.position;
                hitResults?.Add(hurtBox);
                hurtBox.healthComponent.TakeDamage(new DamageInfo
                {
                    damage = damage,
                    crit = isCrit,
                    attacker = attacker,
                    inflictor = inflictor,
                    position = position,
                    force = forceVector,
                    procChainMask = procChainMask,
                    procCoefficient = procCoefficient,
                    damageType = damageType,
                    damageColorIndex = damageColorIndex
                });
                EffectManager.SpawnEffect(hitEffectPrefab, new EffectData { origin = position }, true);
            }
            return hits.Count > 0;
        }
    }

    public partial class BulletAttack
    {
        public enum FalloffModel
        {
            None,
            DefaultBullet
        }

        public struct BulletHit
        {
            public Vector3 point;
            public Vector3 direction;
            public Collider collider;
            public HurtBox hitHurtBox;
        }

        public delegate bool HitCallback(BulletAttack bulletAttack, ref BulletHit hitInfo);

        public static readonly HitCallback defaultHitCallback = DefaultHit;

        public GameObject owner;
        public GameObject weapon;
        public GameObject hitEffectPrefab;
        public GameObject tracerEffectPrefab;
        public Vector3 origin;
        public Vector3 aimVector;
        public float damage;
        public float force;
        public float procCoefficient = 1f;
        public float radius;
        public float maxDistance = 200f;
        public float minSpread;
        public float maxSpread;
        public uint bulletCount = 1;
        public bool isCrit;
        public bool smartCollision;
        public string muzzleName;
        public DamageType damageType;
        public FalloffModel falloffModel;
        public LayerMask stopperMask;
        public HitCallback hitCallback;

        /// <summary>
        /// Each call casts a single ray straight along aimVector. bulletCount, minSpread,
        /// maxSpread, falloffModel and smartCollision are ignored, whereas the game's BulletAttack
        /// fires bulletCount bullets spread between minSpread and maxSpread.
        /// </summary>
        public void Fire()
        {
            Vector3 direction = aimVector.normalized;
            Vector3 end = origin + direction * maxDistance;
            TeamIndex team = TeamComponent.Of(owner);
            foreach (RaycastHit hit in Physics.SphereCastAll(new Ray(origin, direction), radius, maxDistance, LayerIndex.entityPrecise.mask | stopperMask))
            {
                HurtBox hurtBox = HurtBox.Of(hit.collider);
                var info = new BulletHit { point = hit.point, direction = direction, collider = hit.collider, hitHurtBox = hurtBox };
                if (hurtBox ? hurtBox.team != team && (hitCallback ?? defaultHitCallback)(this, ref info) : hit.distance > 0f && Stops(hit.collider))
                {
                    end = hit.point;
                    break;
                }
            }
            EffectManager.SpawnEffect(tracerEffectPrefab, new EffectData { origin = end }, true);
        }

        private bool Stops(Collider collider) => (stopperMask & 1 << collider.gameObject.layer) != 0;

        private static bool DefaultHit(BulletAttack bulletAttack, ref BulletHit hitInfo)
        {
            hitInfo.hitHurtBox.healthComponent.TakeDamage(new DamageInfo
            {
                damage = bulletAttack.damage,
                crit = bulletAttack.isCrit,
                attacker = bulletAttack.owner,
                inflictor = bulletAttack.weapon,
                position = hitInfo.point,
                force = hitInfo.direction * bulletAttack.force,
                procCoefficient = bulletAttack.procCoefficient,
                damageType = bulletAttack.damageType
            });
            EffectManager.SpawnEffect(bulletAttack.hitEffectPrefab, new EffectData { origin = hitInfo.point }, true);
            return bulletAttack.Stops(hitInfo.collider);
        }
    }

    public partial class BlastAttack
    {
        public enum FalloffModel
        {
            None
        }

        public GameObject attacker;
        public GameObject inflictor;
        public Vector3 position;
        public float radius;
        public float baseDamage;
        public float baseForce;
        public float procCoefficient = 1f;
        public bool crit;
        public TeamIndex teamIndex = TeamIndex.None;
        public AttackerFiltering attackerFiltering;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
        public FalloffModel falloffModel;

        public void Fire()
        {
            var targets = new List<HurtBox>();
            foreach (Collider collider in Physics.OverlapSphere(position, radius, LayerIndex.entityPrecise.mask))
            {
                HurtBox hurtBox = HurtBox.Of(collider);
                if (hurtBox && hurtBox.team != teamIndex && !targets.Exists(t => t.healthComponent == hurtBox.healthComponent)
                    && !(attackerFiltering == AttackerFiltering.NeverHitSelf && hurtBox.healthComponent.gameObject == attacker))
                {
                    targets.Add(hurtBox);
                }
            }
            foreach (HurtBox hurtBox in targets)
            {
                if (hurtBox)
                {
                    Vector3 at = hurtBox.transform.position;
                    hurtBox.healthComponent.TakeDamage(new DamageInfo
                    {
                        damage = baseDamage,
                        crit = crit,
                        attacker = attacker,
                        inflictor = inflictor,
                        position = at,
                        force = (at - position).normalized * baseForce,
                        procCoefficient = procCoefficient,
                        damageType = damageType,
                        damageColorIndex = damageColorIndex
                    });
                }
            }
        }
    }

    public partial class SphereSearch
    {
        public Vector3 origin;
        public float radius;
        public LayerMask mask;
        private List<HurtBox> candidates = new List<HurtBox>();

        public SphereSearch RefreshCandidates()
        {
            candidates.Clear();
            foreach (Collider collider in Physics.OverlapSphere(origin, radius, mask))
            {
                HurtBox hurtBox = HurtBox.Of(collider);
                if (hurtBox)
                {
                    candidates.Add(hurtBox);
                }
            }
            return this;
        }

        public SphereSearch FilterCandidatesByHurtBoxTeam(TeamMask mask)
        {
            candidates.RemoveAll(h => !mask.HasTeam(h.team));
            return this;
        }

        public SphereSearch OrderCandidatesByDistance()
        {
            candidates.Sort((a, b) => Vector3.Distance(origin, a.transform.position).CompareTo(Vector3.Distance(origin, b.transform.position)));
            return this;
        }

        public SphereSearch FilterCandidatesByDistinctHurtBoxEntities()
        {
            var seen = new List<HealthComponent>();
            candidates.RemoveAll(h =>
            {
                if (seen.Contains(h.healthComponent))
                {
                    return true;
                }
                seen.Add(h.healthComponent);
                return false;
            });
            return this;
        }

        public HurtBox[] GetHurtBoxes()
        {
            return candidates.ToArray();
        }
    }

    public partial class RadialForce : MonoBehaviour
    {
        public float radius;
        public float forceMagnitude;
        public float damping;
        public float forceCoefficientAtEdge = 1f;
        private readonly List<HurtBox> targets = new List<HurtBox>();

        public void SearchForTargets(List<HurtBox> dest)
        {
            Projectile.ProjectileController controller = GetComponent<Projectile.ProjectileController>();
            dest.AddRange(new SphereSearch { origin = transform.position, radius = radius, mask = LayerIndex.entityPrecise.mask }
                .RefreshCandidates()
                .FilterCandidatesByHurtBoxTeam(TeamMask.GetEnemyTeams(TeamComponent.Of(controller ? controller.owner : null)))
                .FilterCandidatesByDistinctHurtBoxEntities()
                .GetHurtBoxes());
        }

        private void FixedUpdate()
        {
            targets.Clear();
            SearchForTargets(targets);
            float dt = Time.fixedDeltaTime;
            foreach (HurtBox hurtBox in targets)
            {
                CharacterBody body = hurtBox.healthComponent.body;
                if (!body)
                {
                    continue;
                }
                Vector3 offset = body.corePosition - transform.position;
                Vector3 force = offset.normalized * forceMagnitude * Mathf.Lerp(1f, forceCoefficientAtEdge, offset.magnitude / radius);
                Rigidbody rigidbody = body.rigidbody;
                if (rigidbody)
                {
                    rigidbody.velocity = rigidbody.velocity * (1f - damping * dt) + force / rigidbody.mass * dt;
                }
                else
                {
                    body.transform.position += force * dt * dt;
                }
            }
        }
    }
}

namespace On.RoR2
{
    public static partial class HealthComponent
    {
        public delegate void orig_TakeDamage(global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo);

        public delegate void hook_TakeDamage(orig_TakeDamage orig, global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo);

        private static readonly System.Collections.Generic.List<hook_TakeDamage> hooks = new System.Collections.Generic.List<hook_TakeDamage>();

        public static event hook_TakeDamage TakeDamage
        {
            add => hooks.Add(value);
            remove => hooks.Remove(value);
        }

        internal static void Run(global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo)
        {
            orig_TakeDamage call = (s, d) => s.ApplyDamage(d);
            foreach (hook_TakeDamage hook in hooks)
            {
                orig_TakeDamage next = call;
                call = (s, d) => hook(next, s, d);
            }
            call(self, damageInfo);
        }
    }
}
