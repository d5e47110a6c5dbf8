/*
 * Keeps two sphere objects on the points p1 and p2 every frame, after detaching them and hiding
 * their meshes.
 */
using UnityEngine;

public class CollisionController : MonoBehaviour
{
	public Transform s1;

	public Transform s2;

	public Transform p1;

	public Transform p2;

	private void Start()
	{
		// The spheres are detached so that only Update moves them. Every other sphereContr in the
		// scene is then destroyed.
		s1.parent = null;
		s2.parent = null;
		s1.GetComponent<MeshRenderer>().enabled = false;
		s2.GetComponent<MeshRenderer>().enabled = false;
		sphereContr[] spheres = Object.FindObjectsOfType<sphereContr>();
		foreach (sphereContr sphere in spheres)
		{
			if (sphere.gameObject != s1.gameObject && sphere.gameObject != s2.gameObject)
			{
				Object.Destroy(sphere.gameObject);
			}
		}
	}

	private void Update()
	{
		if ((bool)this && (bool)s1 && (bool)s2 && (bool)p1 && (bool)p2)
		{
			s1.position = p1.position;
			s2.position = p2.position;
		}
	}
}
