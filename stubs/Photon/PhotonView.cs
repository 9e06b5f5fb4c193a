// Stand-in for Photon PUN classic: PhotonView, a network identity (view id, owner, instantiation data) whose RPCs run by reflection on the [PunRPC] methods of its GameObject.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	static readonly Dictionary<string, MethodInfo[]> rpcMethods = new Dictionary<string, MethodInfo[]>();

	int viewIdField;
	public int ownerId;
	internal int instantiationId;
	internal object[] instantiationDataField;

	/// <summary>Setting it sets ownerId = viewID / 1000, as PUN does; the host sets scene views' ids.</summary>
	public int viewID
	{
		get { return viewIdField; }
		set { viewIdField = value; ownerId = value / PhotonNetwork.MaxViewIds; }
	}

	/// <summary>Owned by the local actor, or by no active actor while this client is the master.</summary>
	public bool isMine { get { return ownerId == PhotonNetwork.player.ID || PhotonNetwork.isMasterClient; } }
	public PhotonPlayer owner { get { return ownerId == PhotonNetwork.player.ID ? PhotonNetwork.player : null; } }
	public object[] instantiationData { get { return instantiationDataField; } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		PhotonNetwork.Rpc(this, methodName, target, parameters);
	}

	public static PhotonView Find(int viewID)
	{
		if (viewID == 0) return null;
		foreach (GameObject go in Engine.AllGameObjects())
			foreach (PhotonView view in go.GetComponents<PhotonView>())
				if (view.viewIdField == viewID) return view;
		return null;
	}

	public static PhotonView Get(Component component) { return component.GetComponent<PhotonView>(); }

	/// <summary>PUN's ExecuteRpc: on each MonoBehaviour of this GameObject, the first [PunRPC] method of that name whose parameters fit (plus a trailing PhotonMessageInfo).</summary>
	internal void ExecuteRpc(string methodName, object[] args)
	{
		Type[] types = args.Select(a => a == null ? null : a.GetType()).ToArray();
		bool found = false, called = false;
		foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
		{
			foreach (MethodInfo m in RpcMethods(mb.GetType(), methodName))
			{
				found = true;
				ParameterInfo[] ps = m.GetParameters();
				object[] call;
				if (ps.Length == args.Length && Fits(ps, types)) call = args;
				else if (ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo) && Fits(ps, types))
					call = args.Concat(new object[] { new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time, this) }).ToArray();
				else continue;
				called = true;
				Engine.Invoke(mb, m, call);
				break;
			}
		}
		string list = string.Join(", ", types.Select(t => t == null ? "null" : t.Name));
		if (!found) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC](C#) or @PunRPC(JS) property! Args: " + list);
		else if (!called) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" that takes " + args.Length + " argument(s): " + list);
	}

	static bool Fits(ParameterInfo[] ps, Type[] types)
	{
		for (int i = 0; i < types.Length; i++)
		{
			Type p = ps[i].ParameterType;
			if (types[i] != null && !p.IsAssignableFrom(types[i]) && !(p.IsEnum && Enum.GetUnderlyingType(p).IsAssignableFrom(types[i]))) return false;
		}
		return true;
	}

	static MethodInfo[] RpcMethods(Type type, string name)
	{
		string key = type.FullName + ":" + name;
		MethodInfo[] found;
		if (rpcMethods.TryGetValue(key, out found)) return found;
		var list = new List<MethodInfo>();
		for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.Where(m => m.Name == name && m.IsDefined(typeof(PunRPC), true)));
		return rpcMethods[key] = list.ToArray();
	}

	public override string ToString() { return "View (" + viewID + ") on " + (gameObject != null ? gameObject.name : "GO==null"); }
}
