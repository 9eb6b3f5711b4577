// Stands in for the engine's standard-asset CharacterMotor script: drives a CharacterController
// toward the input direction at the set speed and acceleration, with gravity, grounded by a ray
// down onto the track layer.
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class CharacterMotor : MonoBehaviour
{
	[System.Serializable]
	public class CharacterMotorMovement
	{
		public float maxForwardSpeed = 10f;
		public float maxGroundAcceleration = 30f;
		public float gravity = 10f;
		public float maxFallSpeed = 20f;
		public float jumpSpeed = 5f;
		public Vector3 velocity;
	}

	const int GroundMask = 1 << 8;
	const float GroundReach = 0.5f;

	public CharacterMotorMovement movement = new CharacterMotorMovement();
	public Vector3 inputMoveDirection = Vector3.zero;
	public bool inputJump;

	bool grounded;
	CharacterController controller;

	void Awake()
	{
		controller = GetComponent<CharacterController>();
	}

	public bool IsGrounded()
	{
		return grounded;
	}

	public void SetVelocity(Vector3 velocity)
	{
		movement.velocity = velocity;
	}

	void FixedUpdate()
	{
		float deltaTime = Time.deltaTime;
		if (deltaTime <= 0f)
			return;

		Vector3 velocity = movement.velocity;
		Vector3 horizontal = new Vector3(velocity.x, 0f, velocity.z);
		Vector3 desired = inputMoveDirection * movement.maxForwardSpeed;
		Vector3 change = new Vector3(desired.x, 0f, desired.z) - horizontal;
		float maxChange = movement.maxGroundAcceleration * deltaTime;
		if (change.magnitude > maxChange)
			change = change.normalized * maxChange;
		horizontal += change;

		// The ground is looked for below the spot the racer moves to, from the controller's top down
		// to a little under its bottom; a racer on the ground is kept on it (up or down a slope).
		Vector3 step = horizontal * deltaTime;
		Vector3 top = transform.position + controller.center + step + Vector3.up * (controller.height * 0.5f);
		RaycastHit hit;
		if (velocity.y <= 0f && Physics.Raycast(top, Vector3.down, out hit, controller.height + GroundReach, GroundMask))
		{
			grounded = true;
			velocity.y = inputJump ? movement.jumpSpeed : 0f;
			step.y = hit.point.y - (top.y - controller.height);
		}
		else
		{
			grounded = false;
			velocity.y = Mathf.Max(velocity.y - movement.gravity * deltaTime, -movement.maxFallSpeed);
			step.y = velocity.y * deltaTime;
		}

		// The horizontal velocity kept is the part of the actual movement along the intended one, at
		// most that, so a blocked racer slows down and a collision's push does not become speed.
		Vector3 before = transform.position;
		controller.Move(step);
		Vector3 moved = (transform.position - before) / deltaTime;
		Vector3 direction = horizontal.normalized;
		horizontal = direction * Mathf.Clamp(Vector3.Dot(new Vector3(moved.x, 0f, moved.z), direction), 0f, horizontal.magnitude);
		movement.velocity = new Vector3(horizontal.x, velocity.y, horizontal.z);
	}
}
