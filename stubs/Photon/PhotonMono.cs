// Stand-in for Photon PUN classic: the hidden "PhotonMono" object (kept with DontDestroyOnLoad) whose Update delivers the server's answers, and the callback broadcast to every MonoBehaviour.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class PhotonMono : MonoBehaviour
{
	struct Pending { public int frame; public Action action; }

	static readonly List<Pending> queue = new List<Pending>();
	static PhotonMono instance;

	/// <summary>Runs the action in the first PhotonMono.Update of a later frame (one server round trip).</summary>
	internal static void Enqueue(Action action)
	{
		if (instance == null)
		{
			var go = new GameObject("PhotonMono");
			go.hideFlags = HideFlags.HideAndDontSave;
			if (go.isAsset) Engine.AddToScene(go);
			instance = go.AddComponent<PhotonMono>();
			DontDestroyOnLoad(go);
		}
		queue.Add(new Pending { frame = Time.frameCount, action = action });
	}

	internal static void Clear() { queue.Clear(); }

	void Update()
	{
		int now = Time.frameCount;
		while (queue.Count > 0 && queue[0].frame < now)
		{
			Action action = queue[0].action;
			queue.RemoveAt(0);
			try { action(); }
			catch (Exception ex) { Debug.LogException(ex); }
		}
	}

	/// <summary>PUN's SendMonoMessage: the method on every MonoBehaviour of every active object.</summary>
	internal static void Broadcast(string method, object arg = null)
	{
		foreach (GameObject go in Engine.AllGameObjects().ToList())
			if (go.activeInHierarchy) Engine.Dispatch(go, method, arg);
	}
}
