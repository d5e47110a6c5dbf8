/*
 * Runs a daily set of five loot crates opened with keys. Start loads the key count and calls
 * GetStatusCrate, which resets crates and tops up keys when the day of the month changes, then
 * redraws each crate from its saved flag. OpenLootBox spends a key, saves the crate as opened and
 * grants one of five random rewards, writing straight to prefs and the garage UI. RefreshBox and
 * GetKey show a rewarded ad and then reopen every crate or add a key.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
public class LootBoxController : MonoBehaviour
{

	public GameObject rewardGold;
    public GameObject rewardExp;
    public GameObject rewardDisk;
    
    public Text textGold;
    public Text textExp;
    public Text textTiresDisks;

    public Image diskTireIcon;

    public GameObject rewardPanel;

     public string motion_name;
    public EMOpenCloseMotion UI_Motion;
     public EMOpenCloseMotion notKey;

    public GameObject bGetKey;

    /// <summary>
    /// Starts from the saved "keys" pref, or 2 if none is stored.
    /// </summary>
    ObscuredInt countKeys;
    public Text textKeys;

    public CarSettings[] cars;
    public CarSettings[] trucks;

    /// <summary>
    /// One flag per crate; true means the crate was already opened, read back from the "lootBox" +
    /// index pref. The loops index 0 to 4, so lootBoxes needs at least five entries.
    /// </summary>
    bool[] closeCrate = new bool[]{true,true,true,true,true};
    public LootBox[] lootBoxes;
    public Sprite[] disks;
    public Sprite[] tires;
    public Sprite[] tiresTruck;
    // Use this for initialization
    void Start()
    {

        countKeys = ObscuredPrefs.GetInt("keys", 2);
        textKeys.text = "" + countKeys;
        GetStatusCrate();
    }

    public void OpenLootBox(int countBox)
    {

        // With no keys, the notice panel is shown and the opening block below is skipped because
        // it also requires keys above zero.
        if (countKeys == 0)
        {

            notKey.gameObject.SetActive(true);
            notKey.Open("Motiona8d41");

        }
        // countBox indexes closeCrate, so it must be 0 to 4; an already opened crate does nothing.
        if (!closeCrate[countBox] && countKeys > 0)
        {
            if (GoogleAnalyticsV4.instance)
            {
                GoogleAnalyticsV4
                    .instance
                    .LogEvent(
                        "game",
                        "lootbox",
                        "open",
                        1
                    );
            }
            // The key and the crate flag are saved before the reward is rolled.
            countKeys--;
            textKeys.text = "" + countKeys;
            ObscuredPrefs.SetInt("keys", countKeys);
            ObscuredPrefs.SetBool("lootBox" + countBox, true);
            ObscuredPrefs.Save();


            rewardPanel.SetActive(true);

            // Integer Range excludes its upper bound, giving 0 to 4: 0 gold, 1 experience, 2 car
            // tire, 3 car disk, 4 truck tire.
            int rew = UnityEngine.Random.Range(0, 5);
           

            if (rew == 0)
            {
                // Gives 1000 to 4999 gold; the garage's text and cached total are set to the same
                // sum that was saved.
                int goldReward = UnityEngine.Random.Range(1000, 5000);
                int money = ObscuredPrefs.GetInt("money", 0);
                ObscuredPrefs.SetInt("money",money + goldReward);
                ObscuredPrefs.Save();
                
                UI_Garage_controller.instance.moneyText.text = string.Empty + (money + goldReward);

                UI_Garage_controller.instance.money = money + goldReward;

                textGold.text = string.Empty + goldReward;

                rewardGold.SetActive(true);
                rewardExp.SetActive(false);
                rewardDisk.SetActive(false);



            }
            if (rew == 1)
            {
                // Gives 200 to 999 experience, mirrored into the garage UI like gold.
                int expReward = UnityEngine.Random.Range(200, 1000);
                int exp = ObscuredPrefs.GetInt("exp", 0);
                ObscuredPrefs.SetInt("exp", exp + expReward);
                ObscuredPrefs.Save();

                UI_Garage_controller.instance.expText.text = string.Empty + (exp + expReward);

                UI_Garage_controller.instance.exp = exp + expReward;

                textExp.text = string.Empty + expReward;

                rewardGold.SetActive(false);
                rewardExp.SetActive(true);
                rewardDisk.SetActive(false);
            }
            if (rew == 2)
            {
                rewardGold.SetActive(false);
                rewardExp.SetActive(false);
                rewardDisk.SetActive(true);

                int num = UnityEngine.Random.Range(0, tires.Length);
                int car = UnityEngine.Random.Range(0, cars.Length);
                string name = cars[car].gameObject.name;
                // The unlock key is the car prefab name with "(Clone)" added, e.g. prefab "Jeep"
                // and tire 2 give "Jeep(Clone)tireOpen2". The tire index is drawn from
                // tires.Length and applies to any car.
                ObscuredPrefs.SetBool(name + "(Clone)tireOpen" + num, true);

                diskTireIcon.sprite = tires[num];
                textTiresDisks.text = cars[car].name + " "+ SmartLocalization.Localisation.instance.GetText("tire");
                ObscuredPrefs.Save();

            }
            if (rew == 3)
            {
                rewardGold.SetActive(false);
                rewardExp.SetActive(false);
                rewardDisk.SetActive(true);

                int num = UnityEngine.Random.Range(0, disks.Length);
                int car = UnityEngine.Random.Range(0, cars.Length);

                diskTireIcon.sprite = disks[num];

                string name = cars[car].gameObject.name;
                ObscuredPrefs.SetBool(name + "(Clone)diskOpen" + num, true);
                Debug.Log(name + "(Clone)diskOpen" + num);
                textTiresDisks.text = cars[car].name + " " + SmartLocalization.Localisation.instance.GetText("disk");
                ObscuredPrefs.Save();

            }
            if (rew == 4)
            {
                rewardGold.SetActive(false);
                rewardExp.SetActive(false);
                rewardDisk.SetActive(true);

                int num = UnityEngine.Random.Range(0, tiresTruck.Length);
                int car = UnityEngine.Random.Range(0, trucks.Length);

                diskTireIcon.sprite = tiresTruck[num];

                string name = trucks[car].gameObject.name;
                // Truck tires use the same key pattern as car tires but draw from tiresTruck and
                // trucks.
                ObscuredPrefs.SetBool(name + "(Clone)tireOpen" + num, true);

               
                textTiresDisks.text = trucks[car].name + " " + SmartLocalization.Localisation.instance.GetText("tire");
                ObscuredPrefs.Save();

            }
            
            UI_Motion.Open(motion_name);

        }
        // Runs whether or not a crate opened, so crate visuals, keys text and the daily reset stay
        // current.
        GetStatusCrate();

    }

    public void RefreshBox()
    {
        // Clears every crate flag; the second loop then reads back false and shows all five closed
        // again.
        if (AdsManager.instance && AdsManager.instance.adsReady)
        {
            AdsManager.instance.ShowRewardedAd();
            for (int i = 0; i < 5; i++)
            {
                closeCrate[i] = true;

                ObscuredPrefs.SetBool("lootBox" + i, false);

            }
            for (int i = 0; i < 5; i++)
            {
                closeCrate[i] = ObscuredPrefs.GetBool("lootBox" + i, false);

                lootBoxes[i].open.SetActive(closeCrate[i]);
                lootBoxes[i].close.SetActive(!closeCrate[i]);

            }


            ObscuredPrefs.Save();
        }
    }

    public void GetStatusCrate()
    {
        // Compares only the day of the month; the default 50 matches no day, so a first run always
        // resets. On reset, 0 or 1 keys become 2 and larger counts stay.
        if (System.DateTime.Now.Day != ObscuredPrefs.GetInt("lootBoxDay", 50))
        {

            ObscuredPrefs.SetInt("lootBoxDay", System.DateTime.Now.Day);
            if (countKeys <= 1)
            {
                countKeys = 2;
            }
            ObscuredPrefs.SetInt("keys", countKeys);
            for (int i = 0; i < 5; i++)
            {
                closeCrate[i] = true;
                ObscuredPrefs.SetBool("lootBox" + i, false);
            }
            ObscuredPrefs.Save();
        }
        for (int i = 0; i < 5; i++)
        {
            closeCrate[i] = ObscuredPrefs.GetBool("lootBox" + i, false);

            lootBoxes[i].open.SetActive(closeCrate[i]);
            lootBoxes[i].close.SetActive(!closeCrate[i]);

        }
        textKeys.text = "" + countKeys;
    }

    public void GetKey()
    {
        // Reads the saved count, default 1 here, before adding one key.
        if (AdsManager.instance.adsReady)
        {
            AdsManager.instance.ShowRewardedAd();
            countKeys = ObscuredPrefs.GetInt("keys", 1);
            countKeys++;
            
            textKeys.text = "" + countKeys;
            ObscuredPrefs.SetInt("keys", countKeys);
            ObscuredPrefs.Save();

            if (GoogleAnalyticsV4.instance)
            {
                GoogleAnalyticsV4
                    .instance
                    .LogEvent(
                        "game",
                        "lootbox",
                        "getGey",
                        1
                    );
            }

        }
    }

}

/// <summary>
/// Holds the two scene objects for one crate; the opened one is shown when its flag is true.
/// </summary>
[System.Serializable]
public class LootBox
{
    public GameObject open;
    public GameObject close;

}
