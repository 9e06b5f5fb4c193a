/*
 * Drives SocialManager with fixed test inputs, one public method per request, and logs the
 * all-time leaderboard once it arrives. Each method only fills in arguments and calls the matching
 * SocialManager method. Update is the single polling loop and is armed by LeaderboardDataTopAll.
 */
using System.Collections.Generic;
using UnityEngine;

public class TestApi : MonoBehaviour
{
	/// <summary>
	/// True means idle. LeaderboardDataTopAll sets it false, so Update prints exactly one reply.
	/// </summary>
	private bool topAllData = true;

	private SocialManager SM {
		get {
			return SocialManager.Instance;
		}
	}

	private void Update()
	{
		// Keys are copied to a list before the loop, and the CSV Num column holds ViewerId.
		// Resetting top_all to -1 after logging keeps the next request from printing stale data.
		if (!topAllData && SocialManager.Instance.top_all != -1) {
			string _data = "Num,Nickname,Kills,Losses\n";
			List<string> _keys = new List<string>(SM.SocialDataTopAll.Keys);
			foreach (string _key in _keys) {
				_data += SM.SocialDataTopAll[_key].ViewerId + "," + SM.SocialDataTopAll[_key].NickName + "," + SM.SocialDataTopAll[_key].Kills + "," + SM.SocialDataTopAll[_key].Losses + "\n";
			}
			Debug.Log(_data);
			topAllData = true;
			SocialManager.Instance.top_all = -1;
		}
	}

	public void Login()
	{
        SM.Login(TypeSocial.TypeMobile.ToString(), string.Empty, "test@mail.example", "TestNick", "Tester", "Sample");
	}

	public void UpdateData()
	{
		SM.UpdateData("RepairKitStd", 1);
	}

	public void UpdateDataUse()
	{
		SM.UpdateData("RepairKitStd", -1);
	}

	public void UpdateDataPremium()
	{
		SM.UpdateData("Premium", 1);
	}

	public void SelectData()
	{
		SM.SelectData();
	}

	public void GoldData()
	{
		SM.GoldData("give_gold_training", string.Empty);
	}

	public void PremiumData()
	{
		SM.PremiumData();
	}

    public void ActionTimer()
    {
        SM.ActionTimer();
    }

    public void TransformUser()
    {
        // Needs a SocialData entry under the current UserId, or the indexer throws. The email is
        // changed before the account transform is requested.
        SM.SocialData[SM.UserId].Email = "new@mail.example";
        SM.TransformUser(TypeSocial.TypeVK.ToString(), "1234567890");
    }

	public void GoldDataPurchase()
	{
		// The signature argument is a JSON receipt string holding several levels of escaped,
		// nested JSON.
		SM.GoldData("purchase", "{\"Store\":\"GooglePlay\",\"TransactionID\":\"transactionId.android.test.purchased\",\"Payload\":\"{\\\"json\\\":\\\"{\\\\\\\"packageName\\\\\\\":\\\\\\\"com.dradera.killercars\\\\\\\",\\\\\\\"orderId\\\\\\\":\\\\\\\"transactionId.android.test.purchased\\\\\\\",\\\\\\\"productId\\\\\\\":\\\\\\\"android.test.purchased\\\\\\\",\\\\\\\"developerPayload\\\\\\\":\\\\\\\"\\\\\\\",\\\\\\\"purchaseTime\\\\\\\":0,\\\\\\\"purchaseState\\\\\\\":0,\\\\\\\"purchaseToken\\\\\\\":\\\\\\\"inapp:com.dradera.killercars:android.test.purchased\\\\\\\"}\\\",\\\"signature\\\":\\\"\\\"}\"}");
	}

	public void RoomData()
	{
		SM.RoomData("create", null);
	}

	public void RoomDataAddUser()
	{
		// Sets the room login id before the add_user request. SocialManager sends that request as
		// add_user1 when its ads flag is set.
		SM.UserLoginRoom = "1000001";

		SM.RoomData("add_user", null);
	}

	public void RoomDataWeaponsUser()
	{
		Dictionary<string, Dictionary<string, string>> _data = new Dictionary<string, Dictionary<string, string>>(32);

		// Builds entries "1" and "2": GunMK1 with 9 kills and GunMK2 with 8.
		for (int i = 1; i <= 2; i++) {
			Dictionary<string, string> _values = new Dictionary<string, string>();
			_values.Add("weapon", "GunMK" + i);
			_values.Add("kills", (10-i).ToString());
			_data.Add(i.ToString(), _values);
		}

		SM.RoomData("weapons_user", _data);
	}

	public void RoomDataUsers()
	{
		Dictionary<string, Dictionary<string, string>> _data = new Dictionary<string, Dictionary<string, string>>(32);

		for (int i = 0; i < 2; i++) {
			Dictionary<string, string> _values = new Dictionary<string, string>();
			// Entry "0" uses the current UserLoginRoom and entry "1" uses the id "1". The other
			// values drop by i: kills 10 then 9, losses 5 then 4, damage 1000 then 999.
			_values.Add("user_login_room", (i == 0) ? SM.UserLoginRoom : i.ToString());
			_values.Add("win", "1");
			_values.Add("kills", (10-i).ToString());
			_values.Add("losses", (5-i).ToString());
			_values.Add("damage", (1000-i).ToString());
            _values.Add("experience", (100 - i).ToString());
			_values.Add("damage_recived", (500 - i).ToString());
			_values.Add("suicide", "0");
			_values.Add("heroic", "0");
			_values.Add("heroic_win", "0");
			_data.Add(i.ToString(), _values);
		}

		SM.RoomData("room_users", _data);
	}

	public void StatisticData()
	{
		SM.StatisticData();
	}

	public void LeaderboardDataTopAll()
	{
		topAllData = false;

		SM.LeaderboardData("top_all");
	}
}
