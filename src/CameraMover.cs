/*
 * Pans, zooms and rotates a camera rig each frame from input unless locked is set. Pan moves
 * cameraPosition along this transform's forward and right directions with their y parts dropped,
 * so the rig stays level. Zoom changes the camera's field of view. Holding the right mouse button
 * locks the cursor and turns this transform about the vertical axis, which also turns the pan
 * directions.
 */
using System;
using Residuum.Interaction;
using UnityEngine;

namespace Residuum
{
	public class CameraMover : MonoBehaviour
	{

		public Transform cameraPosition;
		public Camera camera;
		public bool locked;

		private void Update()
		{
			if (locked)
			{
				return;
			}
			
			Vector2 moveDirection = Interaction.Interaction.Hardware.Pan();
			if (Math.Abs(moveDirection.y) > 0)
			{
				Vector3 forwardDirection = transform.forward;
				float forwardSpeed = Residuum.MovementSensitivity * moveDirection.y * Time.deltaTime;
				cameraPosition.position += new Vector3(forwardDirection.x * forwardSpeed, 0, forwardDirection.z * forwardSpeed);
			}
			if (Math.Abs(moveDirection.x) > 0)
			{
				Vector3 rightDirection = transform.right;
				float sideSpeed = Residuum.MovementSensitivity * moveDirection.x * Time.deltaTime;
				cameraPosition.position += new Vector3(rightDirection.x * sideSpeed, 0, rightDirection.z * sideSpeed);
			}

			float zoom = Interaction.Interaction.Hardware.Zoom();
			if (Math.Abs(zoom) > 0)
			{
				// A positive zoom narrows the view, and the result is kept between 20 and 90
				// degrees.
				camera.fieldOfView = Mathf.Clamp(camera.fieldOfView - zoom * Residuum.ZoomSensitivity, 20f, 90f);
			}

			if (Input.GetMouseButton(1))
			{
				Cursor.lockState = CursorLockMode.Locked;
				transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + new Vector3(0, Input.GetAxis("Mouse X") * Residuum.RotationSensitivity, 0));
			}
			else
			{
				Cursor.lockState = CursorLockMode.None;
			}
			
		}
	}
}
