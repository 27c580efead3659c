// Stands in for the engine's immediate GUI. Nothing is drawn: each OnGUI pass records the
// controls it draws ("Button: Send"); a Button answers true in the pass after the host pressed
// its label, and the host's typed text goes to the TextArea it names by its order in a pass (the
// first by default).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		internal static List<string> sControls = new List<string>(), sLast = new List<string>();
		internal static string sPress, sType;
		internal static int sTypeArea = 1, sAreas;

		public static GUISkin skin { get; set; }

		internal static void Reset()
		{
			sControls = new List<string>();
			sLast = new List<string>();
			sPress = sType = null;
			skin = null;
		}

		internal static void BeginPass()
		{
			sControls = new List<string>();
			sAreas = 0;
		}
		internal static void EndPass()
		{
			sLast = sControls;
			sPress = null;
		}

		static bool Pressed(string text)
		{
			if (sPress == null || sPress != text)
				return false;
			sPress = null;
			return true;
		}

		public static bool Button(Rect position, string text)
		{
			sControls.Add("Button: " + text);
			return Pressed(text);
		}
		public static void Label(Rect position, string text) { sControls.Add("Label: " + text); }
		public static bool Toggle(Rect position, bool value, string text)
		{
			sControls.Add("Toggle: " + text + " = " + value);
			return Pressed(text) ? !value : value;
		}
		public static string TextArea(Rect position, string text)
		{
			if (sType != null && ++sAreas == sTypeArea)
			{
				text = sType;
				sType = null;
			}
			sControls.Add("TextArea: " + text);
			return text;
		}
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			sControls.Add("Window: " + text);
			func(id);
			return clientRect;
		}
	}
}
