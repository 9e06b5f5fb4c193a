/*
 * Fills the menu header from the SocialManager singleton: gold, player name, rank icon, premium
 * consumable counts and level progress. Awake draws what is cached, sets statistic_sav to -1 and
 * requests fresh statistic and gold data. Each frame, Update compares SM.gold and SM.statistic
 * with the values it saved on the previous frame and refreshes the matching displays when a load
 * finishes. The consumable refresh also clears mounted consumables and ult-ups the player owns
 * none of, saves the car list and redraws MainWnd if it is active. The weapon refresh clears
 * mounted weapons that are not purchased.
 */
using UnityEngine;
 
public class HeaderActivate : MonoBehaviour {

    public GameObject RankImage;

    public UILabel RepairLabel;
    public UILabel ExtinguisherLabel;
    public UILabel DeadeyeLabel;
    public UILabel WeaponUpLabel;
    public UILabel ArmorUpLabel;

    private int playerLevel = 0;
    private float timerRefresh = 0f;
    private UILabel userCount;

    /// <summary>
    /// SM.gold as seen on the previous frame; Update compares it with the current value to catch
    /// the moment gold moves off -1.
    /// </summary>
    public int gold_sav = 0;
    /// <summary>
    /// SM.statistic as seen on the previous frame; the -1 set in Awake lets Update react the first
    /// time SM.statistic reads 0 after a frame that stored -1.
    /// </summary>
    public int statistic_sav = 0;

    /// <summary>
    /// Reads SocialManager.Instance on every access, so it follows whatever instance exists now;
    /// Awake, Update and RefreshConsumablePremCount check it for null before using it.
    /// </summary>
    private SocialManager SM
    {
        get
        {
            return SocialManager.Instance;
        }
    }

    void Awake() {
        // Stays 0 when there is no SocialManager, so the gold label still gets formatted text.
        int gold = 0;

        if (SM != null)
        {
            gold = SM.gold;
            // Set before the requests are sent, so the level refresh in Update can fire when the
            // statistics arrive.
            statistic_sav = -1;
            SM.StatisticData();
            SM.GoldData(string.Empty,string.Empty);
        }
        
        // Shows the cached gold at once, before the GoldData request has finished.
        RefreshGold(gold);

        UISprite rankSprite = RankImage.GetComponent<UISprite>();
        rankSprite.spriteName = "Barakuda_icon";

        GameObject.Find("HeaderPanel/UserTitle").GetComponent<UILabel>().text = PhotonNetwork.playerName;

        // Defaults to 1 when the PlayerLevel key has never been saved.
        playerLevel = PlayerPrefs.GetInt("PlayerLevel", 1);

        RefreshConsumablePremCount();
    }	

	void Update () {

        if (SM == null)
        {
            return;
        }

        // True only on the frame SM.gold changes from -1 to any other value, so these refreshes
        // run once per completed gold load.
        if (gold_sav == -1 && SM.gold != -1)
        {
            RefreshConsumablePremCount();
            RefreshWeaponPurchased();
            RefreshGold(SM.gold);
        }
        // Stored after the check, so the next frame compares against this frame's value.
        gold_sav = SM.gold;

        // Fires only on a -1 to 0 change between frames.
        if (statistic_sav == -1 && SM.statistic == 0)
        {
            RefreshPlayerLevel();
        }
        statistic_sav = SM.statistic;

        // The timer starts at 0, so RefreshUserCount runs on the first frame and then about every
        // 60 seconds of frame time.
        if (timerRefresh > 0f)
        {
            timerRefresh -= Time.deltaTime;
        } else
        {
            RefreshUserCount();

            timerRefresh = 60f;
        }
    }

