/*
 * Reads and writes the system copy buffer through reflection on GUIUtility's static non-public
 * systemCopyBuffer property. The property lookup runs once and is cached, and both the getter and
 * the setter go through it, so a missing property throws on first use.
 */
using System.Reflection;

public class ClipboardHelper {
	static PropertyInfo m_systemCopyBufferProperty = null;

    static PropertyInfo GetSystemCopyBufferProperty() {
        if (m_systemCopyBufferProperty == null) {
	        System.Type T = typeof(UnityEngine.GUIUtility);
			m_systemCopyBufferProperty = T.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
			if (m_systemCopyBufferProperty == null)
				throw new System.Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
		}

		return m_systemCopyBufferProperty;
	}
 
	public static string Clipboard {
		get {
			PropertyInfo P = GetSystemCopyBufferProperty();
			return (string)P.GetValue(null, null);
		}

		set {
			PropertyInfo P = GetSystemCopyBufferProperty();
			P.SetValue(null, value, null);
		}
	}
}
