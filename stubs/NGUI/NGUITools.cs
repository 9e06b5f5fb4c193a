// Stand-in for NGUI: NGUITools, the helpers src/ calls (PlaySound, AddChild).
using UnityEngine;

public static class NGUITools
{
	/// <summary>Plays a clip once on the AudioListener's object (none in the scene: nothing plays).</summary>
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		if (clip == null || volume <= 0.01f) return null;
		AudioListener listener = Object.FindObjectOfType<AudioListener>();
		if (listener == null) return null;
		AudioSource source = listener.GetComponent<AudioSource>() ?? listener.gameObject.AddComponent<AudioSource>();
		source.pitch = pitch;
		source.PlayOneShot(clip, volume);
		return source;
	}

	/// <summary>A copy of the prefab (or an empty object) under the parent, at its origin, named as the prefab, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? Object.Instantiate(prefab, parent != null ? parent.transform : null) : new GameObject();
		if (prefab != null) go.name = prefab.name;
		if (parent != null)
		{
			if (prefab == null) go.transform.SetParent(parent.transform, false);
			go.layer = parent.layer;
		}
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go;
	}
}
