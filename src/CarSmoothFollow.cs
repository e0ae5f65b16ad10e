/*
 * A component holding a target transform, a boat controller and a rigidbody, with no behaviour of
 * its own.
 */
using UnityEngine;

public class CarSmoothFollow : MonoBehaviour
{
	public Transform target;
	public MotorBoatControl MotorBoatControlScript;
	public Rigidbody parentRigidbody;
}
