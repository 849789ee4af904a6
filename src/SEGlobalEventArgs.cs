using System;

/// <summary>
/// Base of the SE framework's event arguments.
/// </summary>
public class SEGlobalEventArgs : EventArgs
{
	public SEGlobalEventArgs()
	{
	}
}
