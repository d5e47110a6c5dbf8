/*
 * Trigger that reacts when a Player-tagged collider enters, treating the zone as a finish
 * (EndArea), a fall zone (Fall) or an ordinary respawn point. For a locally owned networked car or
 * a bot, finish and fall events go out through the "bang" RPC as a payload of view ID and event
 * code, and a finish is also reported to MP_Mode. Other cases fall through to local handling,
 * which either ends the run through UI_Controller or stores a respawn position in LevelController.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SmartLocalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CheckPoint : MonoBehaviour
{
	public bool EndArea;

	public bool Fall;

	public bool isFinish;

	/// <summary>
	/// Gate for the trigger. It is cleared on entry and set back for fall and respawn zones, so
	/// only a finish zone stays spent after its first local hit.
	/// </summary>
	public bool active = true;

	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player" && active)
		{
			Debug.LogError("2");
			// Networked path: a PhotonView sits on the root or on the collider itself.
			if (other.transform.root.GetComponent<PhotonView>() || other.transform.GetComponent<PhotonView>())
			{
				Debug.LogError("3");
				// Cars owned by other clients are ignored, so the event is only sent from the
				// owning client.
				if (!other.transform.root.GetComponent<PhotonView>().isMine)
				{
					return;
				}
				Debug.LogError("4");
				// The payload is [viewID, code]. The code is 1 for a finish and 3 for a fall, and
				// it stays 0 for a plain checkpoint, which sends nothing and falls through.
				int[] payload = new int[2] { other.transform.root.GetComponent<PhotonView>().viewID, 0 };
				if (EndArea)
				{
					payload[1] = 1;
					if ((bool)MP_Mode.instance)
					{
						PhotonNetwork.RPC(other.transform.root.GetComponent<PhotonView>(), "bang", PhotonTargets.All, false, payload);
					}
					if ((bool)MP_Mode.instance)
					{
						MP_Mode.instance.sendFinish(other.transform.root.GetComponent<MP_Sync>().isBot);
					}
					return;
				}
				else if (Fall)
				{
					payload[1] = 3;
					PhotonNetwork.RPC(other.transform.root.GetComponent<PhotonView>(), "bang", PhotonTargets.All, false, payload);
					return;
				}
			}
			else if ((bool)other.transform.GetComponent<MP_Sync>() && other.transform.GetComponent<MP_Sync>().isBot)
			{
				Debug.LogError("alt 4");
				int[] payload = new int[2] { other.transform.root.GetComponent<PhotonView>().viewID, 0 };
				if (EndArea)
				{
					payload[1] = 1;
					if ((bool)MP_Mode.instance)
					{
						PhotonNetwork.RPC(other.transform.root.GetComponent<PhotonView>(), "bang", PhotonTargets.All, false, payload);
					}
					if ((bool)MP_Mode.instance)
					{
						MP_Mode.instance.sendFinish(other.transform.root.GetComponent<MP_Sync>().isBot);
					}
					Debug.LogError("5");
					return;
				}
				else if (Fall)
				{
					payload[1] = 3;
					PhotonNetwork.RPC(other.transform.root.GetComponent<PhotonView>(), "bang", PhotonTargets.All, false, payload);
					Debug.LogError("6");
					return;
				}
				else if (!Fall)
				{
					Debug.LogError("7");
				}
			}
			// While online, a zone marked isFinish does no local handling.
			if (PhotonNetwork.connectedAndReady && isFinish)
			{
				return;
			}
			// A fall by any MP_Sync object stops here without the local crash handling below; only
			// bots also send the RPC.
			if ((bool)other.transform.GetComponent<MP_Sync>() && Fall)
			{
				if (other.transform.GetComponent<MP_Sync>().isBot)
				{
					Debug.LogError("10");
					int[] payload = new int[2] { other.transform.root.GetComponent<PhotonView>().viewID, 0 };
					if (EndArea)
					{
						payload[1] = 1;
						if ((bool)MP_Mode.instance)
						{
							PhotonNetwork.RPC(other.transform.root.GetComponent<PhotonView>(), "bang", PhotonTargets.All, false, payload);
						}
						if ((bool)MP_Mode.instance)
						{
							MP_Mode.instance.sendFinish(other.transform.root.GetComponent<MP_Sync>().isBot);
						}
						Debug.LogError("11");
					}
					else if (Fall)
					{
						payload[1] = 3;
						PhotonNetwork.RPC(other.transform.root.GetComponent<PhotonView>(), "bang", PhotonTargets.All, false, payload);
						Debug.LogError("12");
					}
					else if (!Fall)
					{
						Debug.LogError("13");
					}
				}
				return;
			}
			active = false;
			if (EndArea)
			{
				UI_Controller.instance.whyEnd.text = Localisation.instance.GetText("crash");
				LevelController.instance.lastCheckPoint = LevelController.instance.resp.position;
				// Only a run with no recorded crashes counts toward the per-scene finish task. For
				// example, in a scene named "Level3" the key "Level3EndTaskprogress" goes from 2
				// to 3.
				if (LevelController.instance.countCrash == 0)
				{
					Debug.Log("EndNoCrash");
					int progress = ObscuredPrefs.GetInt(SceneManager.GetActiveScene().name + "EndTaskprogress", 0);
					ObscuredPrefs.SetInt(SceneManager.GetActiveScene().name + "EndTaskprogress", progress + 1);
					ObscuredPrefs.Save();
				}
				UI_Controller.instance.EndFuel();
				if ((bool)GoogleAnalyticsV4.instance)
				{
					// Analytics event labelled with the scene name and a value of 1.
					GoogleAnalyticsV4.instance.LogEvent("game", "endLevel", string.Empty + SceneManager.GetActiveScene().name, 1L);
				}
				UI_Controller.instance.whyEnd.text = Localisation.instance.GetText("finish");
				if ((bool)MP_Mode.instance)
				{
					// Uses the same finish code 1 as the RPC, at the car's current position.
					MP_Mode.instance.setBang(1, LevelController.instance.carGO.transform.position);
				}
			}
			else if (Fall)
			{
				// Only a non-bot car on the root gets the crash screen here; code 3 matches the
				// fall RPC.
				if ((bool)other.transform.root.GetComponent<MP_Sync>() && !other.transform.root.GetComponent<MP_Sync>().isBot)
				{
					UI_Controller.instance.EndFuel();
					UI_Controller.instance.whyEnd.text = Localisation.instance.GetText("crash");
					if ((bool)MP_Mode.instance && (bool)LevelController.instance && (bool)LevelController.instance.carGO)
					{
						MP_Mode.instance.setBang(3, LevelController.instance.carGO.transform.position);
						active = true;
					}
				}
				// Offline or outside a room, any fall ends the run, so a car without MP_Sync still
				// gets the crash screen.
				if (!PhotonNetwork.connectedAndReady || !PhotonNetwork.inRoom)
				{
					UI_Controller.instance.EndFuel();
					UI_Controller.instance.whyEnd.text = Localisation.instance.GetText("crash");
				}
				active = true;
			}
			else
			{
				// Plain checkpoint: bots and the player keep separate respawn points, and an
				// object without MP_Sync counts as the player.
				active = true;
				if ((bool)other.transform.root.GetComponent<MP_Sync>())
				{
					if (other.transform.root.GetComponent<MP_Sync>().isBot)
					{
						LevelController.instance.lastCheckPoint_bot = base.transform.position;
					}
					else
					{
						LevelController.instance.lastCheckPoint = base.transform.position;
					}
				}
				else
				{
					LevelController.instance.lastCheckPoint = base.transform.position;
				}
			}
		}
	}
}
