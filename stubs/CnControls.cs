// Stand-in for CN Controls' on-screen joysticks (CnControls): the touch screen is a device, so the
// axes hold what the host's input or a test sets; 0 when unset.
using System.Collections.Generic;

namespace CnControls
{
	public static class CnInputManager
	{
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;
	}
}
