using UnityEngine;

/// <summary>
/// Persistent music player, tagged "SoundManager"; made on first use and kept across scene loads
/// like GameManager.
/// </summary>
public class SoundManager : MonoBehaviour {

	static SoundManager instance;
	public static SoundManager Instance
	{
		get
		{
			if (instance == null)
				instance = new GameObject("SoundManager").AddComponent<SoundManager>();
			return instance;
		}
	}
	void Awake()
	{
		if (instance)
			DestroyImmediate(gameObject);
		else
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			gameObject.tag="SoundManager";
			gameObject.AddComponent<AudioSource>();
		}
	}
}
