/*
 * Holds inspector-assigned disk and tire objects with their icon sprites, and has no behaviour of
 * its own.
 */
using UnityEngine;

public class DiskTire : MonoBehaviour
{
	public GameObject[] disks;

	public GameObject[] tires;

	public Sprite[] iconsDisks;

	public Sprite[] iconsTires;
}
