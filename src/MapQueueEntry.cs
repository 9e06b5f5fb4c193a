/*
 * Value pairing a map name with a game mode. Equality and hashing use both fields, and None marks
 * an empty slot with an empty name and Gamemode.Count.
 */
using System;

[Serializable]
public struct MapQueueEntry
{
    public string Name;
    public Gamemode Mode;

    public static MapQueueEntry None
    {
        get
        {
            return new MapQueueEntry() { Name = string.Empty, Mode = Gamemode.Count };
        }
    }

    public override bool Equals(object obj)
    {
        if (obj is MapQueueEntry)
        {
            MapQueueEntry other = (MapQueueEntry)obj;

            return Name == other.Name && Mode == other.Mode;
        }

        return false;
    }

    public override int GetHashCode()
    {
        // A null name hashes as 0, consistent with Equals treating two null names as equal.
        return (Name == null ? 0 : Name.GetHashCode()) + Mode.GetHashCode();
    }

    public override string ToString()
    {
        return Name + " (" + Mode.ToString() + ")";
    }
}
