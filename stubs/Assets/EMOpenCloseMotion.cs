// Stand-in for the UI motion asset's EMOpenCloseMotion, not the real thing: no animation, Open shows
// its object and Close hides it.
using UnityEngine;

public class EMOpenCloseMotion : MonoBehaviour
{
	public string motionName;

	public void Open(string motion)
	{
		gameObject.SetActive(true);
		motionName = motion;
	}

	public void Close(bool immediate)
	{
		gameObject.SetActive(false);
	}
}
