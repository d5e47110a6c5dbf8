using System;
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MP_Connect : MonoBehaviour
{
	//singleton
    public static MP_Connect instance;
    //используемая версия игры
    public string version = "1";
    //массив префабов машин
    public GameObject[] prefabCars;


    //карта для гонки
    public string[] maps;
    public string map="-";

    //отключились от фотона
    bool isDisconnectedFromPhoton;

    bool isTimerJoin;
    float timerJoin;

    public bool isGoToNewRace;

    /// <summary>
    /// A newer instance destroys the old one, so the one loaded last survives scene changes.
    /// </summary>
    void Awake()
    {
         
        //инициализация singleton
        if (instance != null) Destroy(instance.gameObject);
        instance = this;

        //подключаем данный объект и класс на другие сцены
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(this);

        //событие запущенной сцены
        SceneManager.sceneLoaded += OnSceneLoaded;
       

    }

    void Start()
    {

    }

    void Update()
    {

        // Joining waits 2 seconds after entering the lobby, counted down in Update, before trying
        // a random room.
        if (isTimerJoin)
        {
            if (timerJoin > 0f)
            {
                timerJoin -= Time.deltaTime;
            }
            else
            {
                isTimerJoin = false;
                joinRand();
            }
        }
    }

    //кнопка играть
    public void clickPlayMP()
    {
        //если не подключен то подключаемся
        if (!PhotonNetwork.connectedAndReady || !PhotonNetwork.insideLobby)
        {
            connectToPhoton();
        }
        else
        {
			
            //иначе пытаемся найти рандомную комнату
            ExitGames.Client.Photon.Hashtable expectedProperties = new ExitGames.Client.Photon.Hashtable() { { "m", map } };

            // Matches only rooms whose "m" property equals the current map and whose max players
            // is 2.
            PhotonNetwork.JoinRandomRoom(expectedProperties, 2);
        }
    }

	//пподключение к фотону
    public void connectToPhoton()
    {
        Debug.LogError("Присоединяемся к фотону...");
        PhotonNetwork.ConnectUsingSettings(version);
    }

    //подключились к фотону
    void OnConnectedToPhoton()
    {
        Debug.LogError("Присоединяемся к фотону...OK!");
    }

    //зашли в лобби
    void OnJoinedLobby()
    {
        Debug.LogError("Присоединяемся к рандомной комнате...");
        timerJoin = 2f;
        isTimerJoin = true;
    }

    //пытаемся зайти в рендомную комнату
    void joinRand()
    {
        ExitGames.Client.Photon.Hashtable expectedProperties = new ExitGames.Client.Photon.Hashtable() { { "m", map } };
        PhotonNetwork.JoinRandomRoom(expectedProperties, 2);

    }

    //ошибка подключения к фотону
    void OnFailedToConnectToPhoton()
    {
        
        Debug.LogError("Присоединяемся к фотону...ERROR");
        if (UI_Multyplayer.instance)
        {
            UI_Multyplayer.instance.connecting.SetActive(false);
            UI_Multyplayer.instance.error.SetActive(true);
        }
        // Reconnects right away after a failed connection, so connection attempts repeat until one
        // succeeds.
        connectToPhoton();
    }

    //потеряна связь с фотоном
    void OnDisconnectedFromPhoton()
    {
       
        Debug.LogError("Соединение разорвано!");
        if (SceneManager.GetActiveScene().name != "menu")
        {
          
            SceneManager.LoadScene("menu");
        }
        else if (UI_Multyplayer.instance)
        {
            UI_Multyplayer.instance.connecting.SetActive(false);
            UI_Multyplayer.instance.error.SetActive(true);
            
        }

    }

    //загрузка сцены
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        //переход на трансферную сцену для следующей гонки
        if (isGoToNewRace && scene.name == "transition")
        {
            // Starts matchmaking again as soon as the transition scene loads while isGoToNewRace
            // is set.
            clickPlayMP();
            return;
        }

        
    }

    //подключились к комнате
    void OnJoinedRoom()
    {
        Debug.LogError("Присоединяемся к рандомной комнате...OK!");

        //показываем сообщение о подключение
        if (UI_Multyplayer.instance)
        {

            UI_Multyplayer.instance.JoinRoom();

        }

        //переходим в комнату
        
        SceneManager.LoadScene((string)PhotonNetwork.room.CustomProperties["m"]);


    }

	//покинули керамтнуу
    void OnLeftRoom()
    {
    }

	//ошибка в фотоне. создаем комнату
    void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        // The int Range excludes maps.Length, so the index is always valid; the rounding does not
        // change it.
        map = maps[Mathf.RoundToInt(UnityEngine.Random.Range(0, maps.Length))];
        Debug.LogError("JoinFailed " + codeAndMsg.ToStringFull());
        // "m" is listed as a lobby property so JoinRandomRoom can filter on it.
        RoomOptions roomOptions = new RoomOptions() { MaxPlayers = 2, CustomRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "m", map } }, CustomRoomPropertiesForLobby = new string[] { "m" }, IsOpen = true, IsVisible = true };

        PhotonNetwork.CreateRoom(RandomString(10), roomOptions, TypedLobby.Default);
    }

	//противник отключился
    void OnPhotonPlayerDisconnected(PhotonPlayer other)
    {
        // A leaving opponent is reported as player 2 hit at a far-off position.
        MP_Mode.instance.setBang(2, new Vector3(10000f, 10000f, 10000f), true);

    }

    public void OnMasterClientSwitched(PhotonPlayer player)
    {

        // When the local player becomes master, the room is closed and hidden so no new player
        // joins a race already under way.
        if (PhotonNetwork.isMasterClient)
        {
            //"пометили" комнату закрытой и невидимой в лобби
            PhotonNetwork.room.IsOpen = false;
            PhotonNetwork.room.IsVisible = false;
        }
    }

	//получить случайную машину
    public GameObject getRandomCar()
    {
        return prefabCars[Mathf.RoundToInt(UnityEngine.Random.Range(0, prefabCars.Length))];
    }

	//генерируем строку рандомную
    public string RandomString(int size)
    {
        //Initiate objects & vars  
        StringBuilder builder = new StringBuilder();
        System.Random random = new System.Random();
        char ch;
        //Loop  
        for (int i = 0; i < size; i++)
        {
            if (random.Next(0, 2) == 1)
            {
                // 26 * NextDouble() + 65 gives codes 65..90 (A-Z); the branch below with 97 gives
                // 97..122 (a-z). The result is a 10-letter room name.
                ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * random.NextDouble() + 65)));
            }

            else
            {
                ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * random.NextDouble() + 97)));
            }
            //append the value  
            builder.Append(ch);
        }
        //return the random string  
        return builder.ToString();
    }
}
