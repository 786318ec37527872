/*
 * A gravity-sphere projectile that sizes its blast radius, pull radius and scale from the owner's
 * star count, then detonates repeatedly until it is disabled. Start registers with
 * InstanceTracker, starts a looping sound and reads the owner's AurelionPassiveBehaviour from the
 * ProjectileController. It applies the grav buff once and detonates on the server right away. Each
 * physics step refreshes the buff on targets that RadialForce finds, and every 0.25 s it plays a
 * hit sound and detonates again on the server. OnDisable unregisters the sphere, stops the loop
 * and plays an end sound.
 */
using System.Collections.Generic;
using RoR2;
using RoR2.Projectile;
using UnityEngine;
using UnityEngine.Networking;

namespace Aurelion
{
	class AurelionGravSphereBehaviour : MonoBehaviour
	{
        private ProjectileController projectile;
        private ProjectileExplosion explosion;
        private AurelionPassiveBehaviour collector;
        private RadialForce radialForce;
        public GameObject owner;
        private float stopwatch;
        /// <summary>
        /// Playing ID of the loop sound, kept so OnDisable can stop that exact instance.
        /// </summary>
        private uint ID;
        void Start()
        {
            InstanceTracker.Add(this);
            ID = AkSoundEngine.PostEvent(SFX.Play_Aurelion_E_Loop, gameObject);
            projectile = GetComponent<ProjectileController>();
            if (projectile && projectile.owner)
            {
                owner = projectile.owner;
                collector = owner.GetComponent<AurelionPassiveBehaviour>();
            }
            radialForce = GetComponent<RadialForce>();
            ApplyDebuff();
            explosion = GetComponent<ProjectileExplosion>();
            // For example, 200 stars give 10 + 10 = 20; the clamp only keeps the bonus from going
            // below zero.
            explosion.blastRadius = 10f + Mathf.Clamp(collector.starCount * 0.05f, 0f, float.MaxValue);
            radialForce.radius = explosion.blastRadius;
            // The visual scale is set to the same number as the blast radius, so it follows the
            // star count.
            transform.localScale = Vector3.one * explosion.blastRadius;
            if (explosion && NetworkServer.active)
            {
                explosion.DetonateServer();
            }
        }

        void FixedUpdate()
        {
            stopwatch += Time.fixedDeltaTime;
            if (explosion && collector && radialForce)
            {
                ApplyDebuff();
                // Resetting to zero rather than subtracting drops any overshoot, so each cycle
                // starts fresh after at least 0.25 s.
                if (stopwatch >= .25f)
                {
                    stopwatch = 0f;
                    AkSoundEngine.PostEvent(SFX.Play_Aurelion_E_Hit, gameObject);
                    if (NetworkServer.active)
                    {
                        explosion.DetonateServer();
                    }
                }
            }
        }

        void ApplyDebuff()
        {
            if (!radialForce) return;
            List<HurtBox> hurtBoxes = HG.CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
            radialForce.SearchForTargets(hurtBoxes);
            foreach (HurtBox hurtBox in hurtBoxes)
            {
                if (hurtBox.healthComponent && hurtBox.healthComponent.body && NetworkServer.active)
                {
                    // The 0.3 s buff is renewed every physics step, so it runs out shortly after a
                    // target leaves the radius or the sphere stops updating.
                    hurtBox.healthComponent.body.AddTimedBuff(Prefabs.grav, 0.3f);
                }
            }
            // The rented list goes back to the pool only after the loop has finished with it.
            HG.CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(hurtBoxes);
        }

        void OnDisable()
        {
            InstanceTracker.Remove(this);
            AkSoundEngine.StopPlayingID(ID);
            AkSoundEngine.PostEvent(SFX.Play_Aurelion_E_End, gameObject);
        }
    }
}
