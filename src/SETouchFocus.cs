/*
 * Stores a GameObject and a finger id behind plain properties, with no checks or logic of its own.
 */
using UnityEngine;


public class SETouchFocus : SEAppComponent
{
	GameObject touchFocus;
	int fingerId;
	
	public SETouchFocus()
	{
	}
	
	public GameObject TouchFocus
	{
		get
		{
			return touchFocus;
		}
		set
		{
			touchFocus = value;	
		}
	}
	
	public int FingerId
	{
		get
		{
			return fingerId;
		}
		set
		{
			fingerId = value;
		}
	}
	
}
