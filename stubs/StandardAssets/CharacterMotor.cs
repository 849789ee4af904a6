// Replacement for Unity Standard Assets (legacy character controllers, not in the repository): CharacterMotor, which walks its transform.
using System;
using UnityEngine;

/// <summary>
/// Walks the transform each frame along inputMoveDirection (world space, length up to 1, set by
/// FPSInputController) at the movement's maximum speed for that direction: forward, backwards and
/// sideways speeds are the axes of an ellipse in the object's own frame. The move is horizontal;
/// the height is kept (no gravity, no jumping: inputJump is only kept). As a character controller,
/// the walker (a sphere of Radius round the transform) stops at the first solid collider in its way.
/// </summary>
public class CharacterMotor : MonoBehaviour
{
	const float Radius = 0.5f;
	// The gap kept to a collider the walker stops at, so that the next cast still meets it.
	const float Skin = 0.05f;

	[Serializable]
	public class CharacterMotorMovement
	{
		public float maxForwardSpeed = 10.0f;
		public float maxSidewaysSpeed = 10.0f;
		public float maxBackwardsSpeed = 10.0f;
	}

	public Vector3 inputMoveDirection = Vector3.zero;
	public bool inputJump = false;
	public CharacterMotorMovement movement = new CharacterMotorMovement();

	private void Update()
	{
		Vector3 direction = new Vector3(inputMoveDirection.x, 0.0f, inputMoveDirection.z);
		float amount = Mathf.Min(direction.magnitude, 1.0f);
		if (amount <= 0.0f)
		{
			return;
		}
		direction /= direction.magnitude;
		float speed = MaxSpeedInDirection(transform.InverseTransformDirection(direction));
		float distance = amount * speed * Time.deltaTime;
		foreach (RaycastHit hit in Physics.SphereCastAll(new Ray(transform.position, direction), Radius, distance + Skin))
		{
			// A collider the walker already stands in (distance 0) lets it walk out.
			if (!hit.collider.isTrigger && hit.distance > 0.0f && hit.collider.GetComponentInParent<CharacterMotor>() != this)
			{
				distance = Mathf.Min(distance, Mathf.Max(hit.distance - Skin, 0.0f));
			}
		}
		transform.position += direction * distance;
	}

	/// <summary>
	/// Distance from the centre to the speed ellipse along a local direction: the sideways speed on
	/// the x axis, the forward or backwards speed on the z axis.
	/// </summary>
	private float MaxSpeedInDirection(Vector3 local)
	{
		float along = local.z >= 0.0f ? movement.maxForwardSpeed : movement.maxBackwardsSpeed;
		float side = movement.maxSidewaysSpeed;
		Vector2 flat = new Vector2(local.x, local.z).normalized;
		if (along <= 0.0f || side <= 0.0f)
		{
			// A zero axis: only the other one moves.
			return Mathf.Abs(flat.x) * Mathf.Max(side, 0.0f) + Mathf.Abs(flat.y) * Mathf.Max(along, 0.0f);
		}
		float x = flat.x / side;
		float z = flat.y / along;
		return 1.0f / Mathf.Sqrt(x * x + z * z);
	}
}
