/*
 * Static helpers: a lazily filled component cache, plus reading and writing a player's Photon
 * custom properties. In offline mode those two fall back to a plain value or a caller's variable.
 */
using UnityEngine;

public class Helper
{
    /// <summary>
    /// GetComponent runs only while the cached reference is null. The result is written back
    /// through ref into the caller's field, so later calls skip the lookup.
    /// </summary>
    public static T GetCachedComponent<T>(GameObject gameObject, ref T cachedComponent) where T : MonoBehaviour
    {
        if (cachedComponent == null)
        {
            cachedComponent = gameObject.GetComponent<T>();
        }
        return cachedComponent;
    }

    /// <summary>Returns a property of a player, by fetching values from its custom properties hashtable.</summary>
    public static T GetCustomProperty<T>(PhotonView view, string property, T offlineValue, T defaultValue = default(T))
    {
        // In offline mode the owner's hashtable is never consulted.
        if (PhotonNetwork.offlineMode)
        {
            return offlineValue;
        }
        else if (view != null && view.owner != null && view.owner.customProperties.ContainsKey(property))
        {
            // The cast throws if the stored value is not of type T.
            return (T)view.owner.customProperties[property];
        }
        else
        {
            return defaultValue;
        }
    }

    /// <summary>Sets a property of a player, by filling its custom properties hashtable.</summary>
    public static void SetCustomProperty<T>(PhotonView view, string property, ref T offlineVariable, T value)
    {
        // Offline writes go to the caller's variable through ref. Online writes send a one-entry
        // hashtable to the view owner's properties, and the caller's variable is left untouched.
        if (PhotonNetwork.offlineMode)
        {
            offlineVariable = value;
        }
        else
        {
            ExitGames.Client.Photon.Hashtable hashtable = new ExitGames.Client.Photon.Hashtable();
            hashtable.Add(property, value);
            view.owner.SetCustomProperties(hashtable);
        }
    }
}
