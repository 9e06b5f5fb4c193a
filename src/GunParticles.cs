/*
 * Turns a gun's muzzle effects on or off as one unit. ChangeState drives the AudioSource, every
 * child ParticleSystem, the child legacy ParticleEmitters and the emitters assigned in the
 * Inspector together. OnEnable collects the child effects and forces the off state. cState makes a
 * repeated call with the same value do nothing.
 */
using UnityEngine;

public class GunParticles : MonoBehaviour
{
    private bool cState;
    private ParticleEmitter[] emitters;
    private ParticleSystem[] particles;
    private AudioSource audio;
    public ParticleEmitter[] capsulasEmiters;
    public bool b_LoopAudio = true;

    void OnEnable()
    {
        // Seeding cState with true lets the following ChangeState(false) pass its guard, so every
        // enable starts with all effects stopped.
        cState = true;
        emitters = GetComponentsInChildren<ParticleEmitter>();
        particles = GetComponentsInChildren<ParticleSystem>();
        ChangeState(false);
    }

    public void ChangeState(bool p_newState)
    {
        if (cState == p_newState)
            return;

        // The AudioSource is looked up only when none is cached yet, and is kept once found.
        if (audio == null)
            audio = GetComponent<AudioSource>();
        cState = p_newState;
        if (audio)
        {
            if (p_newState)
            {
                // Stop followed by Play restarts the clip from its beginning.
                audio.Stop();
                audio.Play();
                audio.loop = b_LoopAudio;
            }
            else
            {
                audio.loop = false;
                audio.Stop();
            }
        }
        foreach (ParticleSystem particle in particles)
        {
            if (p_newState)
            {
                particle.enableEmission = false;
                particle.Play();
                particle.enableEmission = true;
            }
            else
                particle.enableEmission = false;
        }
        if (emitters != null)
            for (int i = 0; i < emitters.Length; i++)
            {
                emitters[i].emit = p_newState;
            }
        if (capsulasEmiters != null)
            for (int i = 0; i < capsulasEmiters.Length; i++)
            {
                capsulasEmiters[i].emit = p_newState;
            }
    }
}
