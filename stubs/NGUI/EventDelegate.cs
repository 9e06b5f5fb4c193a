// Stand-in for NGUI: EventDelegate, a callback kept in widget lists (onClick, onChange, ...); a method of a MonoBehaviour is kept as target and name, so a cloned widget calls its clone.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;
	Callback call;
	[NonSerialized] Callback bound;
	[NonSerialized] MonoBehaviour boundTo;

	public EventDelegate() { }
	public EventDelegate(Callback call)
	{
		if (call == null) return;
		if (call.Target is MonoBehaviour mb && !call.Method.Name.StartsWith("<")) { target = mb; methodName = call.Method.Name; }
		else this.call = call;
	}
	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public bool Execute()
	{
		if (call != null) { call(); return true; }
		if (target == null || string.IsNullOrEmpty(methodName)) return false;
		if (bound == null || !ReferenceEquals(boundTo, target))
		{
			MethodInfo m = null;
			for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
				m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m == null) { Debug.LogError("EventDelegate: no method " + methodName + " on " + target.GetType().Name); return false; }
			bound = (Callback)Delegate.CreateDelegate(typeof(Callback), target, m, false) ?? (() => m.Invoke(target, null));
			boundTo = target;
		}
		bound();
		return true;
	}

	/// <summary>
	/// Unlike NGUI, this stub has no oneShot flag, so a delegate is never removed from the list
	/// after it runs.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try { del.Execute(); }
				catch (Exception ex) { Debug.LogException(ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex); }
				if (i >= list.Count) break;
				if (list[i] != del) continue;
			}
			i++;
		}
	}

	public override string ToString() { return call != null ? call.Method.Name : (target != null ? target.GetType().Name + "." + methodName : "(none)"); }
}
