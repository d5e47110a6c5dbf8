/*
 * On start, sets this object's Light to hard shadows when the "Shadows" pref is 1 or unset,
 * otherwise to none.
 */
using UnityEngine;

public class LightController : MonoBehaviour
{
	void Start ()
	{
		if(PlayerPrefs.GetInt("Shadows",1) == 1)
		{
			this.gameObject.GetComponent<Light>().shadows = LightShadows.Hard;
		} else {
			this.gameObject.GetComponent<Light>().shadows = LightShadows.None;
		}
	}

	
	void Update () {
	
	}
}
