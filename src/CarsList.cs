/*
 * Car prefabs, which LevelController indexes by the saved "currenCar" number.
 */
using UnityEngine;

public class CarsList : MonoBehaviour {
	public GameObject[] cars;
	public static CarsList instance;

	void Awake()
	{
		instance = this;
	}
}
