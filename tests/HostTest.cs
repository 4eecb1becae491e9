using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh host, with PlayerPrefs and extra resources in a temporary folder.
/// </summary>
public abstract class HostTest : IDisposable
{
	protected readonly string TempFolder = Directory.CreateTempSubdirectory().FullName;

	protected HostTest()
	{
		Host.Reset(Path.Combine(TempFolder, "PlayerPrefs.json"));
		Host.ResourceFolders.Insert(0, TempFolder);
	}

	/// <summary>
	/// Writes a resource file that Resources.Load finds before the shipped ones.
	/// </summary>
	protected void WriteResource(string path, string text)
	{
		string file = Path.Combine(TempFolder, path);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, text);
	}

	public void Dispose()
	{
		Host.Reset();
		Directory.Delete(TempFolder, true);
	}
}
