/*
 * Keeps an AI car's body at the height of the "Ground" layer by probing straight down below wheel
 * contact points. Each frame, Update takes the midpoint of the front-left and rear-right contact
 * points, raycasts down from it and sets the car's y to the hit height. Step1, Step2 and Step3
 * form a separate sequence, and each re-probes all four wheels first. Step1 shifts the car
 * vertically by one wheel's offset, Step2 rotates about that wheel's contact point by an angle
 * computed for an adjacent wheel, and Step3 rotates about a wheel chosen earlier by an angle
 * computed for a third wheel. The wheel choices pass between steps through the step fields, so
 * Step2 depends on Step1 and Step3 depends on both.
 */
using Game.Traffic;
using UnityEngine;

namespace Game.TrafficSimulator
{
	public class AICarGroundAligner : MonoBehaviour
	{
		public Transform frontLeftWheelPivot;
		public Transform frontRightWheelPivot;
		public Transform rearLeftWheelPivot;
		public Transform rearRightWheelPivot;
		/// <summary>
		/// Distance from each wheel pivot down its own up axis to the assumed tyre contact point;
		/// with 0.4, a level pivot at y 1.0 probes from y 0.6.
		/// </summary>
		public float wheelRadius = .4f;

		/// <summary>
		/// Cached probe results for the four wheels, written only by UpdateGroundIntersections;
		/// WheelIntersection reads these, so they describe the pose at the last refresh, not after
		/// later moves or rotations.
		/// </summary>
		private GroundIntersection frontLeftIntersection;
		private GroundIntersection frontRightIntersection;
		private GroundIntersection rearLeftIntersection;
		private GroundIntersection rearRightIntersection;

		private enum WheelType
		{
			FrontLeft,
			FrontRight,
			RearLeft,
			RearRight
		}
		/// <summary>
		/// Wheel picked by Step1; Step2 excludes it and its diagonal, and Step3 excludes it.
		/// </summary>
		private WheelType step1Wheel;
		/// <summary>
		/// Wheel picked by Step2; it always shares an edge with step1Wheel because Step2 excludes
		/// step1Wheel's diagonal.
		/// </summary>
		private WheelType step2Wheel;
		/// <summary>
		/// Remaining wheel picked by Step3; it decides the rotation axis there.
		/// </summary>
		private WheelType step3Wheel;

		private void OnGUI()
		{
		}

		private void Awake()
		{
			
		}

		private void Start()
		{
		}

		/// <summary>
		/// The chosen wheel's delta comes from a vertical ray, so only its y is non-zero; adding it
		/// moves the whole car until that wheel's contact point sits on its hit, e.g. contact at y
		/// 0.6 over ground at y 0.9 lifts the car 0.3.
		/// </summary>
		private void Step1()
		{
			UpdateGroundIntersections();

			// Find wheel with lowest ground intersection respect attached
			// We assume the closest wheel is always intersecting ground

			var minIntersection = frontLeftIntersection;
			step1Wheel = WheelType.FrontLeft;

			// Strict greater-than keeps the larger ground y, so ties stay with the earlier wheel
			// in front-left, front-right, rear-left, rear-right order; a wheel whose ray missed
			// competes with an intersection y of 0.
			if (frontRightIntersection.intersection.y > minIntersection.intersection.y)
			{
				minIntersection = frontRightIntersection;
				step1Wheel = WheelType.FrontRight;
			}

			if (rearLeftIntersection.intersection.y > minIntersection.intersection.y)
			{
				minIntersection = rearLeftIntersection;
				step1Wheel = WheelType.RearLeft;
			}

			if (rearRightIntersection.intersection.y > minIntersection.intersection.y)
			{
				minIntersection = rearRightIntersection;
				step1Wheel = WheelType.RearRight;
			}

			// Snap to ground as much as possible using delta distance to ground

			transform.position += minIntersection.delta;
		}

