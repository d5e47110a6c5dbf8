/*
 * Applies one Weather preset to the skybox, the directional light and the fog. SetWeather(true)
 * uses preset 0, and false picks any index, because the integer Random.Range excludes its upper
 * bound. The preset's fogEnd is kept in endFog. Update eases the fog in toward 40 while the car is
 * past distActivFog on x and setFog is on. In every other case it resets the fog end to endFog
 * each frame.
 */
using UnityEngine;

public class WeatherManager : MonoBehaviour {
	public Weather[] weathers;
	public bool baseWeather = true;
	public bool setFog;
	public Light dirLight;

	public float distActivFog = 2000f;

	public static WeatherManager instance;

	void Start()
	{
		instance = this;
		SetWeather (baseWeather);
		SetWeather (baseWeather);
	}


	public void SetWeather(bool i)
	{
		if (i)
			_setWeater (0);
		else
			_setWeater (Random.Range (0, weathers.Length));
	}

	private void _setWeater(int i)
	{
		RenderSettings.skybox = weathers [i].sky;
		dirLight.gameObject.transform.eulerAngles = weathers [i].lightRot;
		dirLight.color = weathers [i].lightColor;
		dirLight.intensity = weathers [i].lightInt;
		RenderSettings.fogColor = weathers [i].fogColor;
		RenderSettings.fogEndDistance = weathers [i].fogEnd;
		// Writes the tint into the shared sky material asset itself.
		weathers [i].sky.SetColor ("_Tint", weathers [i].skyColor);
		endFog = weathers [i].fogEnd;
	}

	float endFog = 50f;
	public void Update()
	{
		if (setFog && (bool)RCC_CarControllerV3.instance) {
			if (RCC_CarControllerV3.instance.gameObject.transform.position.x > distActivFog) {
				RenderSettings.fogEndDistance = Mathf.Lerp (RenderSettings.fogEndDistance, 40f, Time.deltaTime);
			} else
				RenderSettings.fogEndDistance = endFog;
		} else
			RenderSettings.fogEndDistance = endFog;
	}

}

/// <summary>
/// One weather preset, serializable so that the weathers array can be edited in the inspector.
/// </summary>
[System.Serializable]
public class Weather
{
	public Vector3 lightRot;
	public Material sky;
	public Color skyColor;
	public Color fogColor;
	public float fogEnd;
	public float lightInt = 1f;
	public Color lightColor = Color.white;
}
