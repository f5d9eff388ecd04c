using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one world: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start does (its scenes, its commands) on a clean persistent
/// data folder, and reads what the game printed.
/// </summary>
public abstract class GameTest : IDisposable
{
	static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	static GameTest()
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
		Program.Register();
	}

	protected GameTest()
	{
		Console.SetOut(output);
		EngineLoop.Boot("Intro");
	}

	/// <summary>The persistent data folder goes with the test that wrote it.</summary>
	public void Dispose()
	{
		Console.SetOut(console);
		if (Directory.Exists(DataPath))
		{
			Directory.Delete(DataPath, true);
		}
	}

	protected string Output { get { return output.ToString(); } }

	protected static void Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			Program.Command(command);
		}
	}

	/// <summary>Runs frames until done, for at most that many seconds.</summary>
	protected static void RunUntil(Func<bool> done, float seconds)
	{
		for (float time = 0; time < seconds && !done(); time += Time.deltaTime)
		{
			EngineLoop.RunFrame();
		}
		Assert.True(done());
	}

	protected static T Find<T>(string name)
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	protected static GameManager Gm { get { return Find<GameManager>("GM"); } }

	protected static CharactorManager Cm { get { return Find<CharactorManager>("CharactorManager"); } }

	protected static object Field(object target, string name)
	{
		return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
	}

	protected static void SetField(object target, string name, object value)
	{
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	protected static object Call(object target, string method, params object[] args)
	{
		return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, args);
	}

	/// <summary>The material of the voxel model of that carousel item.</summary>
	protected static Material VoxelMaterial(int item)
	{
		return Cm.WrapContent.transform.GetChild(item).FindChild("3D").GetChild(0).GetChild(0).GetComponent<PicaVoxel.Volume>().Material;
	}

	protected static int Score { get { return int.Parse(Gm.score.text); } }

	protected static ArrayList Tiles { get { return (ArrayList)Field(Gm, "groundArrayList"); } }

	/// <summary>The tile that many steps ahead of the runner's own.</summary>
	protected static GameObject Tile(int ahead)
	{
		return (GameObject)Tiles[(int)Field(Gm, "currentCharactorIndex") + ahead];
	}

	/// <summary>Opens GameScene; with a game already played, a run has no tutorial.</summary>
	protected static void StartGame(int totalGames)
	{
		DataUtil.SetTotalGames(totalGames);
		Do("wait 1");
	}

	protected int Count(string text)
	{
		return Output.Split(text).Length - 1;
	}
}
