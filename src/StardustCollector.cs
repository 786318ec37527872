/*
 * Declares a MonoBehaviour component that has no members of its own.
 */
using UnityEngine;
using RoR2.Skills;

namespace Aurelion
{
	class StardustCollector : MonoBehaviour
	{
	}
}
