using UnityEngine;

/// <summary>
/// Class SE I tween callback target.
/// </summary>
public class SEITweenCallbackTarget : MonoBehaviour 
{
	public delegate void OnStartDelegate ();
	
	public delegate void OnStartWithParamsDelegate ( object onStartParams );
	
	/// <summary>
    /// Occurs when on start handler.
    /// </summary>
	public	event	OnStartDelegate	OnStartHandler;
	
	/// <summary>
    /// Occurs when on start with parameters handler.
    /// </summary>
	public	event 	OnStartWithParamsDelegate	OnStartWithParamsHandler;
	
	public delegate void OnUpdateDelegate ();
	
	public delegate void OnUpdateWithParamsDelegate ( object onUpdateParams );
	
	/// <summary>
    /// Occurs when on update handler.
    /// </summary>
	public	event	OnUpdateDelegate	OnUpdateHandler;
	
	/// <summary>
    /// Occurs when on update with parameters handler.
    /// </summary>
	public	event	OnUpdateWithParamsDelegate
													OnUpdateWithParamsHandler;
	
	public delegate void OnCompleteDelegate ();
	
	public delegate void OnCompleteWithParamsDelegate ( object onCompleteParams );
	
	/// <summary>
    /// Occurs when on complete handler.
    /// </summary>
	public	event 	OnCompleteDelegate	OnCompleteHandler;
	
	/// <summary>
    /// Occurs when on complete with parameters handler.
    /// </summary>
	public	event 	OnCompleteWithParamsDelegate 
													OnCompleteWithParamsHandler;
	
	/// <summary>
    /// Raises the start event.
    /// </summary>
	public	void	OnStart () 
	{
		// Copying the handler into a local would guard against it being unsubscribed between the
		// check and the call; as written, the check and call read the field twice.
		if ( OnStartHandler != null )
		{
			OnStartHandler ();
		}
	}
	
	/// <summary>
    /// Raises the start with parameters event.
    /// </summary>
    /// <param name="onStartParams">On start parameters.</param>
	public	void	OnStartWithParams ( object onStartParams ) 
	{
		if ( OnStartWithParamsHandler != null )
		{
			OnStartWithParamsHandler ( onStartParams );
		}
	}
	
	/// <summary>
    /// Raises the update event.
    /// </summary>
	public	void	OnUpdate () 
	{
		if ( OnUpdateHandler != null )
		{
			OnUpdateHandler ();
		}
	}
	
	/// <summary>
    /// Raises the update with parameters event.
    /// </summary>
    /// <param name="onUpdateParams">On update parameters.</param>
	public	void	OnUpdateWithParams ( object onUpdateParams ) 
	{
		if ( OnUpdateWithParamsHandler != null )
		{
			OnUpdateWithParamsHandler ( onUpdateParams );
		}
	}
	
	/// <summary>
    /// Raises the complete event.
    /// </summary>
	public	void	OnComplete () 
	{
		if ( OnCompleteHandler != null )
		{
			OnCompleteHandler ();
		}
	}
	
	/// <summary>
    /// Raises the complete with parameters event.
    /// </summary>
    /// <param name="onCompleteParams">On complete parameters.</param>
	public	void	OnCompleteWithParams ( object onCompleteParams ) 
	{
		if ( OnCompleteWithParamsHandler != null )
		{
			OnCompleteWithParamsHandler ( onCompleteParams );
		}
	}
}
