// Stand-in for the game's HTTP server: per-user and per-room state kept in memory.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public class UserState
	{
		public static readonly string[] ItemNames = {
			"RepairKitStd", "RepairKitPrem", "ExtinguisherStd", "ExtinguisherPrem", "DeadeyeStd", "DeadeyePrem",
			"WeaponUpStd", "WeaponUpPrem", "ArmorUpStd", "ArmorUpPrem", "Flag", "FlagClan", "FlagBaseClan",
			"UltUpStd", "UltUpPrem", "Premium",
			"Snake", "Buffalo", "Claw", "BigTrice", "Barakuda", "Drako", "Spider", "Scorpio", "WildBoar",
			"GunMK1", "GunMK2", "GunKiller", "GunSD", "GunOrganic", "GunAlienHell", "GunOrganic2", "GunTacticalCannon", "GunTurbine", "Cal50"
		};

		public string Uid;
		public string Social = string.Empty;
		public string NickName = string.Empty;
		public string FirstName = string.Empty;
		public string LastName = string.Empty;
		public string Email = string.Empty;
		public int Level = 1;
		public int RewardedLevel = 1;
		public int Exp;
		public int Gold = 1000;
		public bool TrainingGoldGiven;
		public readonly Dictionary<string, int> Items = new Dictionary<string, int>();
		public DateTime PremiumEnd = DateTime.MinValue;
		public DateTime HeroicEnd = DateTime.MinValue;
		public int BoxCount = 1;
		public DateTime BoxNext;
		public DateTime PremiumBoxEnd = DateTime.MinValue;
		public int PremiumBoxFights;
		public readonly ActionSlot[] Actions = { new ActionSlot(), new ActionSlot() };
		public readonly Stats Stats = new Stats();

		public UserState(string uid, DateTime now)
		{
			Uid = uid;
			foreach (string name in ItemNames) {
				Items[name] = 0;
			}
			Items["Snake"] = 1;
			Items["GunMK1"] = 1;
			BoxNext = now.AddSeconds(Server.BoxPeriod);
		}

		public static int ExpForLevel(int level)
		{
			return 50 * level * (level - 1);
		}

		public void AddExp(int amount)
		{
			Exp = Math.Max(0, Exp + amount);
			while (Level < Server.MaxLevel && Exp >= ExpForLevel(Level + 1)) {
				Level++;
			}
		}
	}

	public class ActionSlot
	{
		public string Code = "0";
		public string Message = string.Empty;
		public string Image = string.Empty;
		public float Koef = 1f;
		public DateTime End = DateTime.MinValue;
	}

	public class Stats
	{
		public int Battles, Wins, Lesions, Draws, Kills, Losses, Damage, Experience;
		public int KillsMax, DamageMax, ExperienceMax, DamageReceived, Suicides, Heroic, HeroicWins;
		public readonly Dictionary<string, int> WeaponKills = new Dictionary<string, int>();

		public string FavoriteWeapon {
			get {
				string best = "_";
				int most = 0;
				foreach (KeyValuePair<string, int> pair in WeaponKills) {
					if (pair.Value > most) {
						best = pair.Key;
						most = pair.Value;
					}
				}
				return best;
			}
		}

		public int Avg(int total)
		{
			return Battles > 0 ? total / Battles : 0;
		}
	}

	public class RoomState
	{
		public string Id;
		public readonly Dictionary<string, string> Players = new Dictionary<string, string>();
		public readonly HashSet<string> AdsPlayers = new HashSet<string>();
		public readonly HashSet<string> Reported = new HashSet<string>();
		public readonly HashSet<string> WeaponsReported = new HashSet<string>();
		public readonly Dictionary<string, int> ExpGained = new Dictionary<string, int>();
		public readonly HashSet<string> AdsExpGiven = new HashSet<string>();
	}
}
