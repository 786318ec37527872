// Stand-in for Rewired's player input, Wwise's AkSoundEngine, and the namespaces the mod imports but never uses.
using System.Collections.Generic;
using UnityEngine;

public static partial class AkSoundEngine
{
    public static readonly Dictionary<uint, uint> playing = new Dictionary<uint, uint>();
    private static uint lastPlayingId;

    public static uint PostEvent(uint in_eventID, GameObject in_gameObjectID)
    {
        playing[++lastPlayingId] = in_eventID;
        Engine.Report("sound", in_eventID + " " + in_gameObjectID.name);
        return lastPlayingId;
    }

    public static void StopPlayingID(uint in_playingID)
    {
        if (playing.Remove(in_playingID))
        {
            Engine.Report("sound", "stop " + in_playingID);
        }
    }
}

namespace Rewired
{
    public partial class Player
    {
        private readonly HashSet<int> held = new HashSet<int>(), pressed = new HashSet<int>();

        public Player()
        {
            Engine.AfterStep += () => pressed.Clear();
        }

        public bool GetButtonDown(int actionId) => pressed.Contains(actionId);

        public void SetButton(int actionId, bool down)
        {
            if (!down)
            {
                held.Remove(actionId);
            }
            else if (held.Add(actionId))
            {
                pressed.Add(actionId);
            }
        }
    }
}

namespace RoR2.Orbs { internal partial class Anchor { } }
namespace RoR2.CharacterAI { internal partial class Anchor { } }
namespace RoR2.Audio { internal partial class Anchor { } }
namespace RoR2.Networking { internal partial class Anchor { } }
namespace RoR2.CharacterSpeech { internal partial class Anchor { } }
namespace RoR2.Navigation { internal partial class Anchor { } }
namespace RoR2.EntitlementManagement { internal partial class Anchor { } }
namespace EntityStates.VagrantMonster { internal partial class Anchor { } }
namespace R2API.ContentManagement { internal partial class Anchor { } }
namespace R2API.Networking { internal partial class Anchor { } }
namespace R2API.Networking.Interfaces { internal partial class Anchor { } }
namespace MonoMod.Cil { internal partial class Anchor { } }
