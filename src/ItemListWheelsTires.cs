/*
 * One shop entry for a disk (type 0) or a tire (any other type) of the current car: Buy pays
 * through the garage and saves the item as open, and Choose saves it as the car's pick and
 * reapplies the wheels.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ItemListWheelsTires : MonoBehaviour {
	public Image icon;
	public int count;
	public int type;
	public int price;
	public Text priceText;
	public GameObject buttonBuy;

	public void Buy()
	{
		if ((bool)AudioController.instance)
			AudioController.instance.Play ("click");
		if (UI_Garage_controller.instance.Buy (price)) {
			// The key joins the car object's name, the kind and count, so a car named Car with
			// disk 2 gives "CardiskOpen2".
			ObscuredPrefs.SetBool (RCC_CarControllerV3.instance.gameObject.name + (type == 0 ? "diskOpen" : "tireOpen") + count, true);
			ObscuredPrefs.Save ();
			buttonBuy.SetActive (false);
		} else
			UI_Garage_controller.instance.noMoney.SetActive (true);
	}

	public void Choose()
	{
		if (buttonBuy.activeSelf)
			return;
		ObscuredPrefs.SetInt (RCC_CarControllerV3.instance.gameObject.name + (type == 0 ? "disk" : "tire"), count);
		ObscuredPrefs.Save ();
		WheelsTiresCarController.instance.Set ();
	}
}
