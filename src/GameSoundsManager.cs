/*
 * Background playlist. On Start the clip list is shuffled in place. Whenever the AudioSource
 * stops, the next clip in list order plays, wrapping to the first clip after the last.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSoundsManager : MonoBehaviour {

    public List<AudioClip> listReproducedSounds = new List<AudioClip>();

    private AudioSource currentSound;
    private AudioClip tempSound;
    private int randomClip;
    private int clipNumber;
    
	void Start () {
        currentSound = GetComponent<AudioSource>();
        MixSound();
	}
	
	void Update () {
		if(!currentSound.isPlaying)
        {
            PlayListOn();
        }
	}

    void MixSound()
    {
        clipNumber = 0;
        while(clipNumber < listReproducedSounds.Count)
        {
            // Each position is swapped with a random index anywhere in the list. The integer
            // Random.Range excludes its max, giving 0 to Count-1.
            randomClip = Random.Range(0, listReproducedSounds.Count);
            tempSound = listReproducedSounds[clipNumber];
            listReproducedSounds[clipNumber] = listReproducedSounds[randomClip];
            listReproducedSounds[randomClip] = tempSound;
            clipNumber += 1;
        }
        // Reset so playback begins with the first shuffled clip.
        clipNumber = 0;
    }

    void PlayListOn()
    {
        currentSound.clip = listReproducedSounds[clipNumber];
        currentSound.Play();

        clipNumber += 1;

        // Wrap-around: with 3 clips the index runs 0, 1, 2, then back to 0.
        if(clipNumber > listReproducedSounds.Count - 1)
        {
            clipNumber = 0;
        }
    }
}
