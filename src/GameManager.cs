/*
 * Keeps one persistent GameManager and stores three small save records as binary files in
 * Application.persistentDataPath: unlocked levels, the chosen level index and the sound setting.
 * Awake creates any missing file with default values, so the getters and setters can open the
 * files without checking for them. Reaching Instance when no manager exists adds one, and its
 * Awake runs inside AddComponent, so the files exist before the getter returns. Each getter reads
 * the whole file back through SaveDataBinder, and each setter rewrites it, so nothing is cached
 * between calls.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Set by the first Awake; later copies destroy themselves, so scene loads keep a single
	/// manager.
	/// </summary>
	static GameManager instance;
	public static bool FromNext=false;
	public static GameManager Instance
	{
		get
		{
			if (instance == null)
				instance = new GameObject("GameManager").AddComponent<GameManager>();
			return instance;
		}
	}
	void Awake()
	{
		// Keeps the device screen from dimming while the game runs.
		Screen.sleepTimeout=SleepTimeout.NeverSleep;
		// A second GameManager destroys itself at once; the file checks below still run in its
		// Awake.
		if (instance)    
			DestroyImmediate(gameObject);
		else
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}

		// Default level record: 15 entries, with indices 0, 5 and 10 true and all others false.
		if (!File.Exists (Application.persistentDataPath + "/LevelManager.dat")) 
		{
			FileStream file1 = File.Create(Application.persistentDataPath  + "/LevelManager.dat");
			BinaryFormatter bf1 = new BinaryFormatter();
			LevelManager _levelmanager = new LevelManager();
			_levelmanager.Level[0]=true;
			
			_levelmanager.Level[5]=true;
			_levelmanager.Level[10]=true;
			bf1.Serialize(file1, _levelmanager);
			file1.Close();
		}
		// The default chosen level is index 0.
		if (!File.Exists (Application.persistentDataPath + "/WhichLevelToPlay.dat")) 
		{
			FileStream file1 = File.Create(Application.persistentDataPath  + "/WhichLevelToPlay.dat");
			BinaryFormatter bf1 = new BinaryFormatter();
			WhichLevelToPlay _whichlevelmanager = new WhichLevelToPlay();
			_whichlevelmanager.WhichLevel=0;
			bf1.Serialize(file1, _whichlevelmanager);
			file1.Close();
		}
		// Sound defaults to on.
		if (!File.Exists (Application.persistentDataPath + "/SoundSystem.dat")) 
		{
			FileStream file1 = File.Create(Application.persistentDataPath  + "/SoundSystem.dat");
			BinaryFormatter bf1 = new BinaryFormatter();
			SoundSystem _soundsystem = new SoundSystem();
			_soundsystem.Sound=true;
			bf1.Serialize(file1, _soundsystem);
			file1.Close();
		}
	}
	/// <summary>
	/// Reads the level array, changes one entry and writes the whole record back; _levelNo must be
	/// 0 to 14, or indexing throws before the record is serialized.
	/// </summary>
	public void UnlockLevel(int _levelNo, bool _level)
	{
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new SaveDataBinder();
		FileStream file = File.Open(Application.persistentDataPath  + "/LevelManager.dat", FileMode.Open,FileAccess.Read);
		LevelManager lm = (LevelManager)bf.Deserialize(file);
		// The read handle is closed first so the same path can be reopened for writing.
		file.Close();
		file = File.Open(Application.persistentDataPath  + "/LevelManager.dat", FileMode.Open,FileAccess.Write);
		
		
		lm.Level[_levelNo]=_level;
		bf.Serialize(file,lm);
		file.Close();
		
	}
	public bool GetLevel(int _whichLevel)
	{
		
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new SaveDataBinder();
		FileStream file = File.OpenRead (Application.persistentDataPath  + "/LevelManager.dat");
		LevelManager level = (LevelManager)bf.Deserialize (file);
		file.Close ();
		
		// Valid indices are 0 to 14, matching the 15-entry array.
		return (level.Level [_whichLevel]);
		
	}

	/// <summary>
	/// Writes a new record holding only the given index; the old file is not read first.
	/// </summary>
	public void SetWhichLevel(int _WhichLevel)
	{
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Open(Application.persistentDataPath  + "/WhichLevelToPlay.dat", FileMode.Open,FileAccess.Write);
		WhichLevelToPlay whichlevel= new WhichLevelToPlay ();
		whichlevel.WhichLevel=_WhichLevel ;
		bf.Serialize(file,whichlevel);
		file.Close();
	}
	public int GetWhichLevel()
	{
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new SaveDataBinder();
		FileStream file = File.OpenRead(Application.persistentDataPath  + "/WhichLevelToPlay.dat");
		WhichLevelToPlay whichlevel = (WhichLevelToPlay)bf.Deserialize(file);
		file.Close ();
		return (whichlevel.WhichLevel);
	}
	
	public void  SoundOnOrOff(bool _OnOrOff)
	{
		
		
		BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Open(Application.persistentDataPath  + "/SoundSystem.dat", FileMode.Open,FileAccess.Write);
		
		SoundSystem sound = new SoundSystem ();
		sound.Sound=_OnOrOff;
		
		bf.Serialize(file,sound);
		file.Close();
	}
	public bool GetSound()
	{
		
		BinaryFormatter bf = new BinaryFormatter();
		bf.Binder = new SaveDataBinder();
		FileStream file = File.OpenRead (Application.persistentDataPath  + "/SoundSystem.dat");
		SoundSystem sound = (SoundSystem)bf.Deserialize(file);
		file.Close ();
		
		return (sound.Sound);	}

}

[System.Serializable]
class LevelManager
{
	public int WhichLevel;
	/// <summary>
	/// A new record always gets 15 entries; a deserialized record keeps whatever length was saved.
	/// </summary>
	public bool[] Level=new bool[15];
}
[System.Serializable]
class WhichLevelToPlay
{
	public int WhichLevel;
}


[System.Serializable]
class SoundSystem
{
	public bool Sound;
}

/// <summary>
/// Limits what deserialization may create to the three save records and the bool array inside
/// LevelManager; any other type name in a file raises SerializationException. Matching uses
/// typeName only, so assemblyName is ignored.
/// </summary>
sealed class SaveDataBinder : SerializationBinder
{
	public override System.Type BindToType(string assemblyName, string typeName)
	{
		if (typeName == typeof(LevelManager).FullName)
			return typeof(LevelManager);
		if (typeName == typeof(WhichLevelToPlay).FullName)
			return typeof(WhichLevelToPlay);
		if (typeName == typeof(SoundSystem).FullName)
			return typeof(SoundSystem);
		if (typeName == typeof(bool[]).FullName)
			return typeof(bool[]);
		throw new SerializationException("Unexpected type in save data: " + typeName);
	}
}
