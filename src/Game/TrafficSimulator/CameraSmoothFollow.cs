/*
 * Drives a chase camera behind a target in each LateUpdate. The distance, locked distance and
 * look-angle correction glide toward their goals, and the yaw follows the target's smoothed
 * horizontal velocity or its heading. The camera is placed at a look point above the target,
 * pitched down and pushed back. Optional helpers shorten the distance: a ceiling probe locks a
 * short distance under low overhangs, and a view-collision probe pulls the camera in fast and lets
 * it out slowly. The distance finally used sets the look height and pitch for the next frame.
 */
using UnityEngine;
using Game.Core;
using Game.Utils;

namespace Game.TrafficSimulator
{	
public class CameraSmoothFollow : CameraController 
{
	public Transform target;
	public float targetDistance = 10f;
	public bool followVelocity = true;
	public bool debug = false;
	
	public CameraViewCollision viewCollision;
	public CameraCarCeilingCollision carCeilingCollision;
	public CameraLookAngleCorrector lookAngleCorrector;
	
	private float currentLookAbove;	
	private float currentDistance = 10f;
	private float currentLookAngle = 15f;
	private float finalDistance = 10f;
	private float wantedRotationAngle;
		
	private Vector3 lastPosition = Vector3.zero;
	private Vector3 currentVelocity = Vector3.zero;
	
	private float distanceDamping = 5f, rotationDamping = 3f, velocityDamping = 5f;
	private float dynamicDistanceDampingZoomIn = 20f, dynamicDistanceDampingZoomOut = 1f;
	private float lockedDistanceDamping = 7f;
	private float maxCeilingDistance = 6f;
	private float targetLookAngleCorrectionBorder = 2f;
	private float lookAngleCorrectionDamping = 2f;
	
	private bool hasLockedDistance = false;
	private float currentLockedDistance;
	private float targetLockedDistance;
	
	private float targetLookAngleCorrection = 0;
	private float currentLookAngleCorrection = 0;
	
	/// <summary>
	/// Requires a target. Seeding lastPosition keeps the first velocity sample from spanning a
	/// jump, and the seeded velocity and yaw start the camera facing along the target's heading.
	/// </summary>
	public void Reset()
	{
		lastPosition = target.position;
		wantedRotationAngle = target.eulerAngles.y;
		currentVelocity = target.forward * 2;
	}
	
	/// <summary>
	/// With animate false, the distance and look parameters snap at once. Otherwise only
	/// targetDistance changes, and LateUpdate approaches it at rate distanceDamping.
	/// </summary>
	public void SetDistance(float requiredDistance, bool animate)
	{
		targetDistance = requiredDistance;
		if (!animate)
		{
			currentDistance = requiredDistance;
			finalDistance = currentDistance;
			RecalculateLookParams(currentDistance);
		}
	}

	/// <summary>
	/// Returns the resting pose without moving the camera, but it overwrites the shared distance
	/// and correction state, so the next LateUpdate starts from this snapped state. Yaw comes from
	/// the target's heading, not its velocity.
	/// </summary>
	public void CalculatePositionAndRotation(out Vector3 position, out Quaternion rotation)
	{
		// snap all parameters, no animations
		CalculateLookAngleCorrection(currentDistance);
		currentLookAngleCorrection = targetLookAngleCorrection;
		finalDistance = targetDistance;
		currentDistance = targetDistance;
		RecalculateLookParams(currentDistance);
		
		float followRotation = target.transform.eulerAngles.y;
		Vector3 lookAt = CalculateLookAt();
		
		Quaternion followRotationQuaternion = Quaternion.Euler(currentLookAngle, followRotation, 0);
		Vector3 reverseFollowDirection = followRotationQuaternion * Vector3.forward;
		
		position = lookAt;
		rotation = followRotationQuaternion;
		position -= reverseFollowDirection * currentDistance;
	}
	
	void Awake()
	{
		currentDistance = targetDistance;
		finalDistance = currentDistance;
		RecalculateLookParams(currentDistance);
	}

