/*
 * Gives each test a fresh game run: Launch builds a Host with the test's arguments plus a prefs
 * file in a temporary folder. Do then feeds a script one line at a time and returns only what
 * those lines printed. The script constants build on one another, Level1 being Menu then Continue,
 * and Dispose deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the host as a player does: a launch, then commands; each call gives back what was printed.
/// </summary>
public abstract class Play : IDisposable
{
	protected const string Menu = "frames 4\n";
	protected const string Continue = "tap Canvas/MainMenu _1PlayerClick\ntap Canvas/1Player OnContinueClick\nframes 330\n";
	protected const string Level1 = Menu + Continue;
	protected const string Endless = Menu + "tap Canvas/MainMenu _1PlayerClick\ntap Canvas/1Player OnEndlessModeClick\nframes 20\ntap Canvas/Selector1 OnStartClick\nframes 340\n";
	protected static readonly string Win = Repeat("hit Stickman(Clone)/R_Arm Enemy1/Head\nframes 40\n", 4) + "frames 200\n";
	protected static readonly string Lose = Repeat("hit Enemy1/R_Arm Stickman(Clone)/Head\nframes 40\n", 4) + "frames 200\n";

	protected readonly string dir = Directory.CreateTempSubdirectory().FullName;
	protected Host host;
	StringWriter output;

	protected string Prefs => Path.Combine(dir, "prefs.txt");
	protected static string Repeat(string script, int times) => string.Concat(Enumerable.Repeat(script, times));

	protected string Launch(params string[] args)
	{
		output = new StringWriter();
		// Engine.Log is static, so each launch replaces the last writer; the assembly attribute
		// runs tests one at a time, so no two share it.
		Engine.Log = output.WriteLine;
		host = new Host(args.Concat(new[] { "--prefs", Prefs }).ToArray());
		return output.ToString();
	}

	protected string Do(string script)
	{
		output.GetStringBuilder().Clear();
		// Each line is one host command; its return value is dropped, so a test that needs it
		// calls host.Do itself.
		foreach (string line in script.Split('\n')) host.Do(line);
		return output.ToString();
	}

	protected string Url(string name, byte[] bytes)
	{
		File.WriteAllBytes(Path.Combine(dir, name), bytes);
		return new Uri(Path.Combine(dir, name)).AbsoluteUri;
	}

	protected string Url(string name, string text) => Url(name, System.Text.Encoding.UTF8.GetBytes(text));
	protected static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();
	protected static float X(string fighter) => GameObject.Find(fighter + "/Body").transform.position.x;

	public void Dispose() => Directory.Delete(dir, true);
}
