// Stand-in for the game's projectiles (RoR2.Projectile) and their Start hook (On.RoR2.Projectile.ProjectileController): plain, only what the mod calls.
using UnityEngine;

namespace RoR2.Projectile
{
    public partial struct FireProjectileInfo
    {
        public GameObject projectilePrefab;
        public GameObject owner;
        public GameObject target;
        public Vector3 position;
        public Quaternion rotation;
        public float damage;
        public float force;
        public bool crit;
        public bool useFuseOverride;
        public bool useSpeedOverride;
        public DamageColorIndex damageColorIndex;
        public DamageType? damageTypeOverride;
        public ProcChainMask procChainMask;
    }

    public partial class ProjectileManager
    {
        public static readonly ProjectileManager instance = new ProjectileManager();

        /// <summary>
        /// The game's manager also uses the target, the fuse and speed override flags and
        /// procChainMask from this info. This stub never reads them. It also makes no network
        /// spawn; it only sets the owner and the damage fields and then reports the shot.
        /// </summary>
        public void FireProjectile(FireProjectileInfo fireProjectileInfo)
        {
            GameObject projectile = Object.Instantiate(fireProjectileInfo.projectilePrefab, fireProjectileInfo.position, fireProjectileInfo.rotation);
            ProjectileController controller = projectile.GetComponent<ProjectileController>();
            if (controller)
            {
                controller.owner = fireProjectileInfo.owner;
            }
            ProjectileDamage damage = projectile.GetComponent<ProjectileDamage>();
            if (damage)
            {
                damage.damage = fireProjectileInfo.damage;
                damage.crit = fireProjectileInfo.crit;
                damage.force = fireProjectileInfo.force;
                damage.damageColorIndex = fireProjectileInfo.damageColorIndex;
                damage.damageType = fireProjectileInfo.damageTypeOverride ?? damage.damageType;
            }
            string owner = fireProjectileInfo.owner ? fireProjectileInfo.owner.name : "nobody";
            Engine.Report("projectile", owner + " fired " + fireProjectileInfo.projectilePrefab.name);
        }
    }

    public partial class ProjectileController : MonoBehaviour
    {
        public GameObject owner;
        public GameObject ghostPrefab;
        public float procCoefficient = 1f;

        public ProjectileGhostController ghost { get; private set; }

        private void Start()
        {
            global::On.RoR2.Projectile.ProjectileController.Run(this);
        }

        internal void StartGhost()
        {
            if (ghostPrefab)
            {
                GameObject instance = Instantiate(ghostPrefab, transform.position, transform.rotation);
                ghost = instance.GetComponent<ProjectileGhostController>();
                if (!ghost)
                {
                    ghost = instance.AddComponent<ProjectileGhostController>();
                }
                ghost.authorityTransform = transform;
            }
        }

        private void OnDestroy()
        {
            if (ghost)
            {
                Destroy(ghost.gameObject);
            }
        }
    }

    public partial class ProjectileGhostController : MonoBehaviour
    {
        public Transform authorityTransform;

        private void Update()
        {
            if (authorityTransform)
            {
                transform.position = authorityTransform.position;
                transform.rotation = authorityTransform.rotation;
            }
        }
    }

    public partial class ProjectileDamage : MonoBehaviour
    {
        public float damage;
        public float force;
        public bool crit;
        public DamageType damageType;
        public DamageColorIndex damageColorIndex;
    }

    public partial class ProjectileSimple : MonoBehaviour
    {
        public float desiredForwardSpeed;
        public float lifetime = 5f;
        private float age;

        private void FixedUpdate()
        {
            Rigidbody rigidbody = GetComponent<Rigidbody>();
            if (!rigidbody)
            {
                transform.position += transform.forward * desiredForwardSpeed * Time.fixedDeltaTime;
            }
            else if (!rigidbody.isKinematic)
            {
                rigidbody.velocity = transform.forward * desiredForwardSpeed;
            }
            age += Time.fixedDeltaTime;
            if (lifetime > 0f && age >= lifetime)
            {
                Destroy(gameObject);
            }
        }
    }

    public partial class ProjectileExplosion : MonoBehaviour
    {
        public float blastRadius;
        public float blastDamageCoefficient = 1f;
        public float blastProcCoefficient = 1f;
        public BlastAttack.FalloffModel falloffModel;
        public GameObject explosionEffect;

        public void Detonate()
        {
            DetonateServer();
            Destroy(gameObject);
        }

        public void DetonateServer()
        {
            ProjectileController controller = GetComponent<ProjectileController>();
            ProjectileDamage projectileDamage = GetComponent<ProjectileDamage>();
            GameObject owner = controller ? controller.owner : null;
            EffectManager.SpawnEffect(explosionEffect, new EffectData { origin = transform.position, scale = blastRadius }, true);
            new BlastAttack
            {
                attacker = owner,
                inflictor = gameObject,
                teamIndex = TeamComponent.Of(owner),
                position = transform.position,
                radius = blastRadius,
                baseDamage = projectileDamage.damage * blastDamageCoefficient,
                baseForce = projectileDamage.force,
                crit = projectileDamage.crit,
                damageType = projectileDamage.damageType,
                damageColorIndex = projectileDamage.damageColorIndex,
                procCoefficient = blastProcCoefficient * (controller ? controller.procCoefficient : 1f),
                falloffModel = falloffModel
            }.Fire();
        }
    }

    public partial class ProjectileImpactExplosion : ProjectileExplosion
    {
        public float lifetime;
        public bool destroyOnEnemy;
        public bool destroyOnWorld;
        public GameObject impactEffect;
        private float age;

        private void FixedUpdate()
        {
            age += Time.fixedDeltaTime;
            if (lifetime > 0f && age >= lifetime)
            {
                Detonate();
                return;
            }
            if (!destroyOnEnemy && !destroyOnWorld)
            {
                return;
            }
            ProjectileController controller = GetComponent<ProjectileController>();
            TeamIndex team = TeamComponent.Of(controller ? controller.owner : null);
            // Impacts are found by checking a sphere of radius 0.5 around the projectile on every
            // physics step. The game's projectiles react to collision events instead, so a fast
            // projectile here can pass through a thin target between two steps.
            foreach (Collider collider in Physics.OverlapSphere(transform.position, 0.5f, LayerIndex.entityPrecise.mask | LayerIndex.world.mask))
            {
                HurtBox hurtBox = HurtBox.Of(collider);
                if (hurtBox ? destroyOnEnemy && hurtBox.team != team : destroyOnWorld && collider.gameObject.layer == LayerIndex.world.intVal)
                {
                    EffectManager.SpawnEffect(impactEffect, new EffectData { origin = transform.position }, true);
                    Detonate();
                    return;
                }
            }
        }
    }
}

namespace On.RoR2.Projectile
{
    public static partial class ProjectileController
    {
        public delegate void orig_Start(global::RoR2.Projectile.ProjectileController self);

        public delegate void hook_Start(orig_Start orig, global::RoR2.Projectile.ProjectileController self);

        private static readonly System.Collections.Generic.List<hook_Start> hooks = new System.Collections.Generic.List<hook_Start>();

        public static event hook_Start Start
        {
            add => hooks.Add(value);
            remove => hooks.Remove(value);
        }

        internal static void Run(global::RoR2.Projectile.ProjectileController self)
        {
            orig_Start call = s => s.StartGhost();
            foreach (hook_Start hook in hooks)
            {
                orig_Start next = call;
                call = s => hook(next, s);
            }
            call(self);
        }
    }
}
