/*
 * Shows one networked car's race progress each frame and reacts to crash or finish RPCs. Update
 * writes the car's x distance from the spawn point to the local or enemy slider. It also holds the
 * handbrake once the car is marked finished and keeps the car controller's bot flag matching this
 * component. The bang RPC carries a view ID and an action code, and only the car whose PhotonView
 * matches acts on it. That car passes the action to MP_Mode.setBang. On the owning client it also
 * sets crash flags, task progress or the result panels.
 */
using UnityEngine;
using Photon;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;

public class MP_Sync : MonoBehaviour {

    PhotonView photonView;
	RCC_CarControllerV3 carController;
	Rigidbody rb;
	public bool isBot;
	public bool isFinish;
    // Use this for initialization
    void Start() {
        photonView = GetComponent<PhotonView>();
		carController = GetComponent<RCC_CarControllerV3>();
		rb = GetComponent<Rigidbody>();

    }

    // Update is called once per frame
    void Update() {
        if (LevelController.instance == null || LevelController.instance.resp == null)
            return;
        // The owner's human car feeds the local slider, and remote cars and bots feed the enemy
        // slider. Example: x of 150 with the spawn at 20 shows "130 m.".
        if (photonView.isMine && !isBot)
        {
            MP_UI.instance.sliderMe.value = transform.position.x - LevelController.instance.resp.position.x;
			MP_UI.instance.txt_SliderMe.text = "" + (int)(transform.position.x - LevelController.instance.resp.position.x) + " m.";
        }else
        {
            MP_UI.instance.sliderEnemy.value = transform.position.x - LevelController.instance.resp.position.x;
			MP_UI.instance.txt_SliderEnemy.text = "" + (int)(transform.position.x - LevelController.instance.resp.position.x) + " m.";
        }


        // The handbrake is reapplied every frame while speed stays above 0.1, which keeps a
        // finished car stopped.
        if (isFinish && LevelController.instance && carController.speed > 0.1f)
        {
            carController.handbrakeInput = 1;
        }
		if (carController!= null && carController.isBot != isBot)
		{
			carController.isBot = isBot;
		}

    }

    [PunRPC]
    private void bang(int[] cont)
    {
        // cont[0] is the target PhotonView ID and cont[1] is the action: 0 is a head crash and 1
        // is reaching the finish.
        if (cont == null || cont.Length < 2)
            return;
        if (GetComponent<PhotonView>().viewID == cont[0])
        {
            if (cont[1] == 0)
            {
                if (GetComponent<PhotonView>().isMine )
                {

                    if (AudioController.instance)
                        AudioController.instance.Play("scream");
					if (GoogleAnalyticsV4.instance)
						GoogleAnalyticsV4.instance.LogEvent("game", "headCrash", "car "+ObscuredPrefs.GetInt("currenCar",0), 1);
                    
                    if (isBot)
                    {
                        LevelController.instance.crash_bot = true;
                    }
                    else
                    {
                        LevelController.instance.crash = true;
                    }
                }

                // isView is true for remote cars and bots, so the action icon appears for the
                // opponent's car but not the local player's own.
                MP_Mode.instance.setBang(0, transform.position, !GetComponent<PhotonView>().isMine || isBot);
                return;
            }
            if (cont[1] == 1)
            {

                MP_Mode.instance.setBang(1, transform.position, !GetComponent<PhotonView>().isMine || isBot);
            }
            if (cont[1] == 2)
            {

                MP_Mode.instance.setBang(2, transform.position, !GetComponent<PhotonView>().isMine || isBot);
            }
            if (cont[1] == 3)
            {

                MP_Mode.instance.setBang(3, transform.position, !GetComponent<PhotonView>().isMine || isBot);
            }
            if (cont[1] == 4)
            {

                MP_Mode.instance.setBang(4, transform.position, !GetComponent<PhotonView>().isMine || isBot);
            }
            // On the owner's car, any action other than 0 and 1 ends the run. A human's car
            // increments the scene's end-task progress and calls EndFuel, and a bot's sets
            // crash_bot.
            if (cont[1] != 1 && GetComponent<PhotonView>().isMine)
            {
                if (!isBot)
                {
                    var num = ObscuredPrefs.GetInt (SceneManager.GetActiveScene().name+"EndTask"+"progress", 0);
                    ObscuredPrefs.SetInt (SceneManager.GetActiveScene().name+"EndTask"+"progress",num+1);
                    ObscuredPrefs.Save ();
                    UI_Controller.instance.EndFuel();
                } 
                else
                    LevelController.instance.crash_bot = true;
            }
            if (cont[1] == 1 && GetComponent<PhotonView>().isMine && !isBot)
            {
                Debug.LogError("МЫ ЗАКОНЧИЛИ ГОНКУ");
                isFinish = true;
                MP_UI.instance.go_Result.SetActive(true);
                MP_UI.instance.go_HUD.SetActive(false);
                MP_UI.instance.go_x2.SetActive(true);
                // If the opponent already finished, this player came second and gets the defeat
                // panel. Otherwise they get the win panel.
                if (MP_Mode.instance.enemyIsFinish)
                {
                    MP_UI.instance.go_Result_Win.SetActive(false);
                    MP_UI.instance.go_Result_Defeat.SetActive(true);
                }
                else
                {
                    MP_UI.instance.go_Result_Win.SetActive(true);
                    MP_UI.instance.go_Result_Defeat.SetActive(false);
                }

            }
        }

    }
}
