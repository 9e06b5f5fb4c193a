// Stand-in for Photon PUN classic: the Photon cloud, as an in-process server holding the rooms of every lobby and doing matchmaking (with SQL-lobby filters).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using ExitGames.Client.Photon;

internal static class PhotonServer
{
	internal static readonly List<Room> rooms = new List<Room>();

	internal static Room Find(string name) { return rooms.FirstOrDefault(r => r.name == name); }

	internal static Room Create(string name, RoomOptions options, TypedLobby lobby)
	{
		var room = new Room(name ?? Guid.NewGuid().ToString(), options, lobby, false);
		rooms.Add(room);
		return room;
	}

	internal static void Join(Room room) { room.players++; }

	/// <summary>A player leaves; an empty room is removed.</summary>
	internal static void Leave(Room room)
	{
		room.players--;
		if (room.players <= 0) rooms.Remove(room);
	}

	/// <summary>Random matchmaking in one lobby: open, visible, not full rooms, oldest first (FillRoom).</summary>
	internal static Room Match(Hashtable expected, byte maxPlayers, TypedLobby lobby, string sqlFilter)
	{
		foreach (Room r in rooms)
		{
			if (!r.open || !r.visible || r.IsFull || !r.lobby.Same(lobby)) continue;
			if (maxPlayers > 0 && r.maxPlayers != maxPlayers) continue;
			if (expected != null && expected.Any(p => !(p.Key is string) || !Same(r.LobbyValue((string)p.Key), p.Value))) continue;
			if (lobby.Type == LobbyType.SqlLobby && !SqlMatch(r, sqlFilter)) continue;
			return r;
		}
		return null;
	}

	static bool Same(object a, object b)
	{
		if (a == null || b == null) return a == b;
		double x, y;
		return Equals(a, b) || (Number(a, out x) && Number(b, out y) && x == y);
	}

	static bool Number(object value, out double number)
	{
		number = 0;
		if (value == null || value is string) return false;
		try { number = Convert.ToDouble(value, CultureInfo.InvariantCulture); return true; }
		catch (InvalidCastException) { return false; }
	}

	/// <summary>Clauses "Cn op value" joined by AND (op: = &lt;&gt; != &lt; &gt; &lt;= &gt;=), against the lobby-listed properties.</summary>
	static bool SqlMatch(Room room, string filter)
	{
		if (string.IsNullOrWhiteSpace(filter)) return true;
		foreach (string clause in Regex.Split(filter.Trim(), @"\s+AND\s+", RegexOptions.IgnoreCase))
		{
			Match m = Regex.Match(clause.Trim(), @"^(\w+)\s*(<>|!=|<=|>=|=|<|>)\s*(.+)$");
			if (!m.Success) return false;
			object have = room.LobbyValue(m.Groups[1].Value);
			if (have == null) return false;
			string want = m.Groups[3].Value.Trim().Trim('\'', '"');
			double x, y;
			int cmp = Number(have, out x) && double.TryParse(want, NumberStyles.Float, CultureInfo.InvariantCulture, out y)
				? x.CompareTo(y)
				: string.CompareOrdinal(Convert.ToString(have, CultureInfo.InvariantCulture), want);
			bool ok;
			switch (m.Groups[2].Value)
			{
				case "=": ok = cmp == 0; break;
				case "<": ok = cmp < 0; break;
				case ">": ok = cmp > 0; break;
				case "<=": ok = cmp <= 0; break;
				case ">=": ok = cmp >= 0; break;
				default: ok = cmp != 0; break;
			}
			if (!ok) return false;
		}
		return true;
	}
}
