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
		}
		// Kept while floating too, so landing gives no spin for the distance floated.
		lastLocation = Target.transform.position;
	}
}
