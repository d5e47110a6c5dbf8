/*
 * Fuel pickup: the local car's entry credits the refilled amount to a saved task counter, plays
 * sounds, refills the tank, shows a brief effect and disables the pickup.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class FuelController : MonoBehaviour
{
	public GameObject fullFuel;

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			// A remote player's car only hides the pickup on this client, with no refuelling.
			if ((bool)other.transform.root.GetComponent<PhotonView>() && !other.transform.root.GetComponent<PhotonView>().isMine)
			{
				base.gameObject.SetActive(false);
				return;
			}
			int progress = ObscuredPrefs.GetInt("fuelTaskprogress", 0);
			// Adds the missing fuel, truncated to an int. For example, fuelMax 100 and fuel 37.6
			// add 62.
			ObscuredPrefs.SetInt("fuelTaskprogress", progress + (int)(RCC_CarControllerV3.instance.fuelMax - RCC_CarControllerV3.instance.fuel));
			ObscuredPrefs.Save();
			if ((bool)AudioController.instance)
			{
				AudioController.instance.Play("fuel");
			}
			if ((bool)AudioController.instance)
			{
				AudioController.instance.Play("upgrade");
			}
			// The refill target comes from CarSettings, not from the car's own fuelMax used for
			// the counter.
			RCC_CarControllerV3.instance.fuel = CarSettings.instance.fuelMax;
			GameObject effect = Object.Instantiate(fullFuel, new Vector3(base.transform.position.x + 1.5f, base.transform.position.y + 2f, base.transform.position.z - 3f), default(Quaternion));
			Object.Destroy(effect, 2f);
			base.gameObject.SetActive(false);
		}
	}
}
