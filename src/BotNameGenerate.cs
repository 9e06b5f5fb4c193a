/*
 * Gives a bot car a random display name when it starts. For a Car flagged isBot whose PhotonView
 * is owned here, CreateNewName builds a name from the syllable lists filled above it. The name is
 * stored in Car.NickName, announced in green on the HUD log and written to the NamePlayer text. On
 * other clients the text shows whatever NickName already holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class BotNameGenerate : MonoBehaviour
{
    PhotonView pv;
    Car car;
    HUDText logText;
    List<string> nameSuffixes = new List<string>();
    List<string> firstNameSyllables = new List<string>();
    List<string> lastNameSyllables = new List<string>();

    void Start()
    {
        pv = GetComponent<PhotonView>();
        car = GetComponent<Car>();
        // LogTextContainer/LogText with a HUDText must exist in the scene.
        logText = GameObject.Find("LogTextContainer/LogText").GetComponent<HUDText>();

        firstNameSyllables.Add("mon");
        firstNameSyllables.Add("fay");
        firstNameSyllables.Add("shi");
        firstNameSyllables.Add("zag");
        firstNameSyllables.Add("blarg");
        firstNameSyllables.Add("rash");
        firstNameSyllables.Add("izen");

        //suffixes
        nameSuffixes.Add("son");
        nameSuffixes.Add("li");
        nameSuffixes.Add("ssen");
        nameSuffixes.Add("kor");

        lastNameSyllables.Add("malo");
        lastNameSyllables.Add("zak");
        lastNameSyllables.Add("abo");
        lastNameSyllables.Add("wonk");
        pv = GetComponent<PhotonView>();

        // Cars not flagged isBot get no name from here.
        if (GetComponent<Car>().isBot)
        {
            if (pv.isMine)
            {
                car.NickName = CreateNewName();
                logText.Add(car.NickName + " joined", Color.green, 0);
                Debug.Log("  pv.id " + pv.viewID + " car.NickName " + car.NickName);
            }
            transform.Find("NamePlayer").GetComponent<TextMesh>().text = car.NickName;
        }
    }

    void Update()
    {

    }

    private string CreateNewName()
    {
        string firstName = string.Empty;
        // Range with ints excludes the upper bound: 2 or 3 first-name syllables, and below, 1 or 2
        // last-name syllables.
        int numOfFirstSyllables = UnityEngine.Random.Range(2, 4);
        for (int i = 0; i < numOfFirstSyllables; i++)
        {
            firstName = firstName + firstNameSyllables[UnityEngine.Random.Range(0, firstNameSyllables.Count)];
        }
        string firstLetter = String.Empty;
        // Capitalises the first letter: "zag" + "mon" becomes "Zagmon", and with the last name
        // "abo" the result is "Zagmon Abo".
        firstLetter = firstName.Substring(0, 1);
        firstName = firstName.Remove(0, 1);
        firstLetter = firstLetter.ToUpper();
        firstName = firstLetter + firstName;


        string lastName = string.Empty;
        int numOfLastSyllables = UnityEngine.Random.Range(1, 3);
        for (int i = 0; i < numOfLastSyllables; i++)
        {
            lastName = lastName + lastNameSyllables[UnityEngine.Random.Range(0, lastNameSyllables.Count)];
        }
        string lastSryllable = string.Empty;
        lastSryllable = lastName.Substring(0, 1);
        lastName = lastName.Remove(0, 1);
        lastSryllable = lastSryllable.ToUpper();
        lastName = lastSryllable + lastName;


        string name = firstName + " " + lastName;


        return name;
    }
}
