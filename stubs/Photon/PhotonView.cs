// Stand-in for Photon PUN's PhotonView, PhotonPlayer, the PunRPC attribute and the Photon namespace,
// not the real thing: views of the one offline client.
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public int viewID;
	public bool isMine;
}

public class PhotonPlayer
{
	public int ID;
}

[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPC : System.Attribute
{
}

namespace Photon
{
	public class PunBehaviour : UnityEngine.MonoBehaviour
	{
	}
}