		private void Step2()
		{
			// Re-probing is needed because Step1 has moved the car since the last probe.
			UpdateGroundIntersections();

			// Find wheel with lowest ground intersection respect attached

			GroundIntersection minIntersection, higherIntersection;

			// Find first possible wheel already intersecting ground except the one in step1

			minIntersection = new GroundIntersection();
			// Starting at float.MinValue lets the first eligible wheel win even when its ground
			// lies below y 0.
			minIntersection.intersection = new Vector3(0, float.MinValue, 0);

			// Excluding step1Wheel and its diagonal leaves only the two neighbours of step1Wheel,
			// e.g. step1 FrontLeft leaves FrontRight and RearLeft.
			if (frontLeftIntersection.intersection.y > minIntersection.intersection.y &&
				(step1Wheel != WheelType.FrontLeft) &&
				(step1Wheel != WheelType.RearRight))
			{
				minIntersection = frontLeftIntersection;
				step2Wheel = WheelType.FrontLeft;
			}

			if (frontRightIntersection.intersection.y > minIntersection.intersection.y &&
				(step1Wheel != WheelType.FrontRight) &&
				(step1Wheel != WheelType.RearLeft))
			{
				minIntersection = frontRightIntersection;
				step2Wheel = WheelType.FrontRight;
			}

			if (rearLeftIntersection.intersection.y > minIntersection.intersection.y &&
				(step1Wheel != WheelType.RearLeft) &&
				(step1Wheel != WheelType.FrontRight))
			{
				minIntersection = rearLeftIntersection;
				step2Wheel = WheelType.RearLeft;
			}

			if (rearRightIntersection.intersection.y > minIntersection.intersection.y &&
				(step1Wheel != WheelType.RearRight) &&
				(step1Wheel != WheelType.FrontLeft))
			{
				minIntersection = rearRightIntersection;
				step2Wheel = WheelType.RearRight;
			}

			// The angle below is computed from this wheel's probe.
			higherIntersection = minIntersection;

			// Check best rotation pivot

			Vector3 pivotPoint = Vector3.zero;
			Vector3 axisPoint = Vector3.zero;
			float direction = 1.0f;

			// The pivot is step1Wheel's contact point, and the axis runs from it to its other
			// neighbour, the one not picked in Step2. For example, step1 RearRight with step2
			// RearLeft turns the car about the RearRight–FrontRight line, and direction gives the
			// sense of the turn for each case.
			if (step1Wheel == WheelType.RearRight)
			{
				pivotPoint = WheelIntersection(WheelType.RearRight).point;

				if (step2Wheel == WheelType.RearLeft)
				{
					axisPoint = WheelIntersection(WheelType.FrontRight).point;
					direction = 1.0f;
				}
				else if (step2Wheel == WheelType.FrontRight)
				{
					axisPoint = WheelIntersection(WheelType.RearLeft).point;
					direction = -1.0f;
				}
			}

			if (step1Wheel == WheelType.RearLeft)
			{
				pivotPoint = WheelIntersection(WheelType.RearLeft).point;

				if (step2Wheel == WheelType.RearRight)
				{
					axisPoint = WheelIntersection(WheelType.FrontLeft).point;
					direction = -1.0f;
				}
				else if (step2Wheel == WheelType.FrontLeft)
				{
					axisPoint = WheelIntersection(WheelType.RearRight).point;
					direction = 1.0f;
				}
			}

			if (step1Wheel == WheelType.FrontRight)
			{
				pivotPoint = WheelIntersection(WheelType.FrontRight).point;

				if (step2Wheel == WheelType.FrontLeft)
				{
					axisPoint = WheelIntersection(WheelType.RearRight).point;
					direction = -1.0f;
				}
				else if (step2Wheel == WheelType.RearRight)
				{
					axisPoint = WheelIntersection(WheelType.FrontLeft).point;
					direction = 1.0f;
				}
			}

			if (step1Wheel == WheelType.FrontLeft)
			{
				pivotPoint = WheelIntersection(WheelType.FrontLeft).point;

				if (step2Wheel == WheelType.FrontRight)
				{
					axisPoint = WheelIntersection(WheelType.RearLeft).point;
					direction = 1.0f;
				}
				else if (step2Wheel == WheelType.RearLeft)
				{
					axisPoint = WheelIntersection(WheelType.FrontRight).point;
					direction = -1.0f;
				}
			}

			// Ref V: Height (Vertical) || D: Hypotenusa (Diagonal) || L: Distance (horizontal)

			// 
			// //\ \
			// | \Vd\  Angle 1
			// |  \ \
			// V H----  Base, look for distance (L) between pivot point and higher point (Vd -> Lb = Xb + ZB)
			// |  / /
			// | / / Angle 2
			// \/ /
			// \ \
			//

			var alphaAnglePivotDiagonal = (higherIntersection.point - pivotPoint).magnitude;
			// Alpha is the signed angle of the chosen wheel's contact point above the pivot, and
			// beta is the signed angle of its ground hit below the pivot, both over the same
			// pivot-to-contact distance. Their sum is the tilt between the two heights as seen
			// from the pivot, e.g. distance 2, contact 0.1 above and ground 0.1 below gives about
			// 2.87 + 2.87 = 5.73 degrees.
			var alphaAngleVertical = higherIntersection.point.y - pivotPoint.y;
			var betaAngleVertical = pivotPoint.y - higherIntersection.intersection.y;

			var alpha = CarAngle(alphaAngleVertical, alphaAnglePivotDiagonal);
			var beta = CarAngle(betaAngleVertical, alphaAnglePivotDiagonal);
			var angle = alpha + beta;

			// RotateAround takes degrees, and the axis vector points from the pivot toward
			// axisPoint.
			transform.RotateAround(pivotPoint, axisPoint - pivotPoint, direction * angle);
		}

