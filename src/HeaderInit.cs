/*
 * Fills the header with the player's name, gold, level and experience, and syncs owned cars and
 * weapons from SocialManager. Start sends the requests and draws what is already known. Update
 * polls each frame, using gold_sav and statistic_sav to notice arriving answers and refresh once.
 * Without a SocialManager, only a gold of 0 and the name are shown.
 */
using UnityEngine;

public class HeaderInit : MonoBehaviour {
    private SocialManager SM { get { return SocialManager.Instance; } }
    public GameObject mainWnd, newLevelScene;
    public UISlider playerExp;
    public UILabel percent;
    public int gold_sav;
    public int statistic_sav;
    public int playerLevel;
	
    void Start()
    {
        int sm_gold = 0;
        if (SM != null)
        {
            sm_gold = SM.gold;
            // -1 marks the level refresh as pending until Update sees both the statistics and the
            // exp answers.
            statistic_sav = -1;
            SM.StatisticData();
            SM.Exp();
            SM.New_Level();
			SM.GoldData(string.Empty, string.Empty);
        }
        RefreshGold(sm_gold);

        GameObject.Find("Header/USER/USER/UserName").GetComponent<UILabel>().text = PhotonNetwork.playerName;
        if (SM != null)
		    playerLevel = SM.SocialData[SM.UserId].PlayerLevel;
    }
	
	void Update () 
    {
        if (SM == null) return;
		// Runs when gold goes from -1 in the previous frame to any other value, refreshing owned
		// items before the gold label.
		if ( gold_sav == -1 && (SM.gold != -1)) {
            RefreshCarPurchased();
            RefreshWeaponPurchased();
            RefreshGold(SM.gold);
        }
		gold_sav = SM.gold;
		// The level comes with the exp answer, which can arrive after the statistics (HeaderActivate
		// asks for them too), so the refresh stays pending until both are in.
		if ( statistic_sav==-1 && SM.statistic==0 && SM.getExp==0) {
            RefreshPlayerLevel();
        }
		// After a refresh this stores 0, so the level is not redrawn again; while getExp is
		// non-zero it stays -1, keeping the refresh pending.
		statistic_sav = SM.getExp==0 ? SM.statistic : -1;
        // The new-level flag is consumed here, so the scene opens only once per flag.
        if (SM.newLevelAdd == 1 && SM.getExp == 0)
        {
            SM.newLevelAdd = 0;
            newLevelScene.SetActive(true);
        }
	}

    private void RefreshGold(int gold)
    {
        string price = string.Format("{0:# ### ### ###}", gold);
		GameObject.Find("Header/USER/USER/Pelfs").GetComponent<UILabel>().text = price + " PELF";
    }
	
	private void RefreshPlayerLevel()
    {
        int playerLevel = SM.SocialData[SM.UserId].PlayerLevel;
        // Progress within the current level: exp 150 with bounds 100 and 200 gives 0.5, shown as
        // 50%.
        float percentFactor = (float)(SM.SocialData[SM.UserId].PlayerExp-SM.SocialData[SM.UserId].PlayerMinExp)/(float)(SM.SocialData[SM.UserId].PlayerMaxExp-SM.SocialData[SM.UserId].PlayerMinExp);
        percent.text = (int)(percentFactor*100)+"%";
        playerExp.value = percentFactor;
		// Level 1 or lower is EASY, 2 to 4 is MEDIUM, and 5 and up is HARD.
		if ( playerLevel < 2 ) {
			CsGlobals.myOptions.ModeDifficult = CsGlobals.DMode.EASY;
		} else if ( playerLevel > 1 && playerLevel < 5 ) {
			CsGlobals.myOptions.ModeDifficult = CsGlobals.DMode.MEDIUM;
		} else {
			CsGlobals.myOptions.ModeDifficult = CsGlobals.DMode.HARD;
		}
		string levelName = string.Empty;
		// Levels below 10 get a leading zero, so 7 reads 07.
		if ( playerLevel < 10 ) {
			levelName = "0"+playerLevel.ToString();
		} else {
			levelName = playerLevel.ToString();
		}
        GameObject.Find("Header/USER/USER/UserLevel").GetComponent<UILabel>().text = levelName;
    }

    private void RefreshWeaponPurchased()
    {
        foreach (var item in CsGlobals.weaponList)
        {
			item.purchased = SM.SocialData[SM.UserId].Items[item.name] > 0; 
			
        }

        foreach (var myCar in CsGlobals.myCarList)
        {
            // A car whose mounted weapon is not a purchased weapon has it cleared.
            if (!CsGlobals.weaponList.Exists(p => p.name == myCar.mountedWeaponName && p.purchased))
            {
                myCar.mountedWeaponName = string.Empty;
            }
        }

    }

    private void RefreshCarPurchased()
    {
        foreach (CsGlobals.Car _car in CsGlobals.carList)
        {
			if (SM.SocialData[SM.UserId].Items[_car.name] > 0 && !CsGlobals.myCarList.Exists(x => x.nameCar == _car.name))
            {
                // Newly owned cars start with GunMK1 mounted.
                CsGlobals.MyCar _myCar = new CsGlobals.MyCar(_car.name, "GunMK1", string.Empty);
                CsGlobals.myCarList.Add(_myCar);
            }
            
			if (SM.SocialData[SM.UserId].Items[_car.name] <= 0 && CsGlobals.myCarList.Exists(x => x.nameCar == _car.name))
            {
                CsGlobals.myCarList.Remove(CsGlobals.myCarList.Find(x => x.nameCar == _car.name));

                // Losing the current car falls back to Snake.
                if (_car.name == CsGlobals.myCurrentCar.current)
                    CsGlobals.myCurrentCar = new CsGlobals.MyCurrentCar("Snake");
            }
        }
        CsGlobals.SaveBoughtCars();
    }
}
