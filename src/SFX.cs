using UnityEngine;
using RoR2;
using BepInEx;
using UnityEngine.Networking;
using R2API;
using R2API.Utils;

namespace Aurelion
{
	// Token: 0x02000012 RID: 18
	internal class SFX
	{
		/// <summary>
		/// Holds Wwise event IDs passed to AkSoundEngine.PostEvent by the skill states. Each number
		/// must match the event ID in the loaded sound bank. A field can be renamed, but its value
		/// must stay as it is. Every member is static, so no instance is ever needed.
		/// </summary>
		public SFX()
		{
		}

		// Token: 0x04000087 RID: 135
		public static readonly uint Aurelion_eCast = 279715959U;

		// Token: 0x04000088 RID: 136
		public static readonly uint Aurelion_qCast = 473854051U;

		// Token: 0x04000089 RID: 137
		public static readonly uint Aurelion_eTakeOff = 859420398U;

		// Token: 0x0400008A RID: 138
		public static readonly uint Aurelion_passiveHit = 1180977623U;

		// Token: 0x0400008B RID: 139
		public static readonly uint Aurelion_rMis = 1373565814U;

		// Token: 0x0400008C RID: 140
		public static readonly uint Aurelion_baCast = 2933670555U;

		// Token: 0x0400008D RID: 141
		public static readonly uint Aurelion_baHit = 3051217457U;

		// Token: 0x0400008E RID: 142
		public static readonly uint Aurelion_qPop = 3133329731U;

		// Token: 0x0400008F RID: 143
		public static readonly uint Aurelion_qMis = 3163780695U;

		// Token: 0x04000090 RID: 144
		public static readonly uint Aurelion_qHit = 3230052361U;

		// Token: 0x04000091 RID: 145
		public static readonly uint Aurelion_eDeactiv = 3261323660U;

		// Token: 0x04000092 RID: 146
		public static readonly uint Aurelion_rCast = 3399776072U;

		// Token: 0x04000093 RID: 147
		public static readonly uint Aurelion_eMis = 3983811075U;

		// Token: 0x04000094 RID: 148
		public static readonly uint Aurelion_passiveHit_Minion = 3870911020U;

		// Token: 0x04000095 RID: 149
		public static readonly uint Play_Aurelion_Q_Cast = 18191789U;

		// Token: 0x04000098 RID: 152
		public static readonly uint Play_Aurelion_E_Cast = 118023233U;

		// Token: 0x04000099 RID: 153
		public static readonly uint Play_Aurelion_R_Cast = 252000928U;

		// Token: 0x0400009A RID: 154
		public static readonly uint Play_Aurelion_Q_Loop = 582150962U;

		// Token: 0x0400009B RID: 155
		public static readonly uint Play_Aurelion_Shockwave_Hit = 666477607U;

		// Token: 0x0400009C RID: 156
		public static readonly uint Play_Aurelion_R_Hit = 1089351328U;

		// Token: 0x0400009D RID: 157
		public static readonly uint Play_Aurelion_R_Emp_Hit = 1261588635U;

		// Token: 0x0400009E RID: 158
		public static readonly uint Play_Aurelion_Passive = 1702379699U;

		// Token: 0x0400009F RID: 159
		public static readonly uint Play_Aurelion_R_Override = 2220032213U;

		// Token: 0x040000A0 RID: 160
		public static readonly uint Play_Aurelion_Q_Proc = 2231041168U;

		// Token: 0x040000A1 RID: 161
		public static readonly uint Play_Aurelion_E_Loop = 2588622230U;

		// Token: 0x040000A2 RID: 162
		public static readonly uint Play_Aurelion_R_Emp_Cast = 2597119233U;

		// Token: 0x040000A3 RID: 163
		public static readonly uint Play_Aurelion_Q_End = 2954883775U;

		// Token: 0x040000A4 RID: 164
		public static readonly uint Play_Aurelion_E_End = 3208469099U;

		// Token: 0x040000A5 RID: 165
		public static readonly uint Play_Aurelion_E_Hit = 3224511195U;
	}
}
