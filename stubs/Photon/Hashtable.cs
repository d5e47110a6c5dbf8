// Stand-in for Photon's ExitGames.Client.Photon.Hashtable and the ToStringFull extension, not the
// real thing: a dictionary in which a missing key reads as null.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key] {
			get { object v; return TryGetValue(key, out v) ? v : null; }
			set { base[key] = value; }
		}
	}
}

public static class PhotonExtensions
{
	public static string ToStringFull(this object[] data)
	{
		return data == null ? "null" : "{" + string.Join(", ", data) + "}";
	}
}
