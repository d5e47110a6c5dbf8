// Stand-in for Photon PUN's room types and event options, not the real thing: the offline client's
// own room, with this player alone in it.

public class Room
{
	public int PlayerCount = 1;
	public bool IsOpen;
	public bool IsVisible;
	public ExitGames.Client.Photon.Hashtable CustomProperties;
}

public class RoomOptions
{
	public byte MaxPlayers;
	public bool IsOpen = true;
	public bool IsVisible = true;
	public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby;
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public class RaiseEventOptions
{
	public EventCaching CachingOption;
	public ReceiverGroup Receivers;
	public int[] TargetActors;
	public byte InterestGroup;
}

public enum EventCaching { DoNotCache }

public enum ReceiverGroup { Others, All, MasterClient }

public enum PhotonTargets { All, Others, MasterClient }
