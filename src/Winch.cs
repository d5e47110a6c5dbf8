/*
 * Fires the winch rope. While can is true, a click casts a ray from the main camera, and hitting a
 * collider tagged "ground" anchors the rope at the hit point with this object's z. While the rope
 * is attached, the line runs from beginWinch to the anchor and pulls the car's Rigidbody toward
 * the anchor. The rope releases through UI_Controller.CloseWinch once it is longer than 15 units
 * or the anchor lies more than 2 units behind beginWinch on x.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Winch : MonoBehaviour {
	public Transform beginWinch;
	Vector3 position;
	public Vector3 positionEnd;
	public LineRenderer winch;
	Rigidbody rg;
	[HideInInspector]
	public bool goWingh;
	public bool can;
	public float power = 1000f;
	public static Winch instance;

	void Awake()
	{
		instance = this;
	}

	// Update is called once per frame
	void Update () 
	{
		// Both points sit at beginWinch, so the line has zero length.
		if (!goWingh) {
			winch.SetPosition (0, beginWinch.position);
			winch.SetPosition (1, beginWinch.position);
		} else {
			winch.SetPosition (0, beginWinch.position);
			winch.SetPosition (1, position);
			if ((bool)RCC_CarControllerV3.instance && rg == null) { 
				rg = RCC_CarControllerV3.instance.gameObject.GetComponent<Rigidbody>();	
			}
			// The direction is normalized, so the pull is always power in magnitude, whatever the
			// distance to the anchor.
			Vector3 f = -(rg).transform.position + position;
			rg.AddForceAtPosition (f.normalized * power, position);

			if (Vector3.Distance (beginWinch.position, position) > 15f) {
				goWingh = false;
				can = true;
				UI_Controller.instance.CloseWinch ();
			}

			// With beginWinch at x 10 and the anchor at 7.5, the gap of 2.5 exceeds 2 and the rope
			// releases.
			if (beginWinch.position.x - position.x > 2)
			{
				goWingh = false;
				can = true;
				UI_Controller.instance.CloseWinch();
			}

		}
		if (Input.GetMouseButtonDown(0) && can) {
			Debug.Log ("34234");
			Ray r = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit h;
			if (Physics.Raycast(r, out h, Mathf.Infinity))
			{
				Debug.Log (h.collider.tag);
				if (h.collider.tag == "ground") {
					position = new Vector3 (h.point.x, h.point.y, transform.position.z);
					goWingh = true;
					UI_Controller.instance.buttonWinchClose.SetActive (true);
					can = false;
				}
			}
		}
	}
}
