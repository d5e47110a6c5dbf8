// Stand-in for the car-physics asset's touch button RCC_UIController, not the real thing: the host
// sets pressing on press and release, and input follows it.
using UnityEngine;

public class RCC_UIController : MonoBehaviour
{
	public bool pressing;
	public float input;

	void Update()
	{
		input = pressing ? 1f : 0f;
	}
}
