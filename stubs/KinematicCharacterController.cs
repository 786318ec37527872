// Stand-in for the KinematicCharacterController library's motor: plain, only what the mod calls.
using UnityEngine;

namespace KinematicCharacterController
{
    public partial class KinematicCharacterMotor : MonoBehaviour
    {
    }
}
