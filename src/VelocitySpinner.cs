using UnityEngine;

/// <summary>
/// Script that spins melon tire meshes to make it look like they are spinning while driving.
/// </summary>
public class VelocitySpinner : MonoBehaviour 
{
	public float SpinFactor;
	public float JumpDampening;
	public CharacterMotor Target;
	public MelonRacer Melon;

	Vector3 lastLocation;
	float spinSpeed;
	
	void LateUpdate () 
	{
		if (!Melon.IsFloating)
		{
			// Spin follows distance moved since last frame, so teleports give one large spin.
			spinSpeed = (Target.transform.position - lastLocation).magnitude * -SpinFactor;

			if (!Target.IsGrounded())
			{
				spinSpeed *= JumpDampening;
			}

			transform.RotateAroundLocal(Vector3.left, spinSpeed);
			// Not updated while floating, so the first frame after landing counts the whole
			// distance moved while floating.
			lastLocation = Target.transform.position;
		}
	}
}
