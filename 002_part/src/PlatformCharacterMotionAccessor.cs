using UnityEngine;

// Reads the speed of a PlatformCharacterMotor for an AI that chases it: UpdateSpeed asks the
// motor, which answers with SetSpeed.
public class PlatformCharacterMotionAccessor : MonoBehaviour {
	private PlatformCharacterMotor motor;
	private float speed;

	public void SetTarget(Component target) {
		motor = target as PlatformCharacterMotor;
	}

	public void UpdateSpeed() {
		if (motor != null) motor.SetSpeedBySendingMessage(this);
	}

	public void SetSpeed(float motorSpeed) {
		speed = motorSpeed;
	}

	public float GetSpeed() {
		return speed;
	}
}
