// Stand-in for the CN Controls joystick package (CnControls.SimpleJoystick, CnInputManager): the
// host drags the joystick object, which sets the virtual axes that CnInputManager gives out.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
	public static class CnInputManager
	{
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>The named virtual axis, 0 while no joystick sets it.</summary>
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
	}

	public class SimpleJoystick : MonoBehaviour
	{
		public bool secondPlayer;

		/// <summary>Dragging sets P1Horizontal and P1Vertical (P2 for the second player) to the offset, clamped to -1..1.</summary>
		internal void Drag(Vector2 offset)
		{
			string player = secondPlayer ? "P2" : "P1";
			CnInputManager.axes[player + "Horizontal"] = Mathf.Clamp(offset.x, -1, 1);
			CnInputManager.axes[player + "Vertical"] = Mathf.Clamp(offset.y, -1, 1);
		}

		// A hidden joystick lets go.
		void OnDisable() => Drag(Vector2.zero);
	}
}
