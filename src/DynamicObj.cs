/*
 * Stores a physics object's starting pose and restores it on Restart. It also re-enables the mesh
 * and collider of an attached DestController.
 */
using UnityEngine;

public class DynamicObj : MonoBehaviour
{
	private Vector3 p;

	private Vector3 rot;

	private Rigidbody r;

	private DestController dc;

	public void SetPosition()
	{
		r = GetComponent<Rigidbody>();
		p = base.transform.position;
		rot = base.transform.eulerAngles;
		dc = GetComponent<DestController>();
	}

	public void Restart()
	{
		if (!this)
		{
			return;
		}
		// If SetPosition was never called, the current pose becomes the stored one.
		if (!r)
		{
			r = GetComponent<Rigidbody>();
			p = base.transform.position;
			rot = base.transform.eulerAngles;
			dc = GetComponent<DestController>();
		}
		if (!r)
		{
			return;
		}
		r.isKinematic = true;
		base.transform.position = p;
		base.transform.eulerAngles = rot;
		r.isKinematic = false;
		if ((bool)dc)
		{
			dc.mc.enabled = true;
			dc.mr.enabled = true;
		}
	}
}