		/// <summary>
		/// Reads step1Wheel and step2Wheel, so it relies on both earlier steps having run.
		/// </summary>
		private void Step3()
		{
			UpdateGroundIntersections();

			// Find wheel with lowest ground intersection respect attached

			GroundIntersection minIntersection, higherIntersection;

			// Find first possible wheel already intersecting ground excepting step1 and step2

			minIntersection = new GroundIntersection();
			minIntersection.intersection = new Vector3(0, float.MinValue, 0);
			
			// Each branch below resets this to whichever of step1Wheel and step2Wheel shares an
			// edge with the candidate. For example, step1 FrontLeft, step2 FrontRight and a pick
			// of RearLeft leave FrontLeft; this wheel becomes the pivot.
			var oppositeWheel = WheelType.FrontLeft;

			if (frontLeftIntersection.intersection.y > minIntersection.intersection.y &&
				step1Wheel != WheelType.FrontLeft &&
				step2Wheel != WheelType.FrontLeft)
			{
				minIntersection = frontLeftIntersection;
				step3Wheel = WheelType.FrontLeft;
				if (step1Wheel == WheelType.FrontRight) oppositeWheel = WheelType.FrontRight;
				if (step1Wheel == WheelType.RearLeft) oppositeWheel = WheelType.RearLeft;
				if (step2Wheel == WheelType.FrontRight) oppositeWheel = WheelType.FrontRight;
				if (step2Wheel == WheelType.RearLeft) oppositeWheel = WheelType.RearLeft;
			}

			if (frontRightIntersection.intersection.y > minIntersection.intersection.y &&
				step1Wheel != WheelType.FrontRight &&
				step2Wheel != WheelType.FrontRight)
			{
				minIntersection = frontRightIntersection;
				step3Wheel = WheelType.FrontRight;
				if (step1Wheel == WheelType.FrontLeft) oppositeWheel = WheelType.FrontLeft;
				if (step1Wheel == WheelType.RearRight) oppositeWheel = WheelType.RearRight;
				if (step2Wheel == WheelType.FrontLeft) oppositeWheel = WheelType.FrontLeft;
				if (step2Wheel == WheelType.RearRight) oppositeWheel = WheelType.RearRight;
			}

			if (rearLeftIntersection.intersection.y > minIntersection.intersection.y &&
				step1Wheel != WheelType.RearLeft &&
				step2Wheel != WheelType.RearLeft)
			{
				minIntersection = rearLeftIntersection;
				step3Wheel = WheelType.RearLeft;
				if (step1Wheel == WheelType.RearRight) oppositeWheel = WheelType.RearRight;
				if (step1Wheel == WheelType.FrontLeft) oppositeWheel = WheelType.FrontLeft;
				if (step2Wheel == WheelType.RearRight) oppositeWheel = WheelType.RearRight;
				if (step2Wheel == WheelType.FrontLeft) oppositeWheel = WheelType.FrontLeft;
			}

			if (rearRightIntersection.intersection.y > minIntersection.intersection.y &&
				step1Wheel != WheelType.RearRight &&
				step2Wheel != WheelType.RearRight)
			{
				minIntersection = rearRightIntersection;
				step3Wheel = WheelType.RearRight;
				if (step1Wheel == WheelType.RearLeft) oppositeWheel = WheelType.RearLeft;
				if (step1Wheel == WheelType.FrontRight) oppositeWheel = WheelType.FrontRight;
				if (step2Wheel == WheelType.RearLeft) oppositeWheel = WheelType.RearLeft;
				if (step2Wheel == WheelType.FrontRight) oppositeWheel = WheelType.FrontRight;
			}

			higherIntersection = minIntersection;

			// Check best rotation pivot

			Vector3 pivotPoint = Vector3.zero;
			Vector3 axisPoint = Vector3.zero;
			float direction = 1.0f;

			// Mirrors Step2's pivot table, with oppositeWheel as pivot and step3Wheel in place of
			// step2Wheel.
			if (oppositeWheel == WheelType.RearRight)
			{
				pivotPoint = WheelIntersection(WheelType.RearRight).point;

				if (step3Wheel == WheelType.RearLeft)
				{
					axisPoint = WheelIntersection(WheelType.FrontRight).point;
					direction = 1.0f;
				}
				else if (step3Wheel == WheelType.FrontRight)
				{
					axisPoint = WheelIntersection(WheelType.RearLeft).point;
					direction = -1.0f;
				}
			}

			if (oppositeWheel == WheelType.RearLeft)
			{
				pivotPoint = WheelIntersection(WheelType.RearLeft).point;

				if (step3Wheel == WheelType.RearRight)
				{
					axisPoint = WheelIntersection(WheelType.FrontLeft).point;
					direction = -1.0f;
				}
				else if (step3Wheel == WheelType.FrontLeft)
				{
					axisPoint = WheelIntersection(WheelType.RearRight).point;
					direction = 1.0f;
				}
			}
			
			if (oppositeWheel == WheelType.FrontRight)
			{
				pivotPoint = WheelIntersection(WheelType.FrontRight).point;

				if (step3Wheel == WheelType.FrontLeft)
				{
					axisPoint = WheelIntersection(WheelType.RearRight).point;
					direction = -1.0f;
				}
				else if (step3Wheel == WheelType.RearRight)
				{
					axisPoint = WheelIntersection(WheelType.FrontLeft).point;
					direction = 1.0f;
				}
			}
			
			if (oppositeWheel == WheelType.FrontLeft)
			{
				pivotPoint = WheelIntersection(WheelType.FrontLeft).point;

				if (step3Wheel == WheelType.FrontRight)
				{
					axisPoint = WheelIntersection(WheelType.RearLeft).point;
					direction = 1.0f;
				}
				else if (step3Wheel == WheelType.RearLeft)
				{
					axisPoint = WheelIntersection(WheelType.FrontRight).point;
					direction = -1.0f;
				}
			}

			// Ref V: Height (Vertical) || D: Hypotenusa (Diagonal) || L: Distance (horizontal)

			// 
			// //\ \
			// | \Vd\  Angle 1
			// |  \ \
			// V H----  Base, look for distance (L) between pivot point and higher point (Vd -> Lb = Xb + ZB)
			// |  / /
			// | / / Angle 2
			// \/ /
			// \ \
			//

			var alphaAnglePivotDiagonal = (higherIntersection.point - pivotPoint).magnitude;
			// Same alpha plus beta tilt as in Step2, measured from the new pivot to the Step3
			// wheel.
			var alphaAngleVertical = higherIntersection.point.y - pivotPoint.y;
			var betaAngleVertical = pivotPoint.y - higherIntersection.intersection.y;

			var alpha = CarAngle(alphaAngleVertical, alphaAnglePivotDiagonal);
			var beta = CarAngle(betaAngleVertical, alphaAnglePivotDiagonal);
			var angle = alpha + beta;

			transform.RotateAround(pivotPoint, axisPoint - pivotPoint, direction * angle);
		}


