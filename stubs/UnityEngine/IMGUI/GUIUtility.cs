// Stand-in for the Unity engine: GUIUtility (the clipboard, kept as a non-public static property because
// ClipboardHelper reaches it by reflection, as in Unity 5).
namespace UnityEngine
{
	public class GUIUtility
	{
		static string copyBuffer = "";

		// The system clipboard, in memory: a value set is read back as is (null reads as "").
		internal static string systemCopyBuffer
		{
			get { return copyBuffer; }
			set { copyBuffer = value ?? ""; }
		}

		internal static void Reset()
		{
			copyBuffer = "";
		}
	}
}
