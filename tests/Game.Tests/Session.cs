using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A started game as the start command runs it: the in-process server, the host, the MainMenu scene; typed commands go through Run.</summary>
public sealed class Session : IDisposable
{
	public readonly Host Host;
	readonly StringWriter output = new StringWriter();

	public Session(string server = null, bool dev = false, string scene = "MainMenu")
	{
		Host = new Host(server, output) { DevMode = dev, StartScene = scene };
		Host.Start();
	}

	public string Run(params string[] lines)
	{
		output.GetStringBuilder().Clear();
		foreach (string line in lines) Host.Run(line);
		return output.ToString();
	}

	public object Get(string path, string component, string member) { return Host.Get(path, component, member); }

	public void Dispose() { Host.Dispose(); }
}