		/// <summary>
		/// Arctangent counterpart of CarAngle, in signed degrees: height -1 and dist 1 give -45.
		/// </summary>
		private float CarTanAngle(float height, float dist)
		{
			return Mathf.Atan(Mathf.Abs(height) / dist) * Mathf.Rad2Deg * Mathf.Sign(height);
		}

		private void Update()
		{
			// Snap the car height to the ground below the middle of its wheel diagonal

			var frontLeftPoint = frontLeftWheelPivot.position - frontLeftWheelPivot.up * wheelRadius;
			var rearRightPoint = rearRightWheelPivot.position - rearRightWheelPivot.up * wheelRadius;
			var diagonal = rearRightPoint - frontLeftPoint;
			// Example: contact points (0, 0, 2) and (1, 0, -2) give a centre of (0.5, 0, 0).
			var centerPoint = frontLeftPoint + diagonal * 0.5f;
			var centerIntersection = PointToGroundIntersection(centerPoint);
			if (!centerIntersection.intersects) return;

			// Only y is replaced, so the car's origin, not its wheels, is placed at the ground
			// height under the diagonal midpoint, with x and z kept.
			var position = transform.position;
			// If the ray hits nothing, the car keeps its current height.
			position.y = centerIntersection.intersection.y;
			transform.position = position;
		}

