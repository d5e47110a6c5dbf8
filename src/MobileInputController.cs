/*
 * Feeds on-screen pedal and steering buttons into the active car controller each frame. Awake
 * restores the saved layout and falls back to the first pedal pair when the second is unassigned.
 * SetType saves the layout and shows its UI root. In layout 1 only gas and brake are written here,
 * and layout 2 also writes left and right.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class MobileInputController : MonoBehaviour
{
	public RCC_UIController gas;
	public RCC_UIController brake;
	public RCC_UIController gas1;
	public RCC_UIController brake1;
	
	public RCC_UIController left;
	public RCC_UIController right;
	
	 float gasInput;

	RCC_CarControllerV3 car;

	public GameObject type1;
	public GameObject type2;
	public static MobileInputController instance;

	public int type = 1;
	void Awake()
	{
		instance = this;

		if(gas1 == null)
		{
			gas1 = gas;
		}
		if (brake1 == null)
		{
			brake1 = brake;
		}

		// Defaults to layout 1 when nothing is saved; any value other than 1 selects layout 2.
		type = PlayerPrefs.GetInt("typeControll", 1);
		SetType();
	}

	public void SetType()
	{
		PlayerPrefs.SetInt("typeControll", type);
		PlayerPrefs.Save();
		if(type == 1)
		{
			type1.SetActive(true);
			type2.SetActive(false);
		}
		else
		{
			type1.SetActive(false);
			type2.SetActive(true);
			

		}

	}
    private void Update()
    {
	
		if (type == 1)
		{
			

			// Inputs are written only while a car controller instance exists, so frames without a
			// car skip them.
			if (RCC_CarControllerV3.instance)
			{
				RCC_CarControllerV3.instance.gasInput = gas.input;
			}

			if (RCC_CarControllerV3.instance)
			{
				RCC_CarControllerV3.instance.brakeInput = brake.input;
			}

		}
		else
		{
			if (RCC_CarControllerV3.instance)
			{
				RCC_CarControllerV3.instance.gasInput = gas1.input;
			}

			if (RCC_CarControllerV3.instance)
			{
				RCC_CarControllerV3.instance.brakeInput = brake1.input;
			}
			if (RCC_CarControllerV3.instance)
			{
				RCC_CarControllerV3.instance.leftInput = left.input;
			}

			if (RCC_CarControllerV3.instance)
			{
				RCC_CarControllerV3.instance.rightInput = right.input;
			}
		}
		

    }




}
