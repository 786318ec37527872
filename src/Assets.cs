/*
 * Loads the asset bundle embedded in this assembly once, then reads the embedded sound bank into
 * memory and adds it to R2API's SoundAPI list.
 */
using R2API;
using RoR2;
using RoR2.Orbs;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace Aurelion
{
	public static class Assets
	{
		public static AssetBundle MainAssetBundle;

		public static void PopulateAssets()
		{
			// Unity objects compare false when unset, so a repeat call reuses the loaded bundle.
			if (!MainAssetBundle)
			{
				using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("Aurelion.aurelionassets"))
				{
					MainAssetBundle = AssetBundle.LoadFromStream(s);
				}
			}

			using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("Aurelion.Aurelion.bnk"))
			{
				// The buffer matches the stream's full length, so the bank's bytes are passed as
				// one array.
				var data = new byte[s.Length];
				s.Read(data, 0, data.Length);
				SoundAPI.SoundBanks.Add(data);
			}
		}
	}
}