		/// <summary>
		/// Probe result: point is the probed contact point, and intersection is the ground hit with
		/// delta equal to hit minus point; when intersects is false, both stay zero vectors.
		/// </summary>
		private struct GroundIntersection
		{
			public Vector3 point;
			public bool intersects;
			public Vector3 intersection;
			public Vector3 delta;
		}

		/// <summary>
		/// Returns a copy of the cached struct; a value outside the four wheels yields an empty
		/// result with intersects false.
		/// </summary>
		private GroundIntersection WheelIntersection(WheelType wheelType)
		{
			switch (wheelType)
			{
				case WheelType.FrontLeft: return frontLeftIntersection;
				case WheelType.FrontRight: return frontRightIntersection;
				case WheelType.RearLeft: return rearLeftIntersection;
				case WheelType.RearRight: return rearRightIntersection;
			}
            return new GroundIntersection();
		}

		/// <summary>
		/// Each probe offsets along its pivot's own up axis, so on a tilted car the probed points
		/// move off the vertical below the pivots.
		/// </summary>
		private void UpdateGroundIntersections()
		{
			frontLeftIntersection = PointToGroundIntersection(frontLeftWheelPivot.position - frontLeftWheelPivot.up * wheelRadius);
			frontRightIntersection = PointToGroundIntersection(frontRightWheelPivot.position - frontRightWheelPivot.up * wheelRadius);
			rearLeftIntersection = PointToGroundIntersection(rearLeftWheelPivot.position - rearLeftWheelPivot.up * wheelRadius);
			rearRightIntersection = PointToGroundIntersection(rearRightWheelPivot.position - rearRightWheelPivot.up * wheelRadius);
		}

		private GroundIntersection PointToGroundIntersection(Vector3 point)
		{
			var gi = new GroundIntersection();
			gi.point = point;

			// The ray starts 2 units above the point and is unbounded downward, so ground up to 2
			// units above a sunken contact point is still found, giving a positive delta y; the
			// first hit is the topmost Ground surface below the ray start.
			var height = 2.0f;

			var ray = new Ray(point + Vector3.up * height, -Vector3.up);
			RaycastHit hit;
			LayerMask layerMask = LayerMask.GetMask(new string[]{ "Ground" });

			if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
			{
				gi.intersects = true;
				gi.intersection = hit.point;
				gi.delta = (hit.point - point);
			}

			return gi;
		}

		/// <summary>
		/// Signed degrees from asin(|height| / dist); height -0.2 and dist 2 give about -5.74. The
		/// result is a number only while |height| does not exceed dist.
		/// </summary>
		private float CarAngle(float height, float dist)
		{
			return Mathf.Asin(Mathf.Abs(height) / dist) * Mathf.Rad2Deg * Mathf.Sign(height);
		}
	}
}
