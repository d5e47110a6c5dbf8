/*
 * Trigger area that overwrites the forward friction of any wheel inside it, every physics step,
 * with a fixed curve built in Start.
 */
using UnityEngine;

public class Dirt : MonoBehaviour
{
	private WheelFrictionCurve v;

	private void OnTriggerStay(Collider other)
	{
		WheelCollider wheel = other.gameObject.GetComponent<WheelCollider>();
		if ((bool)wheel)
		{
			wheel.forwardFriction = v;
		}
	}

	private void OnTriggerExit(Collider other)
	{
	}

	private void Start()
	{
		v.extremumValue = 5f;
		v.extremumSlip = 5f;
		v.asymptoteSlip = 5f;
		v.asymptoteValue = 5f;
		v.stiffness = 8f;
	}

	private void Update()
	{
	}
}
