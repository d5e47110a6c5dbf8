// Stand-in for the car-physics asset's RCC_CarControllerV3 (as the game extended it with fuel, isBot
// and instance), not the real thing: the car drives along +x on the ground through its Rigidbody;
// coasting loses less speed than the weakest winch pull gives, and the tank empties at its own rate.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
	public static RCC_CarControllerV3 instance;
	public float fuel = 100f, fuelMax = 100f, fuelPerSecond = 100f / 60f;
	public float gasInput, brakeInput, leftInput, rightInput, handbrakeInput;
	public float speed, maxspeed = 100f, engineTorque = 200f;
	public bool isBot;

	void Start()
	{
		if (!isBot)
			instance = this;
	}

	void FixedUpdate()
	{
		float dt = Time.deltaTime;
		Rigidbody rb = GetComponent<Rigidbody>();
		if (isBot)
			gasInput = 1f;
		if (rb)
			speed = rb.velocity.x * 3.6f;
		if (gasInput > 0f && fuel > 0f && speed < maxspeed)
			speed = System.Math.Min(maxspeed, speed + engineTorque / 10f * gasInput * dt);
		if (brakeInput > 0f || handbrakeInput > 0f)
			speed -= 60f * System.Math.Max(brakeInput, handbrakeInput) * dt;
		else if (gasInput <= 0f || fuel <= 0f)
			speed -= 2f * dt;
		speed = System.Math.Max(0f, speed);
		fuel -= fuelPerSecond * gasInput * dt;
		if (rb)
			rb.velocity = new Vector3(speed / 3.6f, 0f, rb.velocity.z);
	}
}
