/*
 * Talks to a game server over HTTP GET using Unity's WWW class, inside coroutines the caller must
 * start, and copies each reply into the SocialManager singleton. Each reply is a query-string-like
 * text, such as "uid=5&gold=10", which is split on '&' and '=' into a dictionary before fields are
 * parsed. Login must run first: it sets the user id and the AuthKey sent by every later call
 * except VersionCheck, and it creates the SocialData entry and the two action slots that other
 * methods index directly. A transport error ends a call without changing state. A missing key or
 * bad number throws, which ends that coroutine partway through.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Linq;

public class NetworkApi : MonoBehaviour
{
    /// <summary>
    /// Host and path without a scheme; each request puts SM.protocol and "://" in front of it.
    /// </summary>
    public string serverUrl;
    /// <summary>
    /// Base location for action images; an image name from the server is joined to it with "/".
    /// </summary>
    public string actionsUrl;
    public string app_id;

    /// <summary>
    /// Assigned in Start, so Instance stays null until this component's Start has run.
    /// </summary>
    private static NetworkApi _instance;
    public static NetworkApi Instance { get { return _instance; } }

    public string AuthKey { get; set; }

    /// <summary>
    /// Passed with iv to Mnemonic.Crypt.Encrypt when RoomData encrypts its payload.
    /// </summary>
    private string key = "YOUR_ENCRYPTION_KEY";
    private string iv = "YOUR_ENCRYPTION_IV";

    /// <summary>
    /// Reads SocialManager.Instance on every access, so each use sees the current singleton rather
    /// than a cached copy.
    /// </summary>
    private SocialManager SM { get { return SocialManager.Instance; } }

    void Start()
    {
        _instance = this;

        // Keeps this object, and so the Instance reference, alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Returns the MD5 digest of the UTF-8 bytes as lowercase hex, two characters per byte, used
    /// here to derive AuthKey from app_id and the user id.
    /// </summary>
    public string GetHashMd5(string strToEncrypt)
    {
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        string hashString = "";

        for (int i = 0; i < hashBytes.Length; i++) 
        {
            // Base-16 conversion drops leading zeros, so byte 0x0A gives "a" and PadLeft turns it
            // into "0a"; 16 bytes give exactly 32 characters.
            hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        // Each byte already adds two characters, so the 16-byte digest is always 32 long and this
        // padding changes nothing.
        return hashString.PadLeft(32, '0');
    }

    /// <summary>
    /// Logs the user in, then fills the profile, shop lots, timers, box counters and the two action
    /// slots from one reply, and sets IsLogged last. That flag is reached only if every field
    /// parsed.
    /// </summary>
    public IEnumerator Login(string email, string nickname, string lastname, string firstname)
    {
        // The request is signed with a key built from the current user id; it is rebuilt below
        // because the server may answer with a different uid.
        AuthKey = GetHashMd5(app_id + "_" + SM.UserId);

        WWW www = new WWW(SM.protocol + "://" + serverUrl + "?method=login&social=" + SM.socialNet + "&user_id=" + SM.UserId + "&nickname=" + WWW.EscapeURL(nickname) + "&lastname=" + WWW.EscapeURL(lastname) + "&firstname=" + WWW.EscapeURL(firstname) + "&email=" + WWW.EscapeURL(email) + "&auth_key=" + AuthKey);
        // Yielding the WWW object makes the coroutine wait until the download finishes.
        if (!www.isDone) yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            yield break;
        }
        if (string.IsNullOrEmpty(www.text))
        {
            Debug.Log("www text empty");
            yield break;
        }

        // Turns empty values into "0" so the int.Parse calls below do not fail: "gold=&level=3"
        // becomes "gold=0&level=3". Only values followed by '&' are changed, so a trailing "key="
        // keeps an empty value.
        string _text = www.text.Replace("=&", "=0&");
        string[] pars = _text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        // Key is the text before the first '=' and value the text after it, so "a=b=c" gives value
        // "b". A pair without '=' throws, and a repeated key makes ToDictionary throw.
        Dictionary<string, string> dic = pars.Select(n => n.Split(new char[] { '=' }, StringSplitOptions.None)).ToDictionary(k => k[0], v => v[1]);

        SM.UserId = dic["uid"];
        AuthKey = GetHashMd5(app_id + "_" + SM.UserId);
        SocialData socData = new SocialData { ViewerId = SM.UserId, NickName = dic["nickname"], FirstName = dic["firstname"], LastName = dic["lastname"], Email = dic["email"], PlayerLevel = int.Parse(dic["level"]), PlayerExp = int.Parse(dic["exp"]), PlayerMaxExp = int.Parse(dic["exp_max"]), PlayerMinExp = int.Parse(dic["exp_min"])};

        // The keys are copied first because setting values while enumerating the dictionary's own
        // Keys collection invalidates the enumerator. Every key of the fresh Items dictionary must
        // appear in the reply.
        List<string> keys = new List<string>(socData.Items.Keys);
        foreach (var key in keys)
        {
            socData.Items[key] = int.Parse(dic[key]);
        }

        // Replaces any entry for this viewer id, so logging in again swaps in fresh data instead
        // of throwing on a duplicate key.
        if (SM.SocialData.ContainsKey(socData.ViewerId))
        {
            SM.SocialData[socData.ViewerId] = socData;
        }
        else
        {
            SM.SocialData.Add(socData.ViewerId, socData);
        }

        // The arrays' sizes come from SocialManager; with length 3 the reply must hold item_l1 to
        // item_l3, item_g1 to item_g3 and item_p1 to item_p3. Prices use the invariant culture, so
        // "0.99" parses the same on every locale.
        for (int i = 0; i < SM.itemsLot.Length; i++)
        {
            SM.itemsLot[i] = dic["item_l" + (i + 1)];
            SM.itemsGold[i] = int.Parse(dic["item_g" + (i + 1)]);
            SM.itemsPrice[i] = float.Parse(dic["item_p" + (i + 1)], CultureInfo.InvariantCulture);
        }

        for (int i = 0; i < SM.premiumLot.Length; i++)
        {
            SM.premiumLot[i] = dic["item_prem_l" + (i + 1)];
            SM.premiumValue[i] = int.Parse(dic["item_prem_g" + (i + 1)]);
            SM.premiumPrice[i] = float.Parse(dic["item_prem_p" + (i + 1)], CultureInfo.InvariantCulture);
        }

        SM.gold = int.Parse(dic["gold"]);
        SM.premium_timer = int.Parse(dic["premium_timer"]);
        SM.action_timer = int.Parse(dic["ac_timer"]);
        SM.action_timer2 = int.Parse(dic["ac_timer2"]);
        SM.heroic_timer = int.Parse(dic["heroic_timer"]);
        SM.box_timer = int.Parse(dic["box_timer"]);
        SM.box_timer_premium = int.Parse(dic["box_timer_premium"]);
        SM.box_count = int.Parse(dic["box_count"]);
        SM.box_premium_fight_count = int.Parse(dic["box_premium_fight_count"]);
        SM.box_period = int.Parse(dic["box_period"]);
        SM.is_get_premium_box = int.Parse(dic["is_get_premium_box"]);
        SM.box_max_count = int.Parse(dic["box_max_count"]);

        // A message of "0" means none. The padding at the top of this method also turns an empty
        // ac_msg into "0", so both cases end up as string.Empty.
        ActionData acData = new ActionData { Code = dic["ac_code"],
                                             Message = dic["ac_msg"] == "0" ? string.Empty : dic["ac_msg"],
                                             Image = SM.protocol + "://" + actionsUrl + "/" + dic["ac_img"],
                                             Koef = float.Parse(dic["ac_koef"], CultureInfo.InvariantCulture) };

        // The two action slots are created only on the first login. Later logins leave existing
        // slots as they are, and ActionTimer then updates them in place.
        if (!SM.ActionData.ContainsKey("0"))
        {
            SM.ActionData.Add("0", acData);

            // Code "0" means no active action, so no image is fetched.
            if (acData.Code != "0")
            {
                StartCoroutine(SM.ActionData["0"].DownloadImage());
            }

            // Builds the second slot from the "2"-suffixed keys, using the same rules as the
            // first.
            acData = new ActionData { Code = dic["ac_code2"], 
                                     Message = dic["ac_msg2"] == "0" ? string.Empty : dic["ac_msg2"], 
                                     Image = SM.protocol + "://" + actionsUrl + "/" + dic["ac_img2"], 
                                     Koef = float.Parse(dic["ac_koef2"], CultureInfo.InvariantCulture) };

            SM.ActionData.Add("1", acData);

            if (acData.Code != "0")
            {
                StartCoroutine(SM.ActionData["1"].DownloadImage());
            }
        }

        SM.IsLogged = true;
    }

    /// <summary>
    /// Refreshes the current user's item counts and item levels. It needs Login's SocialData entry
    /// and one reply key per item.
    /// </summary>
    public IEnumerator Shop()
    {
        WWW www = new WWW(SM.protocol + "://" + serverUrl + "?method=shop&social=" + SM.socialNet + "&user_id=" + SM.UserId + "&auth_key=" + AuthKey);
        if (!www.isDone) yield return www;
        if (!string.IsNullOrEmpty(www.error)) yield break;

        // Unlike Login, this reply is not padded with "0", so an empty value stays empty.
        string[] pars = www.text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        Dictionary<string, string> dic = pars.Select(n => n.Split(new char[] { '=' }, StringSplitOptions.None)).ToDictionary(k => k[0], v => v[1]);

        List<string> keys = new List<string>(SM.SocialData[SM.UserId].Items.Keys);
        foreach (var key in keys)
        {
            // Each value is "count,level": "3,2" gives count 3 and level 2. "3" or "3," gives
            // level 0, because empty entries are removed before the length check.
            string[] item_dic = dic[key].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            SM.SocialData[SM.UserId].Items[key] = int.Parse(item_dic[0]);
            if (item_dic.Length < 2)
            {
                SM.SocialData[SM.UserId].ItemLevels[key] = 0;
            }
            else
            {
                SM.SocialData[SM.UserId].ItemLevels[key] = int.Parse(item_dic[1]);
            }
        }

        // Set only after every item parsed, so a caller polling shopLoad sees 1 only on full
        // success.
        SM.shopLoad = 1;
    }

    /// <summary>
    /// Reloads level and experience bounds for the current user, then clears SM.getExp once all
    /// four values have parsed.
    /// </summary>
    public IEnumerator Exp()
    {
        WWW www = new WWW(SM.protocol + "://" + serverUrl + "?method=experience&social=" + SM.socialNet + "&user_id=" + SM.UserId + "&auth_key=" + AuthKey);
        if (!www.isDone) yield return www;
        if (!string.IsNullOrEmpty(www.error)) yield break;

        string[] pars = www.text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        Dictionary<string, string> dic = pars.Select(n => n.Split(new char[] { '=' }, StringSplitOptions.None)).ToDictionary(k => k[0], v => v[1]);

        SM.SocialData[SM.UserId].PlayerLevel = int.Parse(dic["level"]);
        SM.SocialData[SM.UserId].PlayerExp = int.Parse(dic["exp"]);
        SM.SocialData[SM.UserId].PlayerMaxExp = int.Parse(dic["exp_max"]);
        SM.SocialData[SM.UserId].PlayerMinExp = int.Parse(dic["exp_min"]);

        SM.getExp = 0;
    }

    /// <summary>
    /// Asks the server to apply a level-up. On the success result it stores the gold reward and the
    /// list of new item names, then sets newLevelAdd to 1.
    /// </summary>
    public IEnumerator New_Level()
    {
        WWW www = new WWW(SM.protocol + "://" + serverUrl + "?method=new_level&social=" + SM.socialNet + "&user_id=" + SM.UserId + "&auth_key=" + AuthKey);
        if (!www.isDone) yield return www;
        if (!string.IsNullOrEmpty(www.error)) yield break;

        string[] pars = www.text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        Dictionary<string, string> dic = pars.Select(n => n.Split(new char[] { '=' }, StringSplitOptions.None)).ToDictionary(k => k[0], v => v[1]);

        // The string compared here differs from the "success" checked by the other methods, so
        // rewards are read only when the server sends exactly this text.
        if (dic["result"] == "succes")
        {
            SM.goldReward = int.Parse(dic["gold"]);
            if (dic["items"] != null || dic["items"] != string.Empty)
            {
                // A comma-separated list such as "a,b,,c" becomes ["a","b","c"], because empty
                // entries are removed.
                string[] item_dic = dic["items"].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                SM.newItems = item_dic.ToList();
            }

            SM.newLevelAdd = 1;
        }
    }

    /// <summary>
    /// Sends one key/value change and applies the server's answer. Gold is updated whatever the
    /// result. On success the count from "kolvo" is stored under the key the server echoes back,
    /// not the key argument.
    /// </summary>
    public IEnumerator UpdateData(string key, int value)
    {
        WWW www = new WWW(SM.protocol + "://" + serverUrl + "?method=update&social=" + SM.socialNet + "&user_id=" + SM.UserId + "&key=" + key + "&value=" + value + "&auth_key=" + AuthKey);
        if (!www.isDone) yield return www;
        if (!string.IsNullOrEmpty(www.error)) yield break;

        string[] pars = www.text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        // This split removes empty entries, so a pair like "key=" yields one element and reading
        // v[1] throws.
        Dictionary<string, string> dic = pars.Select(n => n.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries)).ToDictionary(k => k[0], v => v[1]);

        SM.gold = int.Parse(dic["gold"]);
        if (dic["result"] == "success")
        {
            SM.SocialData[SM.UserId].Items[dic["key"]] = int.Parse(dic["kolvo"]);

            // Buying the "Premium" item also moves the premium timer, so that value is reloaded
            // from the same reply.
            if (dic["key"] == "Premium")
            {
                SM.premium_timer = int.Parse(dic["premium_timer"]);
            }
        }
    }

    /// <summary>
    /// Reloads gold, the premium timer and every item count; each key of the current user's Items
    /// must appear in the reply.
    /// </summary>
    public IEnumerator SelectData()
    {
        WWW www = new WWW(SM.protocol + "://" + serverUrl + "?method=select&social=" + SM.socialNet + "&user_id=" + SM.UserId + "&auth_key=" + AuthKey);
        if (!www.isDone) yield return www;
        if (!string.IsNullOrEmpty(www.error)) yield break;

        string[] pars = www.text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        Dictionary<string, string> dic = pars.Select(n => n.Split(new char[] { '=' }, StringSplitOptions.None)).ToDictionary(k => k[0], v => v[1]);

        SM.gold = int.Parse(dic["gold"]);
        SM.premium_timer = int.Parse(dic["premium_timer"]);
        List<string> keys = new List<string>(SM.SocialData[SM.UserId].Items.Keys);
        foreach (var key in keys)
        {
            SM.SocialData[SM.UserId].Items[key] = int.Parse(dic[key]);
        }
    }

    /// <summary>
    /// Only refreshes the premium timer.
    /// </summary>
    public IEnumerator PremiumData()
    {
        WWW www = new WWW(SM.protocol + "://" + serverUrl + "?method=premium&social=" + SM.socialNet + "&user_id=" + SM.UserId + "&auth_key=" + AuthKey);
        if (!www.isDone) yield return www;
        if (!string.IsNullOrEmpty(www.error)) yield break;

        string[] pars = www.text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        Dictionary<string, string> dic = pars.Select(n => n.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries)).ToDictionary(k => k[0], v => v[1]);
        SM.premium_timer = int.Parse(dic["premium_timer"]);
    }

    /// <summary>
    /// The signature is URL-escaped because it may contain reserved characters; target is sent as
    /// it is. Gold and premium timer are reloaded from the reply.
    /// </summary>
    public IEnumerator GoldData(string target, string sig)
    {
        WWW www = new WWW(SM.protocol + "://" + serverUrl + "?method=gold&social=" + SM.socialNet + "&user_id=" + SM.UserId + "&target=" + target + "&sig=" + WWW.EscapeURL(sig) + "&auth_key=" + AuthKey);
        if (!www.isDone) yield return www;
        if (!string.IsNullOrEmpty(www.error)) yield break;

        string[] pars = www.text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        Dictionary<string, string> dic = pars.Select(n => n.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries)).ToDictionary(k => k[0], v => v[1]);
        SM.gold = int.Parse(dic["gold"]);
        SM.premium_timer = int.Parse(dic["premium_timer"]);
    }

    /// <summary>
    /// Refreshes both action timers and rewrites action slots "0" and "1" in place. Both slots must
    /// already exist, so Login has to have completed first.
    /// </summary>
    public IEnumerator ActionTimer()
    {
        WWW www = new WWW(SM.protocol + "://" + serverUrl + "?method=action&social=" + SM.socialNet + "&user_id=" + SM.UserId + "&auth_key=" + AuthKey);
        if (!www.isDone) yield return www;
        if (!string.IsNullOrEmpty(www.error)) yield break;

        string[] pars = www.text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        Dictionary<string, string> dic = pars.Select(n => n.Split(new char[] { '=' }, StringSplitOptions.None)).ToDictionary(k => k[0], v => v[1]);
        SM.action_timer = int.Parse(dic["timer"]);
        SM.action_timer2 = int.Parse(dic["timer2"]);

        // Reply keys here have no "ac_" prefix: "code", "msg", "img", "koef", plus "2"-suffixed
        // ones for the second slot.
        SM.ActionData["0"].Code = dic["code"];
        SM.ActionData["0"].Message = dic["msg"] == "0" ? string.Empty : dic["msg"];
        SM.ActionData["0"].Image = SM.protocol + "://" + actionsUrl + "/" + dic["img"];
        SM.ActionData["0"].Koef = float.Parse(dic["koef"], CultureInfo.InvariantCulture);

        // The image is downloaded again after each refresh unless the code is "0".
        if (SM.ActionData["0"].Code != "0")
        {
            StartCoroutine(SM.ActionData["0"].DownloadImage());
        }

        SM.ActionData["1"].Code = dic["code2"];
        SM.ActionData["1"].Message = dic["msg2"] == "0" ? string.Empty : dic["msg2"];
        SM.ActionData["1"].Image = SM.protocol + "://" + actionsUrl + "/" + dic["img2"];
        SM.ActionData["1"].Koef = float.Parse(dic["koef2"], CultureInfo.InvariantCulture);

        if (SM.ActionData["1"].Code != "0")
        {
            StartCoroutine(SM.ActionData["1"].DownloadImage());
        }
    }

    /// <summary>
    /// Moves the account to another social network. On success, the profile entry is re-keyed under
    /// the returned uid, the network, user id and AuthKey are switched, and the shop lots are
    /// reloaded. The request sends the current profile, so the SocialData entry for the current
    /// user must exist.
    /// </summary>
    public IEnumerator TransformUser(string social_new, string user_id_new)
    {
        WWW www = new WWW(SM.protocol + "://" + serverUrl + "?method=transform&social=" + SM.socialNet + "&user_id=" + SM.UserId + "&nickname=" + WWW.EscapeURL(SM.SocialData[SM.UserId].NickName) + "&lastname=" + WWW.EscapeURL(SM.SocialData[SM.UserId].LastName) + "&firstname=" + WWW.EscapeURL(SM.SocialData[SM.UserId].FirstName) + "&email=" + WWW.EscapeURL(SM.SocialData[SM.UserId].Email) + "&social_new=" + social_new + "&user_id_new=" + user_id_new + "&auth_key=" + AuthKey);
        if (!www.isDone) yield return www;
        if (!string.IsNullOrEmpty(www.error)) yield break;
        
        string[] pars = www.text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        Dictionary<string, string> dic = pars.Select(n => n.Split(new char[] { '=' }, StringSplitOptions.None)).ToDictionary(k => k[0], v => v[1]);

        if (dic["result"] == "success")
        {
            // The new entry must be added before the old key is removed, because Add reads the
            // profile through the old id. If the uid is already a key, including the case where it
            // equals the current id, nothing is moved and the existing entry is used.
            if (!SM.SocialData.ContainsKey(dic["uid"]))
            {
                SM.SocialData.Add(dic["uid"], SM.SocialData[SM.UserId]);
                SM.SocialData.Remove(SM.UserId);
            }
            
            SM.socialNet = social_new;
            SM.UserId = dic["uid"];
            // Later calls sign with the new user id, so the key is rebuilt right after UserId
            // changes.
            AuthKey = GetHashMd5(app_id + "_" + SM.UserId);
            SM.SocialData[SM.UserId].ViewerId = SM.UserId;

            for (int i = 0; i < SM.itemsLot.Length; i++)
            {
                SM.itemsLot[i] = dic["item_l" + (i + 1)];
                SM.itemsGold[i] = int.Parse(dic["item_g" + (i + 1)]);
                SM.itemsPrice[i] = float.Parse(dic["item_p" + (i + 1)], CultureInfo.InvariantCulture);
            }

            for (int i = 0; i < SM.premiumLot.Length; i++)
            {
                SM.premiumLot[i] = dic["item_prem_l" + (i + 1)];
                SM.premiumValue[i] = int.Parse(dic["item_prem_g" + (i + 1)]);
                SM.premiumPrice[i] = float.Parse(dic["item_prem_p" + (i + 1)], CultureInfo.InvariantCulture);
            }
        }

        // Set whether or not the result was success, but not when the request failed or parsing
        // threw.
        SM.flagReconnect = true;
    }

    /// <summary>
    /// Sends room updates to the server. For "weapons_user" and "room_users" with data present, it
    /// builds a JSON string whose inner values are themselves JSON strings. Any other target, or
    /// null data, sends an empty payload. The payload is encrypted, URL-escaped and placed in the
    /// query.
    /// </summary>
    public IEnumerator RoomData(string target, Dictionary<string, Dictionary<string, string>> dataR = null)
    {
        string data = string.Empty;

        if (dataR != null)
        {
            bool first = true;

            if (target == "weapons_user")
            {
                // The escaping nests three levels. For room R and one weapon {weapon:"ak",
                // kills:"3"} the result is
                // {"room":"R","weapons":"{\"ak\":\"{\\\"weapon\\\":\\\"ak\\\",\\\"kills\\\":\\\"3\\\"}\"}"}.
                data = "{\"room\":\"" + SM.room + "\",\"weapons\":\"{";

                foreach(var weapon in dataR.Values)
                {
                    // The flag puts a comma between entries but not before the first one.
                    if (!first)
                    {
                        data += ",";
                    }

                    data += "\\\"" + weapon["weapon"] + "\\\":\\\"" + 
                        "{\\\\\\\"weapon\\\\\\\":\\\\\\\"" + weapon["weapon"] + "\\\\\\\"," +
                            "\\\\\\\"kills\\\\\\\":\\\\\\\"" + weapon["kills"] + "\\\\\\\"}\\\"";
                    first = false;
                }

                data += "}\"}";
            }
            else if (target == "room_users")
            {
                // Uses the same three-level layout as weapons, keyed by user_login_room, with one
                // inner object per user holding that user's statistics.
                data = "{\"room\":\"" + SM.room + "\",\"users\":\"{";
                
                foreach(var user in dataR.Values)
                {
                    if (!first)
                    {
                        data += ",";
                    }
                    
                    data += "\\\"" + user["user_login_room"] + "\\\":\\\"" + 
                        "{\\\\\\\"user_login_room\\\\\\\":\\\\\\\"" + user["user_login_room"] + "\\\\\\\"," +
                        "\\\\\\\"win\\\\\\\":\\\\\\\"" + user["win"] + "\\\\\\\","+
                        "\\\\\\\"kills\\\\\\\":\\\\\\\"" + user["kills"] + "\\\\\\\"," +
                        "\\\\\\\"losses\\\\\\\":\\\\\\\"" + user["losses"] + "\\\\\\\"," +
                        "\\\\\\\"damage\\\\\\\":\\\\\\\"" + user["damage"] + "\\\\\\\"," +
                        "\\\\\\\"experience\\\\\\\":\\\\\\\"" + user["experience"] + "\\\\\\\"," +
                        "\\\\\\\"damage_recived\\\\\\\":\\\\\\\"" + user["damage_recived"] + "\\\\\\\"," +
                        "\\\\\\\"suicide\\\\\\\":\\\\\\\"" + user["suicide"] + "\\\\\\\"," +
                        "\\\\\\\"heroic\\\\\\\":\\\\\\\"" + user["heroic"] + "\\\\\\\"," +
                        "\\\\\\\"heroic_win\\\\\\\":\\\\\\\"" + user["heroic_win"] + "\\\\\\\"," +
                        "\\\\\\\"experience\\\\\\\":\\\\\\\"" + user["experience"] + "\\\\\\\"}\\\"";

                    first = false;
                }
                
                data += "}\"}";
            }
        }

        // The key and iv fields are passed to Mnemonic.Crypt.Encrypt, and its output is
        // URL-escaped because it may contain characters that are reserved in a query.
        WWW www = new WWW(SM.protocol + "://" + serverUrl + "?method=room&social=" + SM.socialNet + "&user_id=" + SM.UserId + "&target=" + target + "&room=" + SM.room + "&user_login_room=" + SM.UserLoginRoom + "&data=" + WWW.EscapeURL(Mnemonic.Crypt.Encrypt(data, key, iv)) + "&auth_key=" + AuthKey);
        if (!www.isDone) yield return www;
        if (!string.IsNullOrEmpty(www.error)) yield break;

        string[] pars = www.text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        Dictionary<string, string> dic = pars.Select(n => n.Split(new char[] { '=' }, StringSplitOptions.None)).ToDictionary(k => k[0], v => v[1]);

        // The server's room value always replaces the local one, for every target.
        SM.room = dic["room"];
        // Each target's pending flag in SocialManager is reset to "0" once its reply has been
        // handled.
        if (target == "add_user" || target == "add_user1")
        {
            SM.add_user = "0";
        }
        else if (target == "weapons_user")
        {
            SM.weapons_user = "0";

            // The battle count is optional in this reply and is applied only when present.
            if (dic.ContainsKey("battle"))
            {
                SM.box_premium_fight_count = int.Parse(dic["battle"]);
            }
        }
        else if (target == "room_users")
        {
            SM.room_users = "0";
        }
    }

    /// <summary>
    /// Loads the current user's lifetime and average battle statistics, then clears SM.statistic
    /// once all of them have parsed.
    /// </summary>
    public IEnumerator StatisticData()
    {
        WWW www = new WWW(SM.protocol + "://" + serverUrl + "?method=statistic&social=" + SM.socialNet + "&user_id=" + SM.UserId + "&auth_key=" + AuthKey);

        if (!www.isDone) yield return www;
        if (!string.IsNullOrEmpty(www.error)) yield break;

        string[] pars = www.text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        Dictionary<string, string> dic = pars.Select(n => n.Split(new char[] { '=' }, StringSplitOptions.None)).ToDictionary(k => k[0], v => v[1]);

        SM.SocialData[SM.UserId].Battles = int.Parse(dic["battles"]);
        SM.SocialData[SM.UserId].Wins = int.Parse(dic["wins"]);
        SM.SocialData[SM.UserId].Lesions = int.Parse(dic["lesions"]);
        SM.SocialData[SM.UserId].Draws = int.Parse(dic["draws"]);
        SM.SocialData[SM.UserId].Kills = int.Parse(dic["kills"]);
        SM.SocialData[SM.UserId].Losses = int.Parse(dic["losses"]);
        SM.SocialData[SM.UserId].Damage = int.Parse(dic["damage"]);
        SM.SocialData[SM.UserId].Experience = int.Parse(dic["experience"]);
        SM.SocialData[SM.UserId].KillsAvg = int.Parse(dic["kills_avg"]);
        SM.SocialData[SM.UserId].DamageAvg = int.Parse(dic["damage_avg"]);
        SM.SocialData[SM.UserId].ExperienceAvg = int.Parse(dic["experience_avg"]);
        SM.SocialData[SM.UserId].KillsMax = int.Parse(dic["kills_max"]);
        SM.SocialData[SM.UserId].DamageMax = int.Parse(dic["damage_max"]);
        SM.SocialData[SM.UserId].ExperienceMax = int.Parse(dic["experience_max"]);

        // "_" in the reply means no favorite weapon, and the stored one is then left unchanged.
        if (dic["favorite_weapon"] != "_")
        {
            SM.SocialData[SM.UserId].FavoriteWeapon = dic["favorite_weapon"];
        }

        // Only weapons named in the reply are updated; the other entries keep their counts. The
        // keys are copied first so that values can be assigned while looping.
        List<string> keys = new List<string>(SM.SocialData[SM.UserId].WeaponsKills.Keys);
        foreach (var key in keys)
        {
            if (dic.ContainsKey(key))
            {
                SM.SocialData[SM.UserId].WeaponsKills[key] = int.Parse(dic[key]);
            }
        }

        SM.statistic = 0;
    }

    /// <summary>
    /// Rebuilds the leaderboard from up to 12 numbered entries, num1 to num12 with matching
    /// nickname, kills and losses. Missing numbers are skipped.
    /// </summary>
    public IEnumerator LeaderbordData(string target)
    {
        WWW www = new WWW(SM.protocol + "://" + serverUrl + "?method=leaderboard&social=" + SM.socialNet + "&user_id=" + SM.UserId + "&target=" + target + "&auth_key=" + AuthKey);
        
        if (!www.isDone) yield return www;
        if (!string.IsNullOrEmpty(www.error)) yield break;

        string[] pars = www.text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        Dictionary<string, string> dic = pars.Select(n => n.Split(new char[] { '=' }, StringSplitOptions.None)).ToDictionary(k => k[0], v => v[1]);

        // The list is cleared before the result is checked, so a reply that is not a success
        // leaves it empty.
        SM.SocialDataTopAll.Clear();
        if (dic["result"] == "success")
        {
            for (int i = 0; i < 12; i++)
            {
                if (dic.ContainsKey("num" + (i + 1)))
                {
                    SocialData socData = new SocialData { ViewerId = dic["num" + (i + 1)], NickName = dic["nickname" + (i + 1)], FirstName = string.Empty, LastName = string.Empty };
                    socData.Kills = int.Parse(dic["kills" + (i + 1)]);
                    socData.Losses = int.Parse(dic["losses" + (i + 1)]);
                    // Add throws if two entries carry the same viewer id.
                    SM.SocialDataTopAll.Add(socData.ViewerId, socData);
                }
            }
        }

        if (target == "top_all")
        {
            SM.top_all = 0;
        }
    }

    /// <summary>
    /// Sends no user id or auth key, so it can run before Login. correctVersion changes only when
    /// the reply is a success and includes a version.
    /// </summary>
    public IEnumerator VersionCheck()
    {
        WWW www = new WWW(SM.protocol + "://" + serverUrl + "?method=versioncheck");
        
        if (!www.isDone) yield return www;
        if (!string.IsNullOrEmpty(www.error)) yield break;
        
        string[] pars = www.text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        Dictionary<string, string> dic = pars.Select(n => n.Split(new char[] { '=' }, StringSplitOptions.None)).ToDictionary(k => k[0], v => v[1]);
        
        if (dic["result"] == "success")
        {
            if (dic.ContainsKey("version"))
            {
                SM.correctVersion = dic["version"];
            }
        }
	}

    /// <summary>
    /// Reports timer and box changes and reloads the timers from the reply. When a bonus object is
    /// given and box_count or premium_box_count is 1, it also reads three prizes and shows them on
    /// that object. It finally zeroes the CsGlobals time values and calls SM.SelectData().
    /// </summary>
    public IEnumerator TimerChange(int heroic, int box, int premium_box, int box_count, int premium_box_count, GameObject bonus)
    {
        WWW www = new WWW(SM.protocol + "://" + serverUrl + "?method=timerchange&social=" + SM.socialNet + "&user_id=" + SM.UserId + "&auth_key=" + AuthKey + "&heroic=" + heroic + "&premium_box=" + premium_box + "&box_count=" + box_count + "&premium_box_count=" + premium_box_count + "&box=" + box);
        
        if (!www.isDone) yield return www;
        if (!string.IsNullOrEmpty(www.error)) yield break;
        
        string[] pars = www.text.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
        Dictionary<string, string> dic = pars.Select(n => n.Split(new char[] { '=' }, StringSplitOptions.None)).ToDictionary(k => k[0], v => v[1]);

        SM.heroic_timer = int.Parse(dic["heroic_timer"]);
        SM.box_timer = int.Parse(dic["box_timer"]);
        SM.box_count = int.Parse(dic["box_count"]);
        SM.premium_timer = int.Parse(dic["premium_timer"]);
        SM.box_premium_fight_count = int.Parse(dic["box_premium_fight_count"]);
        SM.is_get_premium_box = int.Parse(dic["is_get_premium_box"]);

        if (bonus != null)
        {
            // Prize keys are read only in this case, so the server needs to send them only when a
            // box is being opened.
            if (box_count == 1 || premium_box_count == 1)
            {
                SM.firstPrize = dic["first_prize"];
                SM.secondPrize = dic["second_prize"];
                SM.thirdPrize = dic["third_prize"];
                SM.firstPrizeCount = int.Parse(dic["first_prize_count"]);
                SM.secondPrizeCount = int.Parse(dic["second_prize_count"]);
                SM.thirdPrizeCount = int.Parse(dic["third_prize_count"]);

                bonus.SetActive(true);

                // The bonus object must have children with these exact names; a missing one throws
                // a NullReferenceException when .gameObject is read.
                GameObject firstPrize = bonus.transform.FindChild("Box_First_Prize").gameObject;
                GameObject secondPrize = bonus.transform.FindChild("Box_Second_Prize").gameObject;
                GameObject thirdPrize = bonus.transform.FindChild("Box_Third_Prize").gameObject;

                // All three slots are hidden first, so a slot with a count of 0 stays hidden
                // instead of showing an earlier prize.
                firstPrize.SetActive(false);
                secondPrize.SetActive(false);
                thirdPrize.SetActive(false);

                if (SM.firstPrizeCount > 0)
                {
                    firstPrize.SetActive(true);
                    firstPrize.GetComponent<UISprite>().spriteName = SM.firstPrize;

                    if (SM.firstPrizeCount > 1)
                    {
                        // A count above 1 is shown by a child sprite named after the number: a
                        // count of 3 selects sprite "3".
                        firstPrize.transform.GetChild(0).GetComponent<UISprite>().spriteName = SM.firstPrizeCount.ToString();
                    }
                }

                if (SM.secondPrizeCount > 0)
                {
                    secondPrize.SetActive(true);
                    secondPrize.GetComponent<UISprite>().spriteName = SM.secondPrize;

                    if (SM.secondPrizeCount > 1)
                    {
                        secondPrize.transform.GetChild(0).GetComponent<UISprite>().spriteName = SM.secondPrizeCount.ToString();
                    }
                }

                if (SM.thirdPrizeCount > 0)
                {
                    thirdPrize.SetActive(true);
                    thirdPrize.GetComponent<UISprite>().spriteName = SM.thirdPrize;

                    if (SM.thirdPrizeCount > 1)
                    {
                        thirdPrize.transform.GetChild(0).GetComponent<UISprite>().spriteName = SM.thirdPrizeCount.ToString();
                    }
                }
                SM.gotPrize = 0;
            }
        }

        // These values are reset only after a reply has been fully handled; a failed request
        // returns earlier and leaves them as they are.
        CsGlobals.LocalTime = 0;
        CsGlobals.saveTime = 0;

        SM.SelectData();
    }
}
