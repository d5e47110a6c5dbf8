/*
 * Only holds two Transform references, pointLeft and pointRight, filled from outside.
 */
using UnityEngine;

public class Block : MonoBehaviour {
	public Transform pointLeft, pointRight;
}
