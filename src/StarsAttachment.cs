/*
 * Extends the passive behaviour with a stars visual for owners without the stardust variant. On
 * each physics step the base logic runs first, then a StarsController is spawned once and given
 * the body. Every frame and physics step, the controller is moved to the body's feet and given the
 * current toggle state. The object with authority flips the toggle by key or the Special button,
 * through a Command that the server relays as a ClientRpc.
 */
using UnityEngine;
using RoR2;
using UnityEngine.Networking;
using RoR2.UI;
using R2API.Networking;
using R2API.Networking.Interfaces;
using Rewired;

namespace Aurelion
{
	class StarsAttachment : AurelionPassiveBehaviour
	{
		public StarsController controller;
		public Rewired.Player player;
		public bool toggle = true;
		public void OnEnable()
        {
            // Input comes from the first local user's Rewired player, read once on enable.
            LocalUser user = LocalUserManager.GetFirstLocalUser();
            NetworkUser networkUser = user?.currentNetworkUser;
            if (networkUser && networkUser.inputPlayer != null)
            {
                player = networkUser.inputPlayer;
            }
        }

		void Update()
		{
			// Input is read only by the object with authority, and not while the game is paused.
			if (controller && !PauseScreenController.paused && body && Util.HasEffectiveAuthority(body.networkIdentity) && (Input.GetKeyDown(Aurelion.KeyToggle.Value) || (player != null && player.GetButtonDown((int)Actions.Special))))
            {
				CmdToggle();
			}
			UpdatePosition();
		}

		[Command]
		public void CmdToggle()
		{
			// The server relays the flip to the clients, and each one inverts its own toggle.
			RpcToggle();
		}

		[ClientRpc]
		public void RpcToggle()
		{
			toggle = !toggle;
		}

		private void UpdatePosition()
        {
			if (!body || !controller)
            {
				return;
            }
			controller.transform.position = body.footPosition;
			controller.toggle = toggle;
		}

		protected override void FixedUpdate()
		{
            // Runs the stardust buff and special override logic before the stars handling.
            base.FixedUpdate();
			if (body && !hasStardust)
            {
				if (!controller && body && !hasStardust)
				{
					controller = Instantiate(Prefabs.aurelionStars).GetComponent<StarsController>();
					controller.body = body;
				}
			}
			UpdatePosition();
		}
	}
}
