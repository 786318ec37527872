/*
 * Pins every animation state on this object to one shared time, rewritten on each physics step.
 */
using UnityEngine;

namespace Aurelion
{
	class AnimStatePause : MonoBehaviour
	{
		private Animation anim;
		public float time;

		void Start()
		{
			anim = GetComponent<Animation>();
			foreach (AnimationState state in anim)
            {
				// Ends up as half the length of the last state enumerated.
				time = state.length / 2;
			}
		}
		private void FixedUpdate()
		{
			if (anim)
			{
				foreach (AnimationState state in anim)
				{
					state.time = time;
				}
			}
		}
	}
}
