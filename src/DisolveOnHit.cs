/*
 * Fades the target's renderer in and out through a dissolve shader: a fade-in when enabled, and a
 * fade-out after a hit that ends by moving the parent to a new position and deactivating it.
 * Update advances the hit, dissolveOnHit and spawn flags, and OnHit and OnEnable start a phase
 * only when none is running.
 */
using UnityEngine;

public class DisolveOnHit : MonoBehaviour
{
    public Shader dissolveShader; // The dissolve shader.
    public Texture2D dissolvePattern; // The texture the shader uses to disolve.
    public Color dissolveEmissionColor; // The color of the emissive outer edge between the dissolved and solid areas of the shader.
    public float dissolveSpeed = 0.1f;

    float sliceAmount; // The height of the dissolveablity.

    public bool dissolveOnHit = false;
    public bool hit = false;
    public bool spawn = false;

    void Update()
    {
        if (hit)
        {
            sliceAmount = 0f;

            //Sets the target texture and shows it.
            transform.GetComponent<Renderer>().material.shader = dissolveShader;
            transform.GetComponent<Renderer>().material.SetColor("_DissolveEmissionColor", dissolveEmissionColor);
            transform.GetComponent<Renderer>().material.SetFloat("_DissolveEmissionThickness", -0.05f);
            transform.GetComponent<Renderer>().material.SetTexture("_DissolveTex", dissolvePattern);
            transform.GetComponent<Renderer>().material.SetTextureOffset("_DissolveTex", new Vector2(Random.Range(1f, 10f), Random.Range(1f, 10f)));
            dissolveOnHit = true;
            hit = false;
        }

        if (dissolveOnHit == true)
        {
            sliceAmount -= Time.deltaTime * dissolveSpeed;
            // Power is 0.65 plus about 0.78 times sliceAmount, so it falls below 0.2 once
            // sliceAmount passes about -0.575, roughly 5.75 seconds at the default speed of 0.1.
            transform.GetComponent<Renderer>().material.SetFloat("_DissolvePower", 0.65f + (Mathf.Sin(0.9f) * sliceAmount));

            if (GetComponent<Renderer>().material.GetFloat("_DissolvePower") < 0.2f)
            {
                dissolveOnHit = false;
                transform.parent.GetComponent<TargetMover>().NewPosition();
                transform.parent.gameObject.SetActive(false);
            }
        }

        if (spawn)
        {
            // sliceAmount is not reset, so the fade-in starts where the last fade-out stopped; on
            // a first enable it starts at 0, giving power 0.65, and the fade-in ends after one
            // frame.
            sliceAmount += Time.deltaTime * dissolveSpeed;
            transform.GetComponent<Renderer>().material.SetFloat("_DissolvePower", 0.65f + (Mathf.Sin(0.9f) * sliceAmount));

            if (GetComponent<Renderer>().material.GetFloat("_DissolvePower") > 0.6f)
            {
                spawn = false;
            }
        }
    }

    public void OnHit()
    {
        if (!hit && !dissolveOnHit && !spawn)
        {
            Car.LocalPlayer.Car.OnKilledCar(transform.parent.GetComponent<Car>());
            hit = true;
        }
    }

    public void OnEnable()
    {
        if (!hit && !dissolveOnHit && !spawn)
        {
            spawn = true;
        }
    }
}
