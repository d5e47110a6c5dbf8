/*
 * Loads the "menu" scene as soon as this object starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.ObscuredTypes; 

public class Loading : MonoBehaviour
{
	void Start ()
	{
		SceneManager.LoadScene("menu");			//Загрузка первоначальной сцены
	}

	void Update () {
	
	}
}
