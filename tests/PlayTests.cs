/*
 * Builds the play scene at a chosen stored level and checks weather, countdown, stops, passengers,
 * animals, horn, camera and end panels. Play(level) writes the level to GameManager before
 * building, because the built scene keeps only that level's object, then runs one step so set-up
 * has happened. Trigger events are sent by hand with SendMessage("OnTriggerEnter", collider), and
 * DriveInto and PassengersReachBus advance the route, so each case creates only the objects it
 * needs. Time moves only through Step and StepUntil, and StepUntil's second argument caps how long
 * it waits.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
	static PlayScene Play(int level)
	{
		GameManager.Instance.SetWhichLevel(level);
		PlayScene play = Scenes.BuildPlay();
		Engine.Step();
		return play;
	}

	/// <summary>
	/// Places a cow 100 units along z with its off-road point 30 units to the side. Its agent
	/// starts disabled so a case can see the horn switch it on, and its orbit camera is the scene's
	/// stop camera.
	/// </summary>
	static OnRoadAnimals Cow(PlayScene play)
	{
		GameObject cow = Scenes.Make("OnRoadCow");
		cow.transform.position = new Vector3(0, 0, 100);
		cow.AddComponent<BoxCollider>();
		cow.AddComponent<Animation>();
		cow.AddComponent<AudioSource>();
		cow.AddComponent<NavMeshAgent>().enabled = false;
		OnRoadAnimals animal = cow.AddComponent<OnRoadAnimals>();
		animal.AnimalOffRoadPoint = Scenes.Make("CowOffRoadPoint").transform;
		animal.AnimalOffRoadPoint.position = new Vector3(30, 0, 100);
		animal.AnimalOffRoadPoint.gameObject.AddComponent<BoxCollider>();
		animal.RotationalCamera = play.StopCamera.gameObject;
		return animal;
	}

	[Fact]
	public void StoredLevelIsSetUp()
	{
		SoundManager.Instance.GetComponent<AudioSource>().Play();
		PlayUI ui = Play(0).UI;
		Assert.True(ui.GameLevel[0].activeInHierarchy);
		// Where(level => level) keeps only live objects, so Single proves no other entry is a live
		// level.
		Assert.Single(ui.GameLevel.Where(level => level));
		Assert.Equal(GameObject.FindGameObjectWithTag("StartStop").transform.position, GameObject.FindGameObjectWithTag("CurrentStop").transform.position);
		Assert.Same(ui.SoundOnSprite, ui.SoundButton.GetComponent<Image>().sprite);
		Assert.False(SoundManager.Instance.GetComponent<AudioSource>().isPlaying);
		Assert.Equal("100", ui.StopTimer.text);
	}

	/// <summary>
	/// Level 4 is rainy with 160 s, levels 5 and 9 are sunny with 105 and 240, and levels 10 and 14
	/// have snow with 240 and 260. On dry levels the rain objects are destroyed and the music drops
	/// to 0.2. Ambient light is 0.6 when rainy and 0.4 otherwise.
	/// </summary>
	[Theory]
	[InlineData(4, true, false, "160")]
	[InlineData(5, false, false, "105")]
	[InlineData(9, false, false, "240")]
	[InlineData(10, false, true, "240")]
	[InlineData(14, false, true, "260")]
	public void WeatherTerrainAndCountdownFollowTheLevel(int level, bool rainy, bool snow, string seconds)
	{
		PlayUI ui = Play(level).UI;
		Assert.Same(rainy ? ui._Rainy : ui._Sunny, RenderSettings.skybox);
		Assert.Equal(rainy ? 0.6f : 0.4f, RenderSettings.ambientIntensity);
		Assert.Equal(rainy, (bool)ui.RainPrefab);
		Assert.Equal(rainy, (bool)ui.RainSfx);
		if (!rainy)
			Assert.Equal(0.2f, SoundManager.Instance.GetComponent<AudioSource>().volume);
		Assert.Equal(snow, ui.SnowPrefab && ui.SnowPrefab.activeSelf);
		// The terrain keeps a single splat layer, which is the first snow or grass texture.
		Assert.Same(snow ? ui.SnowTextureForTerrain[0] : ui.GrassTextureForTerrain[0], ui.tr.terrainData.splatPrototypes.Single().texture);
		Assert.Equal(seconds, ui.StopTimer.text);
	}

	[Fact]
	public void RainyLevelsThunderAndFlickerEveryCycle()
	{
		PlayUI ui = Play(0).UI;
		Light light = ui.DirectionalLight.GetComponent<Light>();
		AudioSource thunder = ui.RainSfx.GetComponent<AudioSource>();
		// In each cycle the thunder starts within 18 s, then the light goes to 0.5, 1 and 0 within
		// the given limits. Pausing the thunder lets the next cycle see a fresh start.
		for (int cycle = 0; cycle < 2; cycle++)
		{
			Assert.True(Engine.StepUntil(() => thunder.isPlaying, 18));
			Assert.True(Engine.StepUntil(() => light.intensity == 0.5f, 3.1f));
			Assert.True(Engine.StepUntil(() => light.intensity == 1, 0.6f));
			Assert.True(Engine.StepUntil(() => light.intensity == 0, 2.6f));
			thunder.Pause();
		}
	}

	[Fact]
	public void CountdownShowsSecondsLeftAndRunsOutIntoGameOver()
	{
		PlayUI ui = Play(0).UI;
		Assert.True(ui.StopTimer.enabled);
		Assert.True(ui.StopTimer.GetComponentInParent<Image>().enabled);
		// Fifty steps take the display from 100 to 99. Game over comes near 101 s with 0 shown and
		// the slow-driving message.
		Engine.Step(50);
		Assert.Equal("99", ui.StopTimer.text);
		Assert.True(Engine.StepUntil(() => ui.GameOverPanel.activeInHierarchy, 101));
		Assert.InRange(Time.time, 101f, 101.1f);
		Assert.Equal("0", ui.StopTimer.text);
		Assert.Equal("Drive Like Snail", ui.GameOverText.text);
	}

	[Fact]
	public void PauseFreezesTheGameAndResumeGoesOn()
	{
		PlayUI ui = Play(0).UI;
		ui.GamePause();
		Assert.Equal(0, Time.timeScale);
		Assert.True(ui.PausePanel.activeInHierarchy);
		Assert.False(ui.PlayPanel.activeInHierarchy);
		// With time scale 0, a hundred steps leave the timer at 100. After resuming, fifty steps
		// give 99, as in the countdown case.
		Engine.Step(100);
		Assert.Equal("100", ui.StopTimer.text);
		ui.GameResume();
		Assert.Equal(1, Time.timeScale);
		Assert.True(ui.PlayPanel.activeInHierarchy);
		Assert.False(ui.PausePanel.activeInHierarchy);
		Engine.Step(50);
		Assert.Equal("99", ui.StopTimer.text);
	}

	/// <summary>
	/// Level 14 is the last, so only level 13 shows a next-level button, and both levels log an ad
	/// request.
	/// </summary>
	[Theory]
	[InlineData(13, true)]
	[InlineData(14, false)]
	public void LevelCompleteStopsTimeAndOffersNextBelowTheLastLevel(int level, bool next)
	{
		PlayUI ui = Play(level).UI;
		ui.LevelComplete();
		Assert.Equal(0, Time.timeScale);
		Assert.True(ui.LevelCompletePanel.activeInHierarchy);
		Assert.False(ui.PlayPanel.activeInHierarchy);
		Assert.Equal(next, ui.NextLevel.activeInHierarchy);
		Assert.Contains("Ad asked for: Unity Ads", Engine.Log);
	}

	[Fact]
	public void GameOverShowsItsMessage()
	{
		PlayUI ui = Play(0).UI;
		ui.GameOver("Drive Like Snail");
		Assert.Equal(0, Time.timeScale);
		Assert.True(ui.GameOverPanel.activeInHierarchy);
		Assert.False(ui.PlayPanel.activeInHierarchy);
		Assert.Equal("Drive Like Snail", ui.GameOverText.text);
		Assert.Contains("Ad asked for: Heyzap", Engine.Log);
	}

	[Fact]
	public void AfterTheEndMainGoesThroughLoadingAndNextLevelOpensTheMenu()
	{
		// Going to Main passes through the Loading scene, while Play reloads directly and restores
		// time scale 1 even from pause. Next level from 3 unlocks and stores 4, sets FromNext and
		// opens Main, where the menu then shows colour selection.
		Play(3).UI.MainAndRestart("Main");
		Assert.Equal("Loading", Application.loadedLevelName);
		PlayUI ui = Play(3).UI;
		ui.GamePause();
		ui.MainAndRestart("Play");
		Assert.Equal("Play", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
		Play(3).UI.PlayNextLevel();
		Assert.True(GameManager.Instance.GetLevel(4));
		Assert.Equal(4, GameManager.Instance.GetWhichLevel());
		Assert.True(GameManager.FromNext);
		Assert.Equal("Main", Application.loadedLevelName);
	}

	[Fact]
	public void TheBusDrivesTheWholeRoute()
	{
		PlayScene play = Play(0);
		PlayUI ui = play.UI;
		Transform marker = GameObject.FindGameObjectWithTag("CurrentStop").transform;
		RCCUIController gas = (RCCUIController)Object.FindObjectsOfType(typeof(RCCUIController)).Single();
		Rigidbody body = play.Bus.GetComponent<Rigidbody>();
		// Ninety-nine steps inside the start stop are not enough. The hundredth completes it,
		// which disables its trigger, freezes the bus, releases the gas control, shows Stop1 and
		// moves the marker there.
		play.DriveInto(play.StartStop, 99);
		Assert.True(play.StartStop.GetComponent<BoxCollider>().enabled);
		play.DriveInto(play.StartStop, 1);
		Assert.False(play.StartStop.GetComponent<BoxCollider>().enabled);
		Assert.Equal(RigidbodyConstraints.FreezePosition, body.constraints);
		Assert.False(gas.pressing);
		Assert.True(play.Stop1.GetComponent<MeshRenderer>().enabled);
		Assert.Equal(play.Stop1.transform.position, marker.position);

		string shown = ui.StopTimer.text;
		// During boarding the timer does not move, and the play panel, mirror and timer are hidden
		// behind the stop camera. PassengersReachBus reports two boarders, and everything is
		// restored afterwards.
		Engine.Step(100);
		Assert.Equal(shown, ui.StopTimer.text);
		Assert.False(ui.StopTimer.enabled);
		Assert.False(ui.PlayPanel.activeSelf);
		Assert.False(ui.BackMirrorCanvas.activeSelf);
		Assert.True(play.StopCamera.gameObject.activeSelf);
		Assert.Equal(2, play.PassengersReachBus());
		Assert.Empty(GameObject.FindGameObjectsWithTag("StartStopPassengers"));
		Assert.Equal(RigidbodyConstraints.None, body.constraints);
		Assert.True(ui.StopTimer.enabled);
		Assert.True(ui.PlayPanel.activeSelf);
		Assert.True(ui.BackMirrorCanvas.activeSelf);
		Assert.False(play.StopCamera.gameObject.activeSelf);

		// At Stop1 the two earlier boarders carry the start-stop tag again, one new passenger
		// boards, and the final stop opens under the marker.
		play.DriveInto(play.Stop1);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("StartStopPassengers").Length);
		Assert.Equal(1, play.PassengersReachBus());
		Assert.True(play.FinalStop.GetComponent<BoxCollider>().enabled);
		Assert.Equal(play.FinalStop.transform.position, marker.position);

		// Arriving at the final stop leaves one Stop1 passenger in the scene. Level complete
		// follows about 10 s later, and the timer stays frozen meanwhile.
		play.DriveInto(play.FinalStop);
		float arrived = Time.time;
		shown = ui.StopTimer.text;
		Assert.True(play.StopCamera.gameObject.activeSelf);
		Assert.Single(GameObject.FindGameObjectsWithTag("InWayStop1Passengers"));
		Assert.True(Engine.StepUntil(() => ui.LevelCompletePanel.activeInHierarchy, 11));
		Assert.InRange(Time.time - arrived, 10f, 10.1f);
		Assert.Equal(shown, ui.StopTimer.text);
	}

	[Fact]
	public void WithoutStopOneStartStopOpensFinalStop()
	{
		PlayScene play = Play(0);
		// With Stop1 destroyed, finishing the start stop opens and shows the final stop directly.
		Object.Destroy(play.Stop1);
		play.DriveInto(play.StartStop);
		Assert.True(play.FinalStop.GetComponent<BoxCollider>().enabled);
		Assert.True(play.FinalStop.GetComponent<MeshRenderer>().enabled);
		Assert.Equal(play.FinalStop.transform.position, GameObject.FindGameObjectWithTag("CurrentStop").transform.position);
	}

	[Fact]
	public void PassengersWalkToTheDoorAndDroppedOnesWalkToADropPoint()
	{
		PlayScene play = Play(0);
		play.DriveInto(play.StartStop);
		GameObject[] boarding = GameObject.FindGameObjectsWithTag("StartStopPassengers");
		// Boarding passengers switch their animator from Idle to Walk and steer their agents to
		// the bus door.
		foreach (GameObject passenger in boarding)
		{
			Assert.True(passenger.GetComponent<Animator>().GetBool("Walk"));
			Assert.False(passenger.GetComponent<Animator>().GetBool("Idle"));
			Assert.True(passenger.GetComponent<NavMeshAgent>().enabled);
			Assert.Equal(play.BusDoor.transform.position, passenger.GetComponent<NavMeshAgent>().destination);
		}
		play.PassengersReachBus();
		play.DriveInto(play.Stop1);
		Vector3[] points = Enumerable.Range(1, 6).Select(i => GameObject.Find("DroppedPassengersWalksTowards " + i).transform.position).ToArray();
		// At Stop1 the boarded passengers reappear at the door with their colliders off, each
		// heading for one of the six drop points.
		foreach (GameObject passenger in boarding)
		{
			Assert.True(passenger.activeInHierarchy);
			Assert.Equal(play.BusDoor.transform.position, passenger.transform.position);
			Assert.False(passenger.GetComponent<BoxCollider>().enabled);
			Assert.Contains(passenger.GetComponent<NavMeshAgent>().destination, points);
		}
	}

	[Fact]
	public void HornLowersTheMusicAndSendsTheAnimalInFrontOffTheRoad()
	{
		PlayScene play = Play(5);
		OnRoadAnimals cow = Cow(play);
		AudioSource music = SoundManager.Instance.GetComponent<AudioSource>();
		AudioSource horn = play.UI.GetComponent<AudioSource>();
		// The trigger in front of the bus is given the cow's collider, so the horn has an animal
		// to send away.
		play.UI._animalinfrontofbus.gameObject.SendMessage("OnTriggerEnter", cow.GetComponent<BoxCollider>());
		// Pressing the horn lowers the music to 0.1 and plays a clip from HornList. Releasing it
		// sets the music to 0.7, disables the horn and starts the cow running to its off-road
		// point.
		play.UI.OnPointerDownHorn();
		Assert.Equal(0.1f, music.volume);
		Assert.True(horn.enabled && horn.isPlaying);
		Assert.Contains(horn.clip, play.UI.HornList);
		play.UI.OnPointerUpHorn();
		Assert.Equal(0.7f, music.volume);
		Assert.False(horn.enabled);
		Assert.True(cow.GetComponent<Animation>().IsPlaying("run"));
		Assert.True(cow.GetComponent<NavMeshAgent>().enabled);
		Assert.Equal(cow.AnimalOffRoadPoint.position, cow.GetComponent<NavMeshAgent>().destination);
	}

	[Fact]
	public void ControlIconCyclesTiltArrowsSteering()
	{
		PlayUI ui = Play(0).UI;
		// Each call advances the icon one place: Tilt, Arrows, Steering and back to Tilt.
		foreach (Sprite icon in new[] { ui.Tilt, ui.Arrows, ui.Steering, ui.Tilt })
		{
			ui.ChangeControlSprite();
			Assert.Same(icon, ui.ChangeControl.image.sprite);
		}
	}

	[Fact]
	public void PlaySoundButtonFlipsAndStoresTheSetting()
	{
		PlayUI ui = Play(0).UI;
		ui.SoundOnOff();
		Assert.False(GameManager.Instance.GetSound());
		Assert.True(AudioListener.pause);
		Assert.Same(ui.SoundOffSprite, ui.SoundButton.GetComponent<Image>().sprite);
		ui.SoundOnOff();
		Assert.True(GameManager.Instance.GetSound());
		Assert.False(AudioListener.pause);
		Assert.Same(ui.SoundOnSprite, ui.SoundButton.GetComponent<Image>().sprite);
	}

	[Fact]
	public void LeavingTheRoadEndsTheGame()
	{
		PlayScene play = Play(0);
		GameObject offRoad = Scenes.Make("OffRoad");
		offRoad.AddComponent<BusIsOffRoad>();
		// A collider other than the bus's is ignored, and only the bus's ends the game.
		offRoad.SendMessage("OnTriggerEnter", play.StartStop.GetComponent<BoxCollider>());
		Assert.False(play.UI.GameOverPanel.activeInHierarchy);
		offRoad.SendMessage("OnTriggerEnter", play.Bus.GetComponent<BoxCollider>());
		Assert.True(play.UI.GameOverPanel.activeInHierarchy);
		Assert.Equal("No Shortcut... Follow Road", play.UI.GameOverText.text);
	}

	[Fact]
	public void AnimalInFrontIsNoticedByNameAndLeavesAtItsOffRoadPoint()
	{
		PlayScene play = Play(5);
		OnRoadAnimals cow = Cow(play);
		AnimalInfrontOfBus front = play.UI._animalinfrontofbus;
		// The start-stop collider is not taken for an animal, while the cow's is, and GetAnimal
		// returns that cow. The cow reaching its off-road point destroys it.
		front.gameObject.SendMessage("OnTriggerEnter", play.StartStop.GetComponent<BoxCollider>());
		Assert.False(front.animalintrigger);
		front.gameObject.SendMessage("OnTriggerEnter", cow.GetComponent<BoxCollider>());
		Assert.True(front.animalintrigger);
		Assert.Same(cow.gameObject, front.GetAnimal());
		cow.gameObject.SendMessage("OnTriggerEnter", cow.AnimalOffRoadPoint.GetComponent<BoxCollider>());
		Assert.False(cow);
	}

	[Fact]
	public void HitAnimalDiesUnderTheOrbitCameraAndEndsTheGame()
	{
		PlayScene play = Play(5);
		OnRoadAnimals cow = Cow(play);
		// Fifty steps after the bus hits it, the cow plays its death animation and sound while the
		// stop camera orbits it, and game over follows within 3.1 s.
		cow.gameObject.SendMessage("OnTriggerEnter", play.Bus.GetComponent<BoxCollider>());
		Engine.Step(50);
		Assert.True(cow.GetComponent<Animation>().IsPlaying("death"));
		Assert.True(cow.GetComponent<AudioSource>().isPlaying);
		Assert.True(play.StopCamera.gameObject.activeSelf);
		Assert.Same(cow.transform, play.StopCamera.ObjectToRotateAround);
		Assert.True(Engine.StepUntil(() => play.UI.GameOverPanel.activeInHierarchy, 3.1f));
		Assert.Equal("Watch Animals.Press Horn Infront Of Animals", play.UI.GameOverText.text);
	}

	[Fact]
	public void WanderingAnimalWalksBetweenWalkPointsAndEndsTheGameWhenHit()
	{
		PlayScene play = Play(5);
		// Three walk points at x 0, 10 and 20 carry the AnimalWalkPoint tag that the sheep looks
		// for.
		Vector3[] points = Enumerable.Range(0, 3).Select(i => Scenes.Make("Walk " + i, "AnimalWalkPoint").transform.position = new Vector3(10 * i, 0, 100)).ToArray();
		GameObject sheep = Scenes.Make("Sheep");
		sheep.AddComponent<Animation>();
		sheep.AddComponent<AudioSource>();
		NavMeshAgent agent = sheep.AddComponent<NavMeshAgent>();
		sheep.AddComponent<AnimalsWalkingPoints>().RotationalCamera = play.StopCamera.gameObject;
		Engine.Step();
		Assert.Contains(agent.destination, points);
		// Vector3.up is not a walk point, so a destination back among the points shows that the
		// trigger picked a new one.
		agent.destination = Vector3.up;
		sheep.SendMessage("OnTriggerEnter", GameObject.FindGameObjectWithTag("AnimalWalkPoint").AddComponent<BoxCollider>());
		Assert.Contains(agent.destination, points);

		sheep.SendMessage("OnTriggerEnter", play.Bus.GetComponent<BoxCollider>());
		Engine.Step(50);
		Assert.True(sheep.GetComponent<Animation>().IsPlaying("death"));
		Assert.True(play.StopCamera.gameObject.activeSelf);
		Assert.True(Engine.StepUntil(() => play.UI.GameOverPanel.activeInHierarchy, 3.1f));
		Assert.Equal("Watch Animals .... You Blind", play.UI.GameOverText.text);
	}

	[Fact]
	public void OrbitCameraLooksAtAndCirclesItsTargetAt25DegreesASecond()
	{
		PlayScene play = Play(0);
		Transform camera = play.StopCamera.transform;
		camera.gameObject.SetActive(true);
		// After fifty steps the camera sits 5 above the bus and 10 out horizontally at 25 degrees:
		// offset x is -10·sin 25° ≈ -4.226 and z is -10·cos 25° ≈ -9.063. Forward plus the
		// normalized offset being zero means the camera faces the bus.
		Engine.Step(50);
		Vector3 offset = camera.position - play.Bus.transform.position;
		Assert.Equal(-10 * System.Math.Sin(25 * System.Math.PI / 180), offset.x, 3);
		Assert.Equal(5, offset.y, 3);
		Assert.Equal(-10 * System.Math.Cos(25 * System.Math.PI / 180), offset.z, 3);
		Assert.Equal(0, (camera.forward + offset.normalized).magnitude, 3);
	}
}
