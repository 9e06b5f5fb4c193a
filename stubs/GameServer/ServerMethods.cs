// Stand-in for the game's HTTP server: one handler per method= that NetworkApi sends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace GameServer
{
	public partial class Server
	{
		public const int MaxLevel = 50;
		public const int BoxPeriod = 4 * 3600;
		public const int BoxMaxCount = 3;
		public const int HeroicPeriod = 24 * 3600;
		public const int PremiumBoxPeriod = 24 * 3600;
		public const int PremiumBoxFights = 3;
		public const int PremiumSecondsPerItem = 24 * 3600;
		public const int TrainingGold = 500;

		private static readonly string[] GoldLots = { "gold_500", "gold_1200", "gold_2500", "gold_6500", "gold_14000" };
		private static readonly int[] GoldLotAmounts = { 500, 1200, 2500, 6500, 14000 };
		private static readonly float[] GoldLotPrices = { 0.99f, 1.99f, 3.99f, 9.99f, 19.99f };
		private static readonly string[] PremiumLots = { "premium_1", "premium_7", "premium_30" };
		private static readonly int[] PremiumLotDays = { 1, 7, 30 };
		private static readonly float[] PremiumLotPrices = { 0.99f, 4.99f, 14.99f };
		private static readonly string[] BoxPrizes = { "RepairKitStd", "ExtinguisherStd", "DeadeyeStd", "WeaponUpStd", "ArmorUpStd", "UltUpStd" };
		private static readonly string[] PremiumBoxPrizes = { "RepairKitPrem", "ExtinguisherPrem", "DeadeyePrem", "WeaponUpPrem", "ArmorUpPrem", "UltUpPrem" };

		private readonly Dictionary<string, UserState> users = new Dictionary<string, UserState>();
		private readonly Dictionary<string, RoomState> rooms = new Dictionary<string, RoomState>();
		private readonly Random random = new Random(12345);
		private int lastUid = 100000;
		private int lastRoom;

		private string Handle(Dictionary<string, string> q)
		{
			string method = Get(q, "method");
			if (method == "versioncheck") {
				return new Answer().Add("result", "success").Add("version", Version).ToString();
			}
			if (method == "login") {
				return Login(q);
			}
			string uid = Get(q, "user_id");
			if (uid.Length == 0) {
				return null;
			}
			UserState u = FindUser(uid);
			DateTime now = DateTime.UtcNow;
			switch (method) {
				case "shop": return Shop(u);
				case "experience": return ExpAnswer(u, new Answer()).ToString();
				case "new_level": return NewLevel(u);
				case "update": return UpdateItem(u, Get(q, "key"), GetInt(q, "value"), now);
				case "select": return ItemCounts(u, new Answer().Add("gold", u.Gold).Add("premium_timer", Remaining(u.PremiumEnd, now))).ToString();
				case "premium": return new Answer().Add("premium_timer", Remaining(u.PremiumEnd, now)).ToString();
				case "gold": return GoldAnswer(u, Get(q, "target"), now);
				case "action": return ActionAnswer(u, new Answer(), "", now).ToString();
				case "transform": return Transform(u, q);
				case "room": return Room(u, q);
				case "statistic": return Statistic(u);
				case "leaderboard": return Leaderboard();
				case "timerchange": return TimerChange(u, q, now);
			}
			return null;
		}

		private UserState FindUser(string uid)
		{
			UserState u;
			if (!users.TryGetValue(uid, out u)) {
				u = new UserState(uid, DateTime.UtcNow);
				users[uid] = u;
			}
			return u;
		}

		private static int Remaining(DateTime end, DateTime now)
		{
			return end > now ? (int)Math.Ceiling((end - now).TotalSeconds) : 0;
		}

		public bool SetAction(string uid, int slot, string code, string message, string image, float koef, int seconds)
		{
			lock (sync) {
				UserState u;
				if (!users.TryGetValue(uid, out u) || slot < 0 || slot > 1) {
					return false;
				}
				u.Actions[slot] = new ActionSlot { Code = code, Message = message, Image = image, Koef = koef, End = DateTime.UtcNow.AddSeconds(seconds) };
				return true;
			}
		}

		private string Login(Dictionary<string, string> q)
		{
			string uid = Get(q, "user_id");
			if (uid.Length == 0) {
				do {
					lastUid++;
				} while (users.ContainsKey(lastUid.ToString()));
				uid = lastUid.ToString();
			}
			UserState u = FindUser(uid);
			u.Social = Get(q, "social");
			u.NickName = Keep(Get(q, "nickname"), u.NickName);
			u.FirstName = Keep(Get(q, "firstname"), u.FirstName);
			u.LastName = Keep(Get(q, "lastname"), u.LastName);
			u.Email = Keep(Get(q, "email"), u.Email);
			DateTime now = DateTime.UtcNow;
			Answer a = new Answer().Add("uid", u.Uid).Add("nickname", u.NickName).Add("firstname", u.FirstName).Add("lastname", u.LastName).Add("email", u.Email);
			ExpAnswer(u, a);
			ItemCounts(u, a);
			Lots(a);
			a.Add("gold", u.Gold).Add("premium_timer", Remaining(u.PremiumEnd, now));
			BoxAnswer(u, a, now);
			a.Add("box_period", BoxPeriod).Add("box_max_count", BoxMaxCount);
			return ActionAnswer(u, a, "ac_", now).ToString();
		}

		private static string Keep(string value, string old)
		{
			return value.Length > 0 ? value : old;
		}

		private static Answer ExpAnswer(UserState u, Answer a)
		{
			return a.Add("level", u.Level).Add("exp", u.Exp).Add("exp_max", UserState.ExpForLevel(u.Level + 1)).Add("exp_min", UserState.ExpForLevel(u.Level));
		}

		private static Answer ItemCounts(UserState u, Answer a)
		{
			foreach (string name in UserState.ItemNames) {
				a.Add(name, u.Items[name]);
			}
			return a;
		}

		private static void Lots(Answer a)
		{
			for (int i = 0; i < GoldLots.Length; i++) {
				a.Add("item_l" + (i + 1), GoldLots[i]).Add("item_g" + (i + 1), GoldLotAmounts[i]).Add("item_p" + (i + 1), GoldLotPrices[i]);
			}
			for (int i = 0; i < PremiumLots.Length; i++) {
				a.Add("item_prem_l" + (i + 1), PremiumLots[i]).Add("item_prem_g" + (i + 1), PremiumLotDays[i]).Add("item_prem_p" + (i + 1), PremiumLotPrices[i]);
			}
		}

		private static Answer ActionAnswer(UserState u, Answer a, string prefix, DateTime now)
		{
			for (int i = 0; i < u.Actions.Length; i++) {
				ActionSlot slot = u.Actions[i];
				bool on = slot.Code != "0" && slot.End > now;
				string n = i == 0 ? string.Empty : "2";
				a.Add(prefix + "timer" + n, on ? Remaining(slot.End, now) : 0).Add(prefix + "code" + n, on ? slot.Code : "0");
				a.Add(prefix + "msg" + n, on ? slot.Message : "0").Add(prefix + "img" + n, on ? slot.Image : "0").Add(prefix + "koef" + n, on ? slot.Koef : 1f);
			}
			return a;
		}

		private static void RefreshBoxes(UserState u, DateTime now)
		{
			while (u.BoxCount < BoxMaxCount && now >= u.BoxNext) {
				u.BoxCount++;
				u.BoxNext = u.BoxNext.AddSeconds(BoxPeriod);
			}
			if (u.BoxCount >= BoxMaxCount) {
				u.BoxNext = now.AddSeconds(BoxPeriod);
			}
		}

		private static void BoxAnswer(UserState u, Answer a, DateTime now)
		{
			RefreshBoxes(u, now);
			a.Add("heroic_timer", Remaining(u.HeroicEnd, now)).Add("box_timer", u.BoxCount < BoxMaxCount ? Remaining(u.BoxNext, now) : 0);
			a.Add("box_timer_premium", Remaining(u.PremiumBoxEnd, now)).Add("box_count", u.BoxCount);
			a.Add("box_premium_fight_count", u.PremiumBoxFights).Add("is_get_premium_box", u.PremiumBoxEnd > now ? 1 : 0);
		}

		private string Shop(UserState u)
		{
			Answer a = new Answer();
			foreach (string name in UserState.ItemNames) {
				// An item whose unlock level the player hasn't reached answers locked: count -1 and that level.
				int level;
				bool locked = itemLevelsNeeded.TryGetValue(name, out level) && u.Level < level;
				a.Add(name, (locked ? -1 : u.Items[name]) + "," + level);
			}
			return a.Add("gold", u.Gold).ToString();
		}

		private string NewLevel(UserState u)
		{
			if (u.Level <= u.RewardedLevel) {
				return new Answer().Add("result", "none").ToString();
			}
			int gold = 0;
			List<string> items = new List<string>();
			for (int level = u.RewardedLevel + 1; level <= u.Level; level++) {
				gold += 100 * level;
				items.AddRange(itemLevelsNeeded.Where(p => p.Value == level).Select(p => p.Key));
			}
			u.RewardedLevel = u.Level;
			u.Gold += gold;
			return new Answer().Add("result", "succes").Add("gold", gold).Add("level", u.Level).Add("items", items.Count > 0 ? string.Join(",", items) : ",").ToString();
		}

		private string UpdateItem(UserState u, string key, int value, DateTime now)
		{
			bool ok = u.Items.ContainsKey(key);
			if (ok && value > 0) {
				long cost = (long)value * PriceOf(key);
				ok = cost <= u.Gold;
				if (ok) {
					u.Gold -= (int)cost;
					u.Items[key] += value;
					if (key == "Premium") {
						u.PremiumEnd = (u.PremiumEnd > now ? u.PremiumEnd : now).AddSeconds((double)value * PremiumSecondsPerItem);
					}
				}
			}
			else if (ok && value < 0) {
				ok = u.Items[key] + value >= 0;
				if (ok) {
					u.Items[key] += value;
				}
			}
			Answer a = new Answer().Add("result", ok ? "success" : "fail").Add("key", key).Add("kolvo", ok || u.Items.ContainsKey(key) ? u.Items[key] : 0);
			return a.Add("gold", u.Gold).Add("premium_timer", Remaining(u.PremiumEnd, now)).ToString();
		}

		private string GoldAnswer(UserState u, string target, DateTime now)
		{
			string result = "success";
			if (target == "purchase") {
				result = "unpaid";
			}
			else if (target == "give_gold_training") {
				result = u.TrainingGoldGiven ? "already" : "success";
				if (!u.TrainingGoldGiven) {
					u.Gold += TrainingGold;
					u.TrainingGoldGiven = true;
				}
			}
			return new Answer().Add("result", result).Add("gold", u.Gold).Add("premium_timer", Remaining(u.PremiumEnd, now)).ToString();
		}

		private string Transform(UserState u, Dictionary<string, string> q)
		{
			string newUid = Get(q, "user_id_new");
			if (newUid.Length == 0) {
				return new Answer().Add("result", "fail").Add("uid", u.Uid).ToString();
			}
			if (newUid != u.Uid && !users.ContainsKey(newUid)) {
				users.Remove(u.Uid);
				foreach (RoomState room in rooms.Values) {
					foreach (string login in room.Players.Where(p => p.Value == u.Uid).Select(p => p.Key).ToList()) {
						room.Players[login] = newUid;
					}
				}
				u.Uid = newUid;
				users[newUid] = u;
				u.Social = Get(q, "social_new");
				u.Email = Keep(Get(q, "email"), u.Email);
			}
			Answer a = new Answer().Add("result", "success").Add("uid", newUid);
			Lots(a);
			return a.ToString();
		}

		private static List<Dictionary<string, string>> PayloadEntries(string payload)
		{
			List<Dictionary<string, string>> entries = new List<Dictionary<string, string>>();
			string flat = payload.Replace("\\", string.Empty);
			foreach (Match obj in Regex.Matches(flat, "\\{[^{}]*\\}")) {
				Dictionary<string, string> entry = new Dictionary<string, string>();
				foreach (Match pair in Regex.Matches(obj.Value, "\"([^\"]*)\"\\s*:\\s*\"?([^\",}]*)\"?")) {
					entry[pair.Groups[1].Value] = pair.Groups[2].Value;
				}
				if (entry.Count > 0) {
					entries.Add(entry);
				}
			}
			return entries;
		}

		private static int Num(Dictionary<string, string> entry, string key)
		{
			string text;
			double value;
			if (!entry.TryGetValue(key, out text) || !double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value)) {
				return 0;
			}
			return (int)value;
		}

		private string Room(UserState u, Dictionary<string, string> q)
		{
			string target = Get(q, "target");
			string payload;
			try {
				payload = Decrypt(Get(q, "data"));
			}
			catch (Exception) {
				payload = string.Empty;
			}
			string roomId = Get(q, "room");
			Match payloadRoom = Regex.Match(payload, "\"room\"\\s*:\\s*\"([^\"]*)\"");
			if (payloadRoom.Success && payloadRoom.Groups[1].Value.Length > 0) {
				roomId = payloadRoom.Groups[1].Value;
			}
			if (target == "create") {
				do {
					lastRoom++;
				} while (rooms.ContainsKey(lastRoom.ToString()));
				roomId = lastRoom.ToString();
			}
			RoomState room;
			if (!rooms.TryGetValue(roomId, out room)) {
				room = new RoomState { Id = roomId };
				rooms[roomId] = room;
			}
			Answer a = new Answer().Add("result", "success").Add("room", roomId);
			string login = Get(q, "user_login_room");
			if ((target == "add_user" || target == "add_user1") && login.Length > 0) {
				room.Players[login] = u.Uid;
				if (target == "add_user1") {
					room.AdsPlayers.Add(login);
				}
			}
			else if (target == "weapons_user") {
				if (room.WeaponsReported.Add(u.Uid)) {
					foreach (Dictionary<string, string> entry in PayloadEntries(payload)) {
						string weapon;
						if (entry.TryGetValue("weapon", out weapon) && weapon.Length > 0) {
							int kills;
							u.Stats.WeaponKills.TryGetValue(weapon, out kills);
							u.Stats.WeaponKills[weapon] = kills + Num(entry, "kills");
						}
					}
					u.PremiumBoxFights++;
				}
				a.Add("battle", u.PremiumBoxFights);
			}
			else if (target == "room_users") {
				foreach (Dictionary<string, string> entry in PayloadEntries(payload)) {
					string entryLogin, uid;
					UserState player;
					if (entry.TryGetValue("user_login_room", out entryLogin) && room.Players.TryGetValue(entryLogin, out uid) && users.TryGetValue(uid, out player) && room.Reported.Add(entryLogin)) {
						AddResult(player, entry, room.AdsPlayers.Contains(entryLogin), room);
					}
				}
			}
			else if (target == "ads_exp") {
				int gained;
				if (room.ExpGained.TryGetValue(u.Uid, out gained) && room.AdsExpGiven.Add(u.Uid)) {
					u.AddExp(gained);
					u.Stats.Experience += gained;
				}
			}
			return a.ToString();
		}

		private static void AddResult(UserState u, Dictionary<string, string> entry, bool ads, RoomState room)
		{
			Stats s = u.Stats;
			int win = Num(entry, "win"), kills = Num(entry, "kills"), damage = Num(entry, "damage"), exp = Num(entry, "experience") * (ads ? 2 : 1);
			s.Battles++;
			if (win > 0) s.Wins++;
			else if (win == 0) s.Lesions++;
			else s.Draws++;
			s.Kills += kills;
			s.Losses += Num(entry, "losses");
			s.Damage += damage;
			s.Experience += exp;
			s.KillsMax = Math.Max(s.KillsMax, kills);
			s.DamageMax = Math.Max(s.DamageMax, damage);
			s.ExperienceMax = Math.Max(s.ExperienceMax, exp);
			s.DamageReceived += Num(entry, "damage_recived");
			s.Suicides += Num(entry, "suicide");
			s.Heroic += Num(entry, "heroic");
			s.HeroicWins += Num(entry, "heroic_win");
			u.AddExp(exp);
			room.ExpGained[u.Uid] = exp;
		}

		private string Statistic(UserState u)
		{
			Stats s = u.Stats;
			Answer a = new Answer().Add("battles", s.Battles).Add("wins", s.Wins).Add("lesions", s.Lesions).Add("draws", s.Draws);
			a.Add("kills", s.Kills).Add("losses", s.Losses).Add("damage", s.Damage).Add("experience", s.Experience);
			a.Add("kills_avg", s.Avg(s.Kills)).Add("damage_avg", s.Avg(s.Damage)).Add("experience_avg", s.Avg(s.Experience));
			a.Add("kills_max", s.KillsMax).Add("damage_max", s.DamageMax).Add("experience_max", s.ExperienceMax);
			a.Add("favorite_weapon", s.FavoriteWeapon);
			foreach (KeyValuePair<string, int> pair in s.WeaponKills) {
				a.Add(pair.Key, pair.Value);
			}
			return a.ToString();
		}

		private string Leaderboard()
		{
			Answer a = new Answer().Add("result", "success");
			List<UserState> top = users.Values.Where(p => p.Stats.Battles > 0).OrderByDescending(p => p.Stats.Kills).ThenBy(p => p.Stats.Losses).ThenBy(p => p.Uid, StringComparer.Ordinal).Take(12).ToList();
			for (int i = 0; i < top.Count; i++) {
				string n = (i + 1).ToString();
				a.Add("num" + n, top[i].Uid).Add("nickname" + n, top[i].NickName.Length > 0 ? top[i].NickName : top[i].Uid);
				a.Add("kills" + n, top[i].Stats.Kills).Add("losses" + n, top[i].Stats.Losses);
			}
			return a.ToString();
		}

		private string TimerChange(UserState u, Dictionary<string, string> q, DateTime now)
		{
			RefreshBoxes(u, now);
			if (GetInt(q, "heroic") != 0) {
				u.HeroicEnd = now.AddSeconds(HeroicPeriod);
			}
			if (GetInt(q, "box") != 0) {
				u.BoxNext = now.AddSeconds(BoxPeriod);
			}
			if (GetInt(q, "premium_box") != 0) {
				u.PremiumBoxEnd = now.AddSeconds(PremiumBoxPeriod);
			}
			List<KeyValuePair<string, int>> prizes = new List<KeyValuePair<string, int>>();
			if (GetInt(q, "box_count") != 0 && u.BoxCount > 0) {
				if (u.BoxCount >= BoxMaxCount) {
					u.BoxNext = now.AddSeconds(BoxPeriod);
				}
				u.BoxCount--;
				prizes.AddRange(Award(u, BoxPrizes, 2));
			}
			if (GetInt(q, "premium_box_count") != 0 && u.PremiumBoxEnd <= now && u.PremiumBoxFights >= PremiumBoxFights) {
				u.PremiumBoxFights = 0;
				u.PremiumBoxEnd = now.AddSeconds(PremiumBoxPeriod);
				prizes.AddRange(Award(u, PremiumBoxPrizes, 3));
			}
			Answer a = new Answer().Add("premium_timer", Remaining(u.PremiumEnd, now));
			BoxAnswer(u, a, now);
			string[] places = { "first", "second", "third" };
			for (int i = 0; i < places.Length; i++) {
				a.Add(places[i] + "_prize", i < prizes.Count ? prizes[i].Key : "0").Add(places[i] + "_prize_count", i < prizes.Count ? prizes[i].Value : 0);
			}
			return a.ToString();
		}

		private List<KeyValuePair<string, int>> Award(UserState u, string[] pool, int maxCount)
		{
			List<KeyValuePair<string, int>> prizes = new List<KeyValuePair<string, int>>();
			foreach (string item in pool.OrderBy(p => random.Next()).Take(3)) {
				int count = random.Next(1, maxCount + 1);
				u.Items[item] += count;
				prizes.Add(new KeyValuePair<string, int>(item, count));
			}
			return prizes;
		}
	}
}
