/*
 * Short string keys for Photon room custom properties, shared by the code that writes and reads
 * them.
 */
using UnityEngine;

public class RoomProperty {

	public const string RedScore = "RS";
	public const string BlueScore = "BS";
	public const string StartTime = "ST";
	public const string GameCurMap = "MP";
	public const string GameCurMode = "MD";
    /// <summary>
    /// C0, C1 and C2 follow the column names a SQL lobby can filter on. Mode is the column matched
    /// by the C1 filter.
    /// </summary>
    public const string Map = "C0";
    public const string Mode = "C1";
    public const string MapQueue = "MQ";
    public const string MapIndex = "MI";
    public const string SkillLevel = "C2";
	public const string AddBots = "AB";
	public const string IDRoom = "IR";
    public const string Difficult = "DM";
}
