using UnityEngine;

/// <summary>
/// Class SE debug panel - Displays basic device information
/// </summary>
public class SEDebugPanel : MonoBehaviour 
{
    /// <summary>
    /// The FPS value.
    /// </summary>
    private int     fps = 0;
	
	/// <summary>
    /// Gets or sets a value indicating whether [FPS info enabled].
    /// </summary>
    /// <value>
    /// <c>true</c> if [FPS info enabled]; otherwise, <c>false</c>.
    /// </value>
    public  bool    FramerateInfo = true;
    /// <summary>
    /// Gets or sets a value indicating whether [resolution info enabled].
    /// </summary>
    /// <value>
    /// <c>true</c> if [resolution info enabled]; otherwise, <c>false</c>.
    /// </value>
    public  bool    ResolutionInfo = true;
    /// <summary>
    /// Gets or sets a value indicating whether [device info enabled].
    /// </summary>
    /// <value>
    /// <c>true</c> if [device info enabled]; otherwise, <c>false</c>.
    /// </value>
    public  bool    DeviceInfo = true;
    /// <summary>
    /// Gets or sets a value indicating whether [operation system info enabled].
    /// </summary>
    /// <value>
    /// <c>true</c> if [operation system info enabled]; otherwise, <c>false</c>.
    /// </value>
    public  bool    OperatingSystemInfo = true;
    /// <summary>
    /// Gets or sets a value indicating whether [graphics info enabled].
    /// </summary>
    /// <value>
    /// <c>true</c> if [graphics info enabled]; otherwise, <c>false</c>.
    /// </value>
    public  bool    GraphicsInfo = true;	
	
	/// <summary>
    /// Raises the FPS event.
    /// </summary>
    /// <param name="fps">Fps.</param>
    void    OnFPS ( int fps ) 
    {
        // Receives the count that SEFPSCounter sends with SendMessage on the same GameObject.
        this.fps = fps;
    }
    
    /// <summary>
    /// Update this instance.
    /// </summary>
    void    Update () 
    {              
        // The text is rebuilt every frame, even though most values never change.
        string info = string.Empty;
        
        if ( FramerateInfo )
        {
            info += fps + " fps\n";
        }
        
        if ( ResolutionInfo )
        {
            info += "Resolution: " + Screen.width + "x" + Screen.height + "\n";
        }

		if ( DeviceInfo )
		{
            info += "Device Model: " + SystemInfo.deviceModel + "\n";
            info += "Device Name: " + SystemInfo.deviceName + "\n";
            info += "Device Type: " + SystemInfo.deviceType + "\n";
        }

        if ( OperatingSystemInfo )
        {
            info += "Operating System: " + SystemInfo.operatingSystem + "\n";
            info += "Processor Count: " + SystemInfo.processorCount + "\n";
            info += "Processor Type: " + SystemInfo.processorType + "\n";
            info += "System Memory Size: " + SystemInfo.systemMemorySize + " MB\n";
        }

        if ( GraphicsInfo )
        {
            info += "Graphics Memory Size: " + SystemInfo.graphicsMemorySize + " MB\n";
            info += "Graphics Device Name: " + SystemInfo.graphicsDeviceName + "\n";
            info += "Graphics Device Vendor: " + SystemInfo.graphicsDeviceVendor + "\n";
            info += "Graphics Device Version: " + SystemInfo.graphicsDeviceVersion + "\n";
        }
        
        // Needs a GUIText on the same GameObject; without one this throws on every frame.
        GetComponent < GUIText > ().text = info;
    }
}
