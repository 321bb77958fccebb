using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh engine with its own empty save folder.</summary>
public abstract class GameTest
{
	protected GameTest()
	{
		Engine.Reset();
		GameManager.FromNext = false;
		Application.persistentDataPath = Directory.CreateTempSubdirectory("busgame").FullName;
	}
}
