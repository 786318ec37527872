/*
 * Holds sound event IDs as unsigned numbers for AkSoundEngine.PostEvent. The numbers must match
 * events in a loaded sound bank, or the post plays nothing.
 */
using UnityEngine;
using RoR2;
using BepInEx;
using UnityEngine.Networking;
using R2API;
using R2API.Utils;

namespace Aurelion
{
	/// <summary>
	/// The fields are static readonly rather than const, so callers read them at run time. They
	/// fall into two naming groups: short action names and Play_ names.
	/// </summary>
	internal class SFX
	{
		public static readonly uint Aurelion_eCast = 279715959U;

		public static readonly uint Aurelion_qCast = 473854051U;

		public static readonly uint Aurelion_eTakeOff = 859420398U;

		public static readonly uint Aurelion_passiveHit = 1180977623U;

		public static readonly uint Aurelion_rMis = 1373565814U;

		public static readonly uint Aurelion_baCast = 2933670555U;

		public static readonly uint Aurelion_baHit = 3051217457U;

		public static readonly uint Aurelion_qPop = 3133329731U;

		public static readonly uint Aurelion_qMis = 3163780695U;

		public static readonly uint Aurelion_qHit = 3230052361U;

		public static readonly uint Aurelion_eDeactiv = 3261323660U;

		public static readonly uint Aurelion_rCast = 3399776072U;

		public static readonly uint Aurelion_eMis = 3983811075U;

		public static readonly uint Aurelion_passiveHit_Minion = 3870911020U;

		/// <summary>
		/// The breath state posts this once on entry.
		/// </summary>
		public static readonly uint Play_Aurelion_Q_Cast = 18191789U;

		public static readonly uint Play_Aurelion_E_Cast = 118023233U;

		public static readonly uint Play_Aurelion_R_Cast = 252000928U;

		/// <summary>
		/// Unlike the one-shot casts, this event keeps playing until its playing ID is stopped,
		/// which the breath state does in OnExit.
		/// </summary>
		public static readonly uint Play_Aurelion_Q_Loop = 582150962U;

		public static readonly uint Play_Aurelion_Shockwave_Hit = 666477607U;

		public static readonly uint Play_Aurelion_R_Hit = 1089351328U;

		public static readonly uint Play_Aurelion_R_Emp_Hit = 1261588635U;

		public static readonly uint Play_Aurelion_Passive = 1702379699U;

		public static readonly uint Play_Aurelion_R_Override = 2220032213U;

		public static readonly uint Play_Aurelion_Q_Proc = 2231041168U;

		public static readonly uint Play_Aurelion_E_Loop = 2588622230U;

		public static readonly uint Play_Aurelion_R_Emp_Cast = 2597119233U;

		public static readonly uint Play_Aurelion_Q_End = 2954883775U;

		public static readonly uint Play_Aurelion_E_End = 3208469099U;

		public static readonly uint Play_Aurelion_E_Hit = 3224511195U;
	}
}
