/*
 * Builds and skins the car's wheels. Start instantiates the wheel prefab under each mount, turned
 * -90 degrees about Y for wheels and +90 for wheelsLeft, and scaled uniformly by s. It then
 * switches on the disk and tire variants whose indexes are saved under this object's name plus
 * "disk" or "tire". Start only switches the chosen variants on; Set later re-reads the same keys
 * and, on every DiskTire child, shows the chosen variant and hides the rest.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class WheelsTiresCarController : MonoBehaviour {
	public Transform[] wheels, wheelsLeft;
	public GameObject wheel;
	public float s;

	public static WheelsTiresCarController instance;

	void Start()
	{
		instance = this;
		int diskGive = ObscuredPrefs.GetInt (name + "disk");
		int tireGive = ObscuredPrefs.GetInt (name + "tire");
		foreach (Transform t in wheels) {
			GameObject g = Instantiate (wheel, t.position, t.rotation);
			g.transform.parent = t;
			g.transform.localEulerAngles = new Vector3 (0f, -90f, 0f);
			g.transform.localScale = new Vector3 (s, s, s);
			DiskTire dt = g.GetComponent<DiskTire> ();
			// The disk is skipped when the prefab has no disks, while the tire index is always
			// used.
			if (dt.disks.Length > 0) {
				dt.disks[diskGive].SetActive(true);
			}
			dt.tires [tireGive].SetActive (true);

		}
		foreach (Transform t in wheelsLeft) {
			GameObject g = Instantiate (wheel, t.position, t.rotation);
			g.transform.parent = t;
			g.transform.localEulerAngles = new Vector3 (0f, 90f, 0f);
			g.transform.localScale = new Vector3 (s, s, s);

			DiskTire dt = g.GetComponent<DiskTire> ();
			if (dt.disks.Length > 0) {
				dt.disks [diskGive].SetActive (true);
			}
			dt.tires [tireGive].SetActive (true);

		}
	}

	public void Set()
	{
		int diskGive = ObscuredPrefs.GetInt (name + "disk");
		int tireGive = ObscuredPrefs.GetInt (name + "tire");
		foreach (DiskTire dt in GetComponentsInChildren<DiskTire> ()) {
			for (int i = 0; i < dt.disks.Length; i++)
				dt.disks [i].SetActive (i == diskGive);
			for (int i = 0; i < dt.tires.Length; i++)
				dt.tires [i].SetActive (i == tireGive);
		}
	}

	void Update()
	{
		
	}
}
