using UnityEngine;
using Easing;

public class EasingCube : MonoBehaviour
{
    Vector3Easing easing;

    // Use this for initialization
    void Start ()
    {
        // Moves from the start position to (5,3,0) over 2 seconds. After the final frame Update
        // returns false, so the position stops changing.
        easing = new Vector3Easing(transform.position, new Vector3(5, 3, 0), 2f, EasingType.InOutCubic);
    }
	
	// Update is called once per frame
	void Update ()
    {
	    if (easing.Update())
        {
            transform.position = easing.Value;
        }
    }
}