	void LateUpdate () {
		if (target == null)
			return;
		
		// Lerping by deltaTime times a rate approaches the goal exponentially: at 60 fps with rate
		// 5, each frame covers about 8% of the remaining gap.
		currentDistance = Mathf.Lerp(currentDistance, targetDistance, Time.deltaTime * distanceDamping);
		currentLockedDistance = Mathf.Lerp(currentLockedDistance, targetLockedDistance, Time.deltaTime * lockedDistanceDamping);
		currentLookAngleCorrection = Mathf.Lerp(currentLookAngleCorrection, targetLookAngleCorrection, Time.deltaTime * lookAngleCorrectionDamping);

		Vector3 newVelocity = (target.position - lastPosition) / Time.deltaTime;
		newVelocity.y = 0;
		// Below 1 unit per second the yaw goal stays put, so a stopped or creeping car does not
		// swing the camera around.
		if (newVelocity.magnitude > 1)
		{
			currentVelocity = Vector3.Lerp(currentVelocity, newVelocity, velocityDamping * Time.deltaTime);
			// Atan2(x, z) gives the yaw of a horizontal vector; for example, motion along +x gives
			// 90 degrees.
			wantedRotationAngle = Mathf.Atan2(currentVelocity.x, currentVelocity.z) * Mathf.Rad2Deg ;
		}
		lastPosition = target.position;
		
		if (!followVelocity)
			wantedRotationAngle = target.transform.eulerAngles.y;
		
		float followRotation = transform.eulerAngles.y;
		
		followRotation = Mathf.LerpAngle(followRotation, wantedRotationAngle, rotationDamping * Time.deltaTime);
				
		Vector3 lookAt = CalculateLookAt();
		CalculateCeilingLockedDistance();		
	    Quaternion followRotationQuaternion = Quaternion.Euler(currentLookAngle, followRotation, 0);
		transform.position = lookAt;
		transform.rotation = followRotationQuaternion;
		
		// view collision detection
		if (viewCollision != null)
		{
			// The ceiling-locked distance only takes effect through this branch; without a
			// view-collision helper, the camera uses currentDistance.
			float requestedDistance = currentDistance;
			if (hasLockedDistance)
				requestedDistance = currentLockedDistance;
			
			viewCollision.debug = debug;
			float finalDistanceBasedOnViewCollision = viewCollision.Process(lookAt, transform.forward, requestedDistance);
						
			// Zooming in at rate 20 clears obstacles quickly, while zooming out at rate 1 eases
			// the camera back once the view opens.
			float dampingValue = dynamicDistanceDampingZoomIn;
			if (finalDistance < finalDistanceBasedOnViewCollision)
				dampingValue = dynamicDistanceDampingZoomOut;
			
			finalDistance = Mathf.Lerp(finalDistance, finalDistanceBasedOnViewCollision, Time.deltaTime * dampingValue);

		}
		else
		{
			finalDistance = currentDistance;
		}
		
		transform.position -= transform.forward * finalDistance;
		
		// The distance used this frame sets the look height and pitch used next frame.
		RecalculateLookParams(finalDistance);
	}
	
	void CalculateCeilingLockedDistance()
	{
		if (carCeilingCollision != null)
		{
			carCeilingCollision.debug = debug;
			float distance = carCeilingCollision.Process(target, maxCeilingDistance);
						
			// Process returns maxCeilingDistance when nothing is within reach, so only a real hit
			// starts the lock.
			if (distance < maxCeilingDistance)
			{
				if (!hasLockedDistance)
				{
					hasLockedDistance = true;
					// Starting from the current distance lets the locked distance glide down
					// instead of jumping.
					currentLockedDistance = currentDistance;	
				}
				targetLockedDistance = CalculateDistanceFromCeilingDistance(distance);
			}
			else
			{
				hasLockedDistance = false;
			}		
		}
	}
	
	private Vector3 CalculateLookAt()
	{
		// adjust look point to forced center of mass point (the same as Rigidbody::worldCenterOfMass)
		if (target.GetComponent<Rigidbody>())
		{
			// compensate the center of mass for the transform's local scale
			Vector3 adjustedLocalCenterOfMass = Vector3.Scale(target.GetComponent<Rigidbody>().centerOfMass, new Vector3(1 / target.transform.localScale.x, 1 / target.transform.localScale.y, 1 / target.transform.localScale.z));
			Vector3 lookAt = target.transform.TransformPoint(adjustedLocalCenterOfMass);
			
			return lookAt + Vector3.up * currentLookAbove;
		}
		return target.position + Vector3.up * currentLookAbove;
	}
	
	private float CalculateDistanceFromCeilingDistance(float ceilingDistance)
	{
		// Example: a ceiling 2 units up gives 4.6, and one 3 units up gives 6.9, which is capped
		// to 6.
		float dist = ceilingDistance * 2.3f;
				
		if (dist > maxCeilingDistance)
			dist = maxCeilingDistance;
		
		return dist;
	}
		
	private void RecalculateLookParams(float distance)
	{
		// Example: at distance 10 the look point is 1.75 above the target, and the pitch is 10
		// degrees plus the correction.
		currentLookAbove = distance * 0.175f;
		currentLookAngle = distance + currentLookAngleCorrection;
		
		CalculateLookAngleCorrection(distance);
	}
	
	private void CalculateLookAngleCorrection(float distance)
	{
		if (lookAngleCorrector != null)
		{
			lookAngleCorrector.debug = debug;
			float correctAngle = lookAngleCorrector.Process(transform, distance);
			// The value -1 from the corrector is treated as no correction.
			if (correctAngle != -1)
			{
				// With the correction target at 3, a new angle of 4.5 is ignored but 5 is taken,
				// so small fluctuations do not make the pitch jitter.
				if (Mathf.Abs (correctAngle - targetLookAngleCorrection) >= targetLookAngleCorrectionBorder)
				{
					targetLookAngleCorrection = correctAngle;
				}
			}
		}
	}
}
}
