// The engine's part that the example and the tests share: builds the objects that the "Main" and
// "Play" scenes' scripts expect, as the engine would load them, and does what the physics and the
// navigation would do: the bus standing in a stop's trigger, a passenger reaching the bus.
// Sprites, materials, clips and textures are blank placeholders.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	public static GameObject Make(string name, string tag = "Untagged", GameObject parent = null, bool active = true)
	{
		GameObject made = new GameObject(name);
		made.tag = tag;
		made.SetActive(active);
		if (parent != null)
			made.transform.parent = parent.transform;
		return made;
	}
	static Button MakeButton(string name, GameObject parent)
	{
		GameObject button = Make(name, parent: parent);
		button.AddComponent<Image>();
		return button.AddComponent<Button>();
	}

	/// <summary>The menu scene: MainPanel showing, one level button a level, each with its lock.</summary>
	public static MainUI BuildMain()
	{
		MainUI ui = Make("MainUI").AddComponent<MainUI>();
		ui.MainPanel = Make("MainPanel");
		ui.ColorSelectionPanel = Make("ColorSelectionPanel", active: false);
		ui.LevelSelectionPanel = Make("LevelSelectionPanel", active: false);
		ui.ExitPanel = Make("ExitPanel", active: false);
		ui.LoadingPanel = Make("LoadingPanel", active: false);
		ui.PhaseSelection = Make("PhaseSelection", parent: ui.LevelSelectionPanel);
		ui.Phase1 = Make("Phase1", parent: ui.LevelSelectionPanel, active: false);
		ui.Phase2 = Make("Phase2", parent: ui.LevelSelectionPanel, active: false);
		ui.Phase3 = Make("Phase3", parent: ui.LevelSelectionPanel, active: false);
		ui.VehicleForColor = Make("VehicleForColor", active: false);
		ui.BusColor = new Material { name = "BusColor" };
		ui.WaitText = Make("WaitText", parent: ui.LoadingPanel).AddComponent<Text>();
		ui.WaitText.enabled = false;
		ui.SoundOnSprite = new Sprite { name = "SoundOn" };
		ui.SoundOffSprite = new Sprite { name = "SoundOff" };
		ui.SoundButton = MakeButton("SoundButton", ui.MainPanel);
		GameObject[] phases = { ui.Phase1, ui.Phase2, ui.Phase3 };
		ui.LevelButtons = new Button[15];
		for (int i = 0; i < 15; i++)
		{
			ui.LevelButtons[i] = MakeButton("Level " + (i + 1), phases[i / 5]);
			Make("Lock", parent: ui.LevelButtons[i].gameObject);
			ui.LevelButtons[i].enabled = i == 0;
		}
		return ui;
	}

	/// <summary>The play scene: every level's entry, the bus, StartStop, stop "1", FinalStop,
	/// passengers waiting at each stop, the drop points and PlayUI with its panels.</summary>
	public static PlayScene BuildPlay()
	{
		PlayScene scene = new PlayScene();
		Make("Main Camera", "MainCamera");
		GameObject bus = Make("Bus", "Player");
		bus.AddComponent<BoxCollider>();
		bus.AddComponent<Rigidbody>();
		scene.Bus = bus.AddComponent<Player>();
		scene.StopCamera = Make("BusStopCamera", active: false).AddComponent<BusStopCamera>();
		scene.StopCamera.transform.position = new Vector3(0, 5, -10);
		scene.StopCamera.ObjectToRotateAround = bus.transform;
		scene.Bus.StopCamera = scene.StopCamera.gameObject;
		Make("RCC Gas").AddComponent<RCCUIController>().pressing = true;
		scene.BusDoor = Make("BusDoor", "BusDoor", bus);
		scene.BusDoor.transform.localPosition = new Vector3(1, 0, 2);
		GameObject front = Make("BusFront", parent: bus);
		front.AddComponent<BoxCollider>();

		scene.StartStop = Stop("StartStop", "StartStop", 50, true, "StartStopPassengers", 2);
		scene.Stop1 = Stop("1", "InWayStop", 150, false, "InWayStop1Passengers", 1);
		scene.FinalStop = Stop("FinalStop", "FinalStop", 250, false, null, 0);
		Make("CurrentStop", "CurrentStop");
		for (int i = 1; i <= 6; i++)
			Make("DroppedPassengersWalksTowards " + i).transform.position = new Vector3(10 * i, 0, 0);

		GameObject canvas = Make("PlayUI", "PlayUI");
		canvas.AddComponent<AudioSource>().enabled = false;
		PlayUI ui = scene.UI = canvas.AddComponent<PlayUI>();
		ui._animalinfrontofbus = front.AddComponent<AnimalInfrontOfBus>();
		ui.PlayPanel = Make("PlayPanel");
		ui.PausePanel = Make("PausePanel", active: false);
		ui.LevelCompletePanel = Make("LevelCompletePanel", active: false);
		ui.GameOverPanel = Make("GameOverPanel", active: false);
		ui.LoadingPanel = Make("LoadingPanel", active: false);
		ui.NextLevel = Make("NextLevel", parent: ui.LevelCompletePanel);
		ui.GameOverText = Make("GameOverText", parent: ui.GameOverPanel).AddComponent<Text>();
		ui.WaitText = Make("WaitText", parent: ui.LoadingPanel).AddComponent<Text>();
		ui.WaitText.enabled = false;
		GameObject timerBack = Make("TimerBack", parent: ui.PlayPanel);
		timerBack.AddComponent<Image>().enabled = false;
		ui.StopTimer = Make("StopTimer", parent: timerBack).AddComponent<Text>();
		ui.StopTimer.enabled = false;
		ui.SoundButton = MakeButton("SoundButton", ui.PlayPanel);
		ui.ChangeControl = MakeButton("ChangeControl", ui.PlayPanel);
		ui.SoundOnSprite = new Sprite { name = "SoundOn" };
		ui.SoundOffSprite = new Sprite { name = "SoundOff" };
		ui.Steering = new Sprite { name = "Steering" };
		ui.Tilt = new Sprite { name = "Tilt" };
		ui.Arrows = new Sprite { name = "Arrows" };
		ui._Rainy = new Material { name = "Rainy" };
		ui._Sunny = new Material { name = "Sunny" };
		ui.DirectionalLight = Make("Directional Light");
		ui.DirectionalLight.AddComponent<Light>();
		ui.RainSfx = Make("RainSfx");
		ui.RainSfx.AddComponent<AudioSource>();
		ui.RainPrefab = Make("Rain");
		ui.SnowPrefab = Make("Snow", active: false);
		ui.GameLevel = Enumerable.Range(0, 15).Select(i => Make("Level " + i, active: false)).ToArray();
		ui.HornList = new[] { new AudioClip { name = "Horn 1" }, new AudioClip { name = "Horn 2" } };
		ui.tr = Make("Terrain").AddComponent<Terrain>();
		ui.tr.terrainData = new TerrainData();
		ui.GrassTextureForTerrain = new[] { new Texture2D { name = "Grass" } };
		ui.SnowTextureForTerrain = new[] { new Texture2D { name = "Snow" } };
		ui.BackMirror = Make("BackMirror");
		ui.BackMirrorCanvas = Make("BackMirrorCanvas");
		return scene;
	}

	// A stop's trigger, on when it is the stop to reach, with its waiting passengers beside it.
	static GameObject Stop(string name, string tag, float z, bool on, string passengers, int count)
	{
		GameObject stop = Make(name, tag);
		stop.transform.position = new Vector3(0, 0, z);
		stop.AddComponent<BoxCollider>().enabled = on;
		stop.AddComponent<MeshRenderer>().enabled = on;
		stop.AddComponent<BusStop>();
		for (int i = 0; i < count; i++)
		{
			GameObject passenger = Make(passengers + " " + i, passengers, stop);
			passenger.transform.localPosition = new Vector3(5, 0, i);
			passenger.AddComponent<BoxCollider>().enabled = false;
			passenger.AddComponent<Animator>().SetBool("Idle", true);
			passenger.AddComponent<NavMeshAgent>().enabled = false;
			passenger.AddComponent<PassengersDestination>();
		}
		return stop;
	}
}

