using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>D1: the developer leftovers run as their code says.</summary>
public class DeveloperLeftoversTests : EngineTest
{
	[Fact]
	public void UnityVSTestLogsAtStartAndEveryFrame()
	{
		EngineHost.Build(() => new GameObject("vs").AddComponent<UnityVSTest>());
		EngineHost.Step();
		EngineHost.Step();
		EngineHost.Step();
		Assert.Equal(1, EngineHost.LogLines.Count(l => l == "hej"));
		Assert.Equal(3, EngineHost.LogLines.Count(l => l == "upd"));
	}

	[Fact]
	public void ClearPlayerPrefsWipesEveryKey()
	{
		PlayerPrefs.SetString("UniqueDeviceID", "x");
		PlayerPrefs.SetInt("TotalCoins", 5);
		GameObject go = null;
		EngineHost.Build(() => go = new GameObject("clear"));
		go.AddComponent<clearPlayerPrefs>();
		go.SendMessage("clearPlayer");
		Assert.False(PlayerPrefs.HasKey("UniqueDeviceID"));
		Assert.False(PlayerPrefs.HasKey("TotalCoins"));
	}

	[Fact]
	public void BatchingTestMovesTenUnitsOnM()
	{
		BatchingTest test = null;
		EngineHost.Build(() => test = new GameObject("batch").AddComponent<BatchingTest>());
		EngineHost.Step();
		EngineHost.PressKey(KeyCode.M);
		EngineHost.Step();
		Assert.Equal(10f, test.transform.position.x, 3);
	}
}
