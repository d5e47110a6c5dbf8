/*
 * Breakable object: a Player-tagged hit plays the break sound at a random pitch, hides its mesh
 * and collider, and starts the particles.
 */
using UnityEngine;

public class DestController : MonoBehaviour
{
	public ParticleSystem destr;

	public MeshRenderer mr;

	public MeshCollider mc;

	public AudioSource audio;

	public AudioClip d;

	private void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.tag == "Player")
		{
			audio.pitch = Random.Range(1.01f, 1.5f);
			audio.PlayOneShot(d);
			mr.enabled = false;
			mc.enabled = false;
			destr.Play();
		}
	}
}
