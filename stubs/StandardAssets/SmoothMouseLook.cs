// Replacement for SmoothMouseLook (a community mouse-look script, not in the repository): turns its transform with the mouse, smoothed over a few frames.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each frame adds "Mouse X" × sensitivityX to the yaw and "Mouse Y" × sensitivityY to the pitch
/// (mouse up looks up), each clamped to its minimum and maximum, and turns the transform from the
/// rotation it had at Start by the mean of the last frameCounter frames' angles: yaw about its up
/// axis, then pitch about its right axis. axes limits the look to one of the two.
/// </summary>
public class SmoothMouseLook : MonoBehaviour
{
	public enum RotationAxes
	{
		MouseXAndY,
		MouseX,
		MouseY
	}

	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15.0f;
	public float sensitivityY = 15.0f;
	public float minimumX = -360.0f;
	public float maximumX = 360.0f;
	public float minimumY = -60.0f;
	public float maximumY = 60.0f;
	public int frameCounter = 20;

	private float rotationX;
	private float rotationY;
	private readonly Queue<float> recentX = new Queue<float>();
	private readonly Queue<float> recentY = new Queue<float>();
	private Quaternion originalRotation;

	private void Start()
	{
		originalRotation = transform.localRotation;
	}

	private void Update()
	{
		Quaternion yaw = Quaternion.identity;
		Quaternion pitch = Quaternion.identity;
		if (axes != RotationAxes.MouseY)
		{
			rotationX = Mathf.Clamp(rotationX + Input.GetAxis("Mouse X") * sensitivityX, minimumX, maximumX);
			yaw = Quaternion.AngleAxis(Average(recentX, rotationX), Vector3.up);
		}
		if (axes != RotationAxes.MouseX)
		{
			rotationY = Mathf.Clamp(rotationY + Input.GetAxis("Mouse Y") * sensitivityY, minimumY, maximumY);
			pitch = Quaternion.AngleAxis(-Average(recentY, rotationY), Vector3.right);
		}
		transform.localRotation = originalRotation * yaw * pitch;
	}

	/// <summary>
	/// Adds the newest angle to the last frameCounter ones and returns their mean.
	/// </summary>
	private float Average(Queue<float> recent, float newest)
	{
		recent.Enqueue(newest);
		while (recent.Count > Mathf.Max(1, frameCounter))
		{
			recent.Dequeue();
		}
		float sum = 0.0f;
		foreach (float angle in recent)
		{
			sum += angle;
		}
		return sum / recent.Count;
	}
}
