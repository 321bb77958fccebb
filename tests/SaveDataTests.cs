/*
 * Checks the save files GameManager keeps in the per-test folder: defaults on first run, values
 * surviving a scene load and a reset, and a file of the wrong type being refused.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveDataTests : GameTest
{
	[Fact]
	public void FirstRunWritesDefaultsAndValuesRoundTrip()
	{
		GameManager manager = GameManager.Instance;
		for (int i = 0; i < 15; i++)
			Assert.Equal(i == 0 || i == 5 || i == 10, manager.GetLevel(i));
		Assert.Equal(0, manager.GetWhichLevel());
		Assert.True(manager.GetSound());

		manager.UnlockLevel(3, true);
		manager.UnlockLevel(5, false);
		manager.SetWhichLevel(12);
		manager.SoundOnOrOff(false);
		Application.LoadLevel("Play");
		Assert.Same(manager, GameManager.Instance);
		Assert.True(manager.GetLevel(3));
		Assert.False(manager.GetLevel(5));
		Assert.Equal(12, manager.GetWhichLevel());
		Assert.False(manager.GetSound());
	}

	[Fact]
	public void ExistingFilesAreKeptOnALaterStart()
	{
		GameManager.Instance.SetWhichLevel(7);
		Engine.Reset();
		Assert.Equal(7, GameManager.Instance.GetWhichLevel());
	}

	[Fact]
	public void AFileHoldingAnotherTypeIsRefused()
	{
		GameManager manager = GameManager.Instance;
		// The manager exists before the file is overwritten and still throws, so GetSound reads
		// the file at call time rather than at start.
		using (FileStream file = File.Create(Application.persistentDataPath + "/SoundSystem.dat"))
			new BinaryFormatter().Serialize(file, new System.Collections.ArrayList());
		Assert.Throws<SerializationException>(() => manager.GetSound());
	}
}