public class PlayScene
{
	public PlayUI UI;
	public Player Bus;
	public BusStopCamera StopCamera;
	public GameObject BusDoor, StartStop, Stop1, FinalStop;

	/// <summary>The physics' part: the bus stands in the stop's trigger for the given physics steps,
	/// which is told of each step while its collider is on.</summary>
	public void DriveInto(GameObject stop, int steps = 100)
	{
		Bus.transform.position = stop.transform.position;
		for (int i = 0; i < steps; i++)
		{
			Engine.Step();
			if (stop.GetComponent<BoxCollider>().enabled)
				stop.SendMessage("OnTriggerStay", Bus.GetComponent<BoxCollider>());
		}
	}

	/// <summary>The navigation's part: each passenger walking to the door gets there and enters the
	/// bus's trigger. Tells how many did.</summary>
	public int PassengersReachBus()
	{
		int count = 0;
		foreach (PassengersDestination passenger in Object.FindObjectsOfType(typeof(PassengersDestination)))
		{
			if (passenger.GetComponent<BoxCollider>().enabled)
			{
				passenger.transform.position = passenger.GetComponent<NavMeshAgent>().destination;
				Bus.gameObject.SendMessage("OnTriggerEnter", passenger.GetComponent<BoxCollider>());
				count++;
			}
		}
		Engine.Step();
		return count;
	}
}
