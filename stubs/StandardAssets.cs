// Stand-in for Unity Standard Assets' cross-platform input: virtual axes that the host sets.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput {
	public static class CrossPlatformInputManager {
		static Dictionary<string, float> axes=new Dictionary<string, float>();
		public static void SetAxis(string name, float value){ axes[name]=value; }
		public static float GetAxis(string name){ float v; return axes.TryGetValue(name, out v) ? v : 0; }
	}
}