    public void RefreshConsumablePremCount()
    {
        if (SM == null)
        {
            return;
        }
        
        // Cleared first, so a label whose consumable is not in consumableList shows blank instead
        // of an old count.
        RepairLabel.text = string.Empty;
        ExtinguisherLabel.text = string.Empty;
        DeadeyeLabel.text = string.Empty;
        WeaponUpLabel.text = string.Empty;
        ArmorUpLabel.text = string.Empty;

        // Only the five premium names write a label, each showing the player's owned count from
        // Items; any other consumable is ignored.
        foreach (CsGlobals.Consumable c in CsGlobals.consumableList)
        {
            switch (c.name) {
                case "RepairKitPrem":
                    RepairLabel.text = SM.SocialData[SM.UserId].Items[c.name].ToString();
                    break;
                case "ExtinguisherPrem":
                    ExtinguisherLabel.text = SM.SocialData[SM.UserId].Items[c.name].ToString();
                    break;
                case "DeadeyePrem":
                    DeadeyeLabel.text = SM.SocialData[SM.UserId].Items[c.name].ToString();
                    break;
                case "WeaponUpPrem":
                    WeaponUpLabel.text = SM.SocialData[SM.UserId].Items[c.name].ToString();
                    break;
                case "ArmorUpPrem":
                    ArmorUpLabel.text = SM.SocialData[SM.UserId].Items[c.name].ToString();
                    break;
            }
        }

        
        // Cleanup runs only while gold is not -1. Example: a car mounting RepairKitPrem with an
        // owned count of 0 gets its mountedConsumableName set to empty.
        if (SM.gold != -1)
        {
            foreach (CsGlobals.MyCar c in CsGlobals.myCarList)
            {
                if (c.mountedConsumableName != string.Empty && SM.SocialData[SM.UserId].Items[c.mountedConsumableName] == 0)
                {
                    c.mountedConsumableName = string.Empty;
                }

                if (c.mountedUltUpName != string.Empty && SM.SocialData[SM.UserId].Items[c.mountedUltUpName] == 0)
                {
                    c.mountedUltUpName = string.Empty;
                }
            }

            string mountedWeaponName = CsGlobals.myCarList.Find(p => p.nameCar == CsGlobals.myCurrentCar.CurrentCar.name).mountedWeaponName;
            string mountedRamName = CsGlobals.myCarList.Find(p => p.nameCar == CsGlobals.myCurrentCar.CurrentCar.name).mountedRamName;
            string mountedConsumableName = CsGlobals.myCarList.Find(p => p.nameCar == CsGlobals.myCurrentCar.CurrentCar.name).mountedConsumableName;
            string mountedUltUpName = CsGlobals.myCarList.Find(p => p.nameCar == CsGlobals.myCurrentCar.CurrentCar.name).mountedUltUpName;

            // Redraws only if MainWnd is active; an inactive MainWnd draws the car itself when its
            // OnEnable runs.
            Transform mainWnd = transform.root.Find("MainWnd");
            if (mainWnd.gameObject.activeSelf)
            {
                mainWnd.GetComponent<MainWndActivate>().RefreshCar();
            }

            // Saves the car list after its mounted names may have been cleared.
            CsGlobals.SaveBoughtCars();
        }
    }

    private void RefreshUserCount()
    {
    }

    private void RefreshGold(int gold) {
        // The custom format groups the digits in threes, separated by spaces.
        string goldString = string.Format("{0:# ### ### ###}", gold);
		GameObject.Find("HeaderPanel/Gold/Coins").GetComponent<UILabel>().text = goldString;
    }

    /// <summary>
    /// Picks the last index from 1 to 50 whose wins threshold is strictly below the player's wins,
    /// or 0 if there is none. Example: with thresholds 0 and 5 at indexes 1 and 2 and 5 wins, 0
    /// &lt; 5 passes but 5 &lt; 5 fails, so id is 1.
    /// </summary>
    private void RefreshPlayerLevel()
    {
        int statWins = SM.SocialData[SM.UserId].Wins;
        int id = 0;
		for (int i = 1; i <= 50; i++) {
			if (CsGlobals.levelPlayerList[i].wins < statWins) {
				id = i;			
			}
		}

		int level = CsGlobals.levelPlayerList [id].level;

        // A level below 2 gives EASY, 2 to 4 gives MEDIUM, and 5 or more gives HARD.
        if (level < 2)
        {
            CsGlobals.myOptions.ModeDifficult = CsGlobals.DMode.EASY;
        } else if (level > 1 && level < 5)
        {
            CsGlobals.myOptions.ModeDifficult = CsGlobals.DMode.MEDIUM;
        } else
        {
            CsGlobals.myOptions.ModeDifficult = CsGlobals.DMode.HARD;
        }

        GameObject.Find("HeaderPanel/PlayerLevel").GetComponent<UILabel>().text = level.ToString();

        // Progress runs between the thresholds on either side of id: index 0 has a lower bound of
        // 0, and index 50 an upper bound of 10000000. Example: min 2, max 10 and 6 wins give
        // (6-2)/8 = 0.5. The float cast keeps this from being integer division.
        int min = (id > 0) ? CsGlobals.levelPlayerList[id - 1].wins : (0);
        int max = (id < 50) ? CsGlobals.levelPlayerList[id + 1].wins : 10000000;
        float progValue = (float)(statWins - min) / (max - min);

        GameObject.Find("HeaderPanel/PlayerProgress").GetComponent<UISlider>().value = progValue;
    }

    private void RefreshWeaponPurchased() {
        foreach (CsGlobals.Weapon weapon in CsGlobals.weaponList)
        {
            // A weapon counts as purchased when the owned count is greater than 0.
            weapon.purchased = (SM.SocialData[SM.UserId].Items[weapon.name] > 0);
        }
        
        foreach (CsGlobals.MyCar myCar in CsGlobals.myCarList)
        {
            // A mounted name that matches no purchased weapon is cleared; a car with no weapon
            // stays empty.
            if (!CsGlobals.weaponList.Exists(p => p.name == myCar.mountedWeaponName && p.purchased))
            {
                myCar.mountedWeaponName = string.Empty;
            }
        }
    }
}
