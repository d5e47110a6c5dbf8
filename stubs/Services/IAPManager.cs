// Stand-in for the billing service's IAPManager, not the real thing: every purchase and restore
// answers unpaid, and nothing is ever granted.
using UnityEngine;

public class IAPManager : MonoBehaviour
{
	public static IAPManager instance;

	void Awake()
	{
		instance = this;
	}

	public void OnPurchaseClicked(string productId)
	{
		Debug.Log("Billing stand-in: " + productId + " not paid, nothing granted");
	}

	public void RestorePurchases()
	{
		Debug.Log("Billing stand-in: no paid purchases, nothing restored");
	}
}
