// A plain stand-in for the Unity engine (not Unity's code): see the README.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UnityEngine
{
	/// <summary>One thing drawn in the frame's GUI pass: Kind is "Label", "Box", "Button", "Toggle", "Slider",
	/// "TextField", "TextArea", "Texture", "GUIText" or "GUITexture"; Rect is in screen pixels with y from the top.</summary>
	public class GuiItem
	{
		public string Kind;
		public Rect Rect;
		public string Text;
		public override string ToString() { return Kind + " " + Rect + " \"" + Text + "\""; }
	}

	/// <summary>The host's view of the GUI.</summary>
	public static partial class EngineHost
	{
		/// <summary>What the last frame drew (GUIText and GUITexture elements first, then OnGUI in call order).</summary>
		public static IList<GuiItem> GuiItems { get { return new ReadOnlyCollection<GuiItem>(GUI.Internal_Items); } }

		/// <summary>The non-empty texts of the last frame's items in order (texture names left out).</summary>
		public static string[] GuiTexts()
		{
			List<string> texts = new List<string>();
			foreach (GuiItem i in GUI.Internal_Items)
				if (!string.IsNullOrEmpty(i.Text) && i.Kind != "Texture" && i.Kind != "GUITexture") texts.Add(i.Text);
			return texts.ToArray();
		}

		/// <summary>A click at a screen point (pixels, y from the top): in the next frame's OnGUI the first
		/// button, toggle, slider or text field whose screen rect holds it reacts to it.</summary>
		public static void ClickAt(Vector2 screenPos) { GUI.Internal_Click(screenPos); }
	}
}
