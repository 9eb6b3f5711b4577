using UnityEngine;

/// <summary>
/// Script that tilts the character (well, it's currently attached to the body) while he turns left or right.
/// </summary>
public class TurnTilter : MonoBehaviour
{
	public MelonRacer Melon;
	public CharacterMotor Target;

	public float RotationFactor;
	public float RotationDampening;

	private Vector3 lastForward;
	private float rotationAngle;
	private float speedDampFactor;
	private float zRotation;

	void LateUpdate()
	{
		//we only want to tilt the character while he is driving
		speedDampFactor = Mathf.Clamp(Target.movement.velocity.magnitude / 20, 0, 1);

        // Heading change since last frame in degrees, signed by turn side and negated when the
        // cross product points up.
        rotationAngle = AngleDir(Melon.transform.forward, lastForward, Vector3.up);

		// Eases from the last tilt, in degrees, towards the target tilt.
		zRotation = Mathf.Lerp(zRotation, rotationAngle * RotationFactor * speedDampFactor,
		                       Time.deltaTime * RotationDampening);
		
		transform.localRotation = Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y, zRotation);

		// Stored after use, so the first frame compares against a zero vector.
		lastForward = Melon.transform.forward;
	}

	/// <summary>
	/// Determines the signed angle between two vectors around the up axis, used to decide how much to tilt.
	/// </summary>
	/// <returns>The dir.</returns>
	/// <param name="fwd">Only works in the XZ plane. This is the forward direction, with length.</param>
	/// <param name="targetDir">target Position relative to Forward.</param>
	/// <param name="up">Up.</param>
	float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		Vector3 perp = Vector3.Cross(fwd, targetDir);

		float dir = Vector3.Dot(perp, up);

		float angle = Vector3.Angle(fwd, targetDir);

		if (dir > 0.0f)
		{
			return angle * -1f;
		}
		if (dir < 0.0f)
		{
			return angle;
		}

		return 0.0f;
	}
}
