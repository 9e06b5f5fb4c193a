/*
 * Persistent singleton that fronts NetworkApi. Most public request methods first reset the fields
 * tied to that request to a sentinel (-1, "-1" or empty), then start the matching NetworkApi
 * coroutine on this component. Callers see that a reply has landed by polling those fields for a
 * change, as TestApi does with top_all. Results and server-sent settings are held in the public
 * fields and dictionaries here. Awake must run before any other script reads Instance, which is
 * null until then.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SocialManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake with no duplicate check, so the last instance to wake replaces any earlier one.
	/// </summary>
	private static SocialManager _instance;

    public TypeSocial unityNet;
	public bool flagReconnect = false;
    public int heroic_timer;
    public int box_timer;
    public int box_timer_premium;
    public int box_count;
    public int box_premium_fight_count;
    public int box_period;
    public int is_get_premium_box;
    public int box_max_count;
    public int firstPrizeCount;
    public int secondPrizeCount;
    public int thirdPrizeCount;
    public int gotPrize;
    public int newLevelAdd;
    public int goldReward;

    public bool ads;
    public bool adsExp;

	/// <summary>
	/// Player records keyed by string id. TestApi reads the current player's record under UserId.
	/// </summary>
	public readonly Dictionary<string, SocialData> SocialData = new Dictionary<string, SocialData>(32);
	public Dictionary<string, SocialData> SocialDataTopAll = new Dictionary<string, SocialData>(32);
    public Dictionary<string, ActionData> ActionData = new Dictionary<string, ActionData>(32);

	public string protocol = "http";
	public string socialNet = string.Empty;
	public int gold = -1;
	public int premium_timer = -1;
	/// <summary>
	/// Parallel arrays: index i of itemsLot, itemsGold and itemsPrice together describe one of five
	/// offers. The three premium arrays describe three offers in the same way.
	/// </summary>
	public string[] itemsLot = { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
	public int[] itemsGold = { 0, 0, 0, 0, 0 };
	public float[] itemsPrice = { 0, 0, 0, 0, 0 };
	public string[] premiumLot = { string.Empty, string.Empty, string.Empty };
	public int[] premiumValue = { 0, 0, 0 };
	public float[] premiumPrice = { 0, 0, 0 };
	public int action_timer = -1;
    public int action_timer2 = -1;
	public string room = "-1";
	public string add_user = "-1";
	public string weapons_user = "-1";
	public string room_users = "-1";
	public int statistic = -1;
	public int top_all = -1;
	public string correctVersion = string.Empty;
    public string firstPrize = string.Empty;
    public string secondPrize = string.Empty;
    public string thirdPrize = string.Empty;

    public int oldLevel = -1;
    public List<string> newItems = new List<string>();
    public int shopLoad = -1;
    public int getExp = -1;

	public static SocialManager Instance {
		get {
			return _instance;
		}
	}

	public bool IsLogged { get; set; }
	public string UserId { get; set; }
	public string UserLoginRoom { get; set; }

	private NetworkApi NA {
		get {
			return NetworkApi.Instance;
		}
	}

	private void Awake()
	{
		_instance = this;
		// Keeps this object, and so the coroutines started on it, alive across scene loads.
		DontDestroyOnLoad(gameObject);
		UserLoginRoom = string.Empty;
	}

	public void Login(string social, string user_id, string email = "", string nickname = "", string lastname = "", string firstname = "")
	{
		socialNet = social;
		UserId = user_id;
		// Cleared before the request starts, so an earlier login does not read as current while
		// this one runs.
		IsLogged = false;
		StartCoroutine(NA.Login(email, nickname, lastname, firstname));
	}

    public void UpdateData(string key, int value)
    {
        gold = -1;
        StartCoroutine(NA.UpdateData(key, value));
    }

    public void Shop()
    {
        shopLoad = -1;
        StartCoroutine(NA.Shop());
    }

    public void Exp()
    {
        getExp = -1;
        StartCoroutine(NA.Exp());
    }

    public void New_Level()
    {
        goldReward = 0;
        newItems = new List<string>();
        StartCoroutine(NA.New_Level());
    }

	public void SelectData()
	{
		gold = -1;
		premium_timer = -1;
		StartCoroutine(NA.SelectData());
	}

	public void PremiumData()
	{
		premium_timer = -1;
		StartCoroutine(NA.PremiumData());
	}

	public void GoldData(string target="", string sig="")
	{
		gold = -1;
        premium_timer = -1;
		StartCoroutine(NA.GoldData(target, sig));
	}

    public void ActionTimer()
    {
        action_timer = -1;
        action_timer2 = -1;
        StartCoroutine(NA.ActionTimer());
    }

    public void VersionCheck()
    {
        correctVersion = string.Empty;
        StartCoroutine(NA.VersionCheck());
    }

    public void TransformUser(string social_new, string user_id_new)
    {
        flagReconnect = false;
        StartCoroutine(NA.TransformUser(social_new, user_id_new));
    }

	/// <summary>
	/// Only the create, add_user, weapons_user and room_users targets and ads_exp reset state
	/// first; any other target is forwarded unchanged. When ads is set, an add_user request is sent
	/// as add_user1 and ads is cleared, so the flag affects just one request.
	/// </summary>
	public void RoomData(string target="", Dictionary<string, Dictionary<string, string>> data=null)
	{
		if (target == "create") {
			room = "-1";
		}
		else if (target == "add_user") {
            add_user = "-1";

            if (ads)
            {
                target = "add_user1";
                ads = false;
            }
		}
		else if (target == "weapons_user") {
			weapons_user = "-1";
		}
		else if (target == "room_users") {
			room_users = "-1";
		}
        else if (target == "ads_exp")
        {
            adsExp = false;
        }

		StartCoroutine(NA.RoomData(target, data));
	}

	public void StatisticData()
	{
		statistic = -1;
		StartCoroutine(NA.StatisticData());
	}

	public void LeaderboardData(string target="")
	{
		// Only the top_all target has a sentinel; other targets start the request without
		// resetting anything.
		if (target == "top_all") {
			top_all = -1;
		}

		StartCoroutine(NA.LeaderbordData(target));
	}

    /// <summary>
    /// Unlike most other requests, this one resets no field, so there is nothing to poll for
    /// completion.
    /// </summary>
    public void TimerChange(int heroic, int box, int premium_box, int box_count, int premium_box_count, GameObject bonus = null)
    {
        StartCoroutine(NA.TimerChange(heroic, box, premium_box, box_count, premium_box_count, bonus));
    }
}
