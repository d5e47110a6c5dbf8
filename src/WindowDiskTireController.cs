/*
 * Rebuilds the disk and tire shop lists each time the window is enabled, using the DiskTire
 * component on the current car's wheel. Old entries are destroyed, then one ItemListWheelsTires is
 * created per disk and per tire with its icon, index, type, price and buy-button state. A list
 * with no entries is hidden. Without a WheelsTiresCarController, both lists are only cleared.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
public class WindowDiskTireController : MonoBehaviour {
    public ItemListWheelsTires item;
    public RectTransform listDisk;
    public RectTransform listTires;
    void OnEnable() {
        if (WheelsTiresCarController.instance) {
            // Removing entries left from an earlier opening keeps repeated openings from stacking
            // duplicates.
            var c = listDisk.GetComponentsInChildren<ItemListWheelsTires>();
            for (int i = 0; i < c.Length; i++) {
                Destroy(c[i].gameObject);
            }
            c = listTires.GetComponentsInChildren<ItemListWheelsTires>();
            for (int i = 0; i < c.Length; i++) {
                Destroy(c[i].gameObject);
            }
            DiskTire dt = WheelsTiresCarController.instance.wheel.GetComponent<DiskTire>();
            if (dt.disks.Length == 0) {
                listDisk.gameObject.SetActive(false);
            }
            else {
                listDisk.gameObject.SetActive(true);
                ItemListWheelsTires wt;
                for (int i = 0; i < dt.disks.Length; i++) {
                    wt = Instantiate(item, listDisk);
                    // iconsDisks is indexed alongside disks, so it needs at least as many entries.
                    wt.icon.sprite = dt.iconsDisks[i];
                    wt.count = i;
                    // Type 0 marks a disk and type 1 a tire, both sharing one item prefab.
                    wt.type = 0;
                    // Disk prices rise in steps of 1500: index 0 costs 1500 and index 2 costs
                    // 4500.
                    wt.price = (i + 1) * 1500;
                    wt.priceText.text =string.Empty+ wt.price;
                    Debug.Log(RCC_CarControllerV3.instance.gameObject.name+"diskOpen"+i);
                    // Ownership is stored per car name and index, such as the car name followed by
                    // "diskOpen2"; owned items hide their buy button.
                    if (ObscuredPrefs.GetBool(RCC_CarControllerV3.instance.gameObject.name+"diskOpen"+i)) {
                        wt.buttonBuy.SetActive(false);
                    }
                    // The first disk counts as owned, so its buy button is always hidden.
                    if (i==0) {
                        wt.buttonBuy.SetActive(false);
                    }
                }
            }
            if (dt.tires.Length == 0) {
                listTires.gameObject.SetActive(false);
            }
            else {
                listTires.gameObject.SetActive(true);
                ItemListWheelsTires wt;
                for (int i = 0; i < dt.tires.Length; i++) {
                    wt = Instantiate(item, listTires);
                    wt.icon.sprite = dt.iconsTires[i];
                    wt.count = i;
                    wt.type = 1;
                    // Tires follow the same scheme with steps of 1000, and their ownership keys
                    // use "tireOpen".
                    wt.price = (i + 1) * 1000;
                    wt.priceText.text =string.Empty+ wt.price;
                    if (ObscuredPrefs.GetBool(RCC_CarControllerV3.instance.gameObject.name+ "tireOpen" + i)) {
                        wt.buttonBuy.SetActive(false);
                    }

                    if (i == 0) {
                        wt.buttonBuy.SetActive(false);
                    }
                }
            }
        }
        else {
            // With no wheel controller, stale entries are still removed so the window opens empty.
            var c = listDisk.GetComponentsInChildren<ItemListWheelsTires>();
            for (int i = 0; i < c.Length; i++) {
                Destroy(c[i].gameObject);
            }
            c = listTires.GetComponentsInChildren<ItemListWheelsTires>();
            for (int i = 0; i < c.Length; i++) {
                Destroy(c[i].gameObject);
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
