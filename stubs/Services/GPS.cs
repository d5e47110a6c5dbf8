// Stand-in for the sign-in and cloud-save service GPS, not the real thing: signs in locally and keeps
// the saved string in cloud. The sign-in lasts the session, as the service's does, not one scene.
using UnityEngine;

public class GPS : MonoBehaviour
{
	public static GPS instance;
	static bool signedIn;
	public bool Authenticated { get { return signedIn; } }
	public string saveString;
	public string cloud;

	void Awake()
	{
		instance = this;
	}

	public void login()
	{
		signedIn = true;
		Debug.Log("Sign-in stand-in: signed in");
	}

	public void logout()
	{
		signedIn = false;
		Debug.Log("Sign-in stand-in: signed out");
	}

	public void SaveToCloud()
	{
		cloud = saveString;
		Debug.Log("Sign-in stand-in: saved to cloud " + cloud);
	}
}
