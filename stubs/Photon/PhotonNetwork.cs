// Stand-in for Photon PUN's PhotonNetwork (classic API), not the real thing: no server, one offline
// client that is always the master and plays alone. Callbacks reach every active MonoBehaviour at once.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);
	public static event EventCallback OnEventCall;

	public static Dictionary<string, GameObject> PrefabCache = new Dictionary<string, GameObject>();
	public static bool connected;
	public static bool insideLobby;
	public static bool isMasterClient = true;
	public static Room room;
	public static PhotonPlayer player = new PhotonPlayer { ID = 1 };
	static int lastViewID = 1000;

	public static bool connectedAndReady { get { return connected; } }
	public static bool inRoom { get { return room != null; } }

	public static void ConnectUsingSettings(string gameVersion)
	{
		connected = true;
		Engine.Broadcast("OnConnectedToPhoton");
		JoinLobby();
	}

	static void JoinLobby()
	{
		insideLobby = true;
		Engine.Broadcast("OnJoinedLobby");
	}

	public static void JoinRandomRoom(ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		// In this stub matching never succeeds, unlike Photon, which can join an open room; each
		// call answers with the failure callback and its code and message.
		Engine.Broadcast("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" });
	}

	public static void CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		room = new Room { CustomProperties = roomOptions.CustomRoomProperties ?? new ExitGames.Client.Photon.Hashtable(), IsOpen = roomOptions.IsOpen, IsVisible = roomOptions.IsVisible };
		insideLobby = false;
		Engine.Broadcast("OnJoinedRoom");
	}

	public static void LeaveRoom(bool becomeInactive = true)
	{
		if (room == null)
			return;
		room = null;
		Engine.Broadcast("OnLeftRoom");
		if (connected)
			JoinLobby();
	}

	public static void Disconnect()
	{
		if (room != null) {
			room = null;
			Engine.Broadcast("OnLeftRoom");
		}
		connected = false;
		insideLobby = false;
		Engine.Broadcast("OnDisconnectedFromPhoton");
	}

	public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
	{
		if (room == null)
			return false;
		ReceiverGroup to = options == null ? ReceiverGroup.Others : options.Receivers;
		if (to != ReceiverGroup.Others && OnEventCall != null)
			OnEventCall(eventCode, eventContent, player.ID);
		return true;
	}

	public static void RPC(PhotonView view, string methodName, PhotonTargets target, bool encrypt, params object[] parameters)
	{
		if (target == PhotonTargets.Others)
			return;
		foreach (Component c in view.gameObject.components.ToArray())
			for (System.Type t = c.GetType(); t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == methodName && m.IsDefined(typeof(PunRPC), true) && m.GetParameters().Length == parameters.Length)
						m.Invoke(c, parameters);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		// Only PrefabCache is searched, with no fallback to Resources as in Photon, and an unknown
		// name throws KeyNotFoundException.
		GameObject go = (GameObject)Object.Instantiate(PrefabCache[prefabName], position, rotation);
		foreach (PhotonView v in go.transform.GetComponentsInChildren<PhotonView>()) {
			v.viewID = ++lastViewID;
			v.isMine = true;
		}
		return go;
	}

	public static void Destroy(PhotonView targetView)
	{
		Object.Destroy(targetView.gameObject);
	}
}
