using UnityEngine;

/// <summary>
/// SE FPS Counter Class, periodically called event onFPS ( int fps ).
/// </summary>
public class SEFPSCounter : MonoBehaviour 
{
	/// <summary>
    /// The elapsed time.
    /// </summary>
    private float   elapsedTime = 0;
	/// <summary>
    /// The counter.
    /// </summary>
    private int     counter = 0;
	
	/// <summary>
    /// Awakes this instance.
    /// </summary>
	void 	Awake () 
	{
		elapsedTime = 0;
		counter = 0;
	}
		
	/// <summary>
    /// Sends the event onFPS with serialized FPS value.
    /// </summary>
	void 	Update () 
	{
		counter++;
		elapsedTime += Time.deltaTime;
		
		// Carrying the remainder over keeps the one-second windows aligned. Example: elapsed 1.02
		// leaves 0.02 for the next window.
		if ( elapsedTime >= 1 )
        {
			elapsedTime = elapsedTime - 1;
			// The count covers frames in the last window of at least one second, so a long frame
			// shifts it a little.
			gameObject.SendMessage ( "OnFPS", counter, SendMessageOptions.DontRequireReceiver );
			counter = 0;
        }
	}
}
