using UnityEngine;

/// <summary>
/// Holds the parent and child links only; nothing here keeps the two sides consistent.
/// </summary>
public class SEUIContainer : MonoBehaviour 
{
	/// <summary>
    /// Gets or sets the parent.
    /// </summary>
    /// <value>
    /// The parent.
    /// </value>
	public	SEUIContainer				parent;
	/// <summary>
    /// Gets or sets the children.
    /// </summary>
    /// <value>
    /// The children.
    /// </value>
	public 	SEUIContainer[]				children;

    /// <summary>
    /// Start this instance.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
	void Start () 
	{
	
	}
	
	/// <summary>
    /// Update is called once per frame.
    /// </summary>
    /// <returns>
    /// none.
    /// </returns>
	void Update () 
	{
	
	}
}
