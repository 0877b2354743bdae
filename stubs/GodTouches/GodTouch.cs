// Stand-in for the GodTouch helper: the phase and position of the first touch of this frame,
// read from the engine stand-in's Input.
using UnityEngine;

namespace GodTouches
{
	public static class GodTouch
	{
		public static GodPhase GetPhase()
		{
			if (Input.touchCount == 0) return GodPhase.None;
			return (GodPhase)Input.GetTouch(0).phase;
		}
		public static Vector3 GetPosition()
		{
			return Input.touchCount == 0 ? Vector3.zero : (Vector3)Input.GetTouch(0).position;
		}
	}
}
