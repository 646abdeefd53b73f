using UnityEngine;

/// <summary>
/// Spins about one axis in degrees per second, easing between speeds.
/// </summary>
public class SpinObject : MonoBehaviour
{
	public enum Axis { Undefined = 0, X, Y, Z };
	public Axis SpinAxis;
	public Space	RotationSpace;
	public float Speed = 1f;
	
	private float currentSpeed;
	private float timeToMaxSpeed = 1f;		// How long does it take to transition to max speed?
	private float defaultSpeed;

	private float fromSpeed, accelerationTimer;

	void Awake() 
	{
		if (SpinAxis == Axis.Undefined) 
		{	// Default to the Y axis
			SpinAxis = Axis.Y;
		}

		defaultSpeed = Speed;
	}

	void OnEnable()
	{
		// Resets to the speed captured in Awake, which runs before the first OnEnable; a speed set
		// earlier by SetNewSpeed is dropped.
		SetNewSpeed( defaultSpeed, 1.0f );	// Set the speed back to default speed, and gently.
		currentSpeed = defaultSpeed;
	}

	public void SetNewSpeed( float newSpeed, float timeToNewSpeed )
	{
		fromSpeed = currentSpeed;
		Speed = newSpeed;
		// The ramp starts from whatever speed is current, so a call mid-ramp continues smoothly.
		timeToMaxSpeed = accelerationTimer = timeToNewSpeed;
	}
	
	void Update() 
	{
		// Update rotational spin speed over time.
		if( currentSpeed != Speed )
		{
			// Clamping keeps the timer at or above zero, so t never passes 1.
			accelerationTimer -= Mathf.Min( accelerationTimer, Time.deltaTime );
			// E.g. 0 to 90 over 1s: after 0.25s the timer is 0.75, t is 0.25, speed 22.5.
			float t = timeToMaxSpeed > 0 ? 1f - (accelerationTimer / timeToMaxSpeed) : 1f;
			currentSpeed = Mathf.Lerp( fromSpeed, Speed, t );			
		}

		if( currentSpeed == 0)
		{	// No spinning. Done.
			return;
		}

		if( SpinAxis == Axis.Y )
		{
		    transform.Rotate( Vector3.up * Time.deltaTime * currentSpeed, RotationSpace);
		} 
		else if ( SpinAxis == Axis.Z )
		{
		    transform.Rotate( Vector3.forward * Time.deltaTime * currentSpeed, RotationSpace);
		}
        else if (SpinAxis == Axis.X)
        {
            // Vector3.left is negative X, so positive speeds turn the opposite way to
            // Vector3.right.
            transform.Rotate(Vector3.left * Time.deltaTime * currentSpeed, RotationSpace);
        }
	}
}
