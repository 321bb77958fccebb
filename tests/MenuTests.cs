/*
 * Drives the main menu through its panels and checks what each button, key press and timed load
 * leaves behind. Menu() builds the scene and runs one engine step, so start-up has happened before
 * anything is asserted. Values set on GameManager and AdsManager before building are what start-up
 * reads. The save folder from the base class carries unlocked levels and the sound setting between
 * calls.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	static MainUI Menu()
	{
		MainUI menu = Scenes.BuildMain();
		Engine.Step();
		return menu;
	}

	[Fact]
	public void StartRestoresTimeAdClickAndStoredSound()
	{
		// A paused time scale, a clicked-ad flag and a stored sound-off setting are set first.
		// Start should reset the first two and apply the third.
		Time.timeScale = 0;
		AdsManager.Instance.isinterstitialclicked = true;
		GameManager.Instance.SoundOnOrOff(false);
		MainUI menu = Menu();
		Assert.Equal(1, Time.timeScale);
		Assert.False(AdsManager.Instance.isinterstitialclicked);
		Assert.True(AudioListener.pause);
		Assert.Same(menu.SoundOffSprite, menu.SoundButton.GetComponent<Image>().sprite);
		Assert.False(SoundManager.Instance.GetComponent<AudioSource>().isPlaying);
		Assert.True(menu.MainPanel.activeInHierarchy);
	}

	[Fact]
	public void FromNextOpensColourSelectionOnce()
	{
		// The first start consumes FromNext, so after reloading Main the plain main panel shows
		// instead of colour selection.
		GameManager.FromNext = true;
		MainUI menu = Menu();
		Assert.False(GameManager.FromNext);
		Assert.True(menu.ColorSelectionPanel.activeInHierarchy);
		Assert.True(menu.VehicleForColor.activeInHierarchy);
		Assert.False(menu.MainPanel.activeInHierarchy);
		Application.LoadLevel("Main");
		menu = Menu();
		Assert.True(menu.MainPanel.activeInHierarchy);
		Assert.False(menu.ColorSelectionPanel.activeInHierarchy);
	}

	[Fact]
	public void SoundOnOffFlipsAndStoresTheSetting()
	{
		MainUI menu = Menu();
		AudioSource music = SoundManager.Instance.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		menu.SoundOnOff();
		Assert.False(GameManager.Instance.GetSound());
		Assert.True(AudioListener.pause);
		Assert.Same(menu.SoundOffSprite, menu.SoundButton.GetComponent<Image>().sprite);
		Assert.False(music.isPlaying);
		menu.SoundOnOff();
		Assert.True(GameManager.Instance.GetSound());
		Assert.False(AudioListener.pause);
		Assert.Same(menu.SoundOnSprite, menu.SoundButton.GetComponent<Image>().sprite);
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void PlayUnlocksExactlyTheStoredLevelsButtons()
	{
		// The defaults open 0, 5 and 10. After unlocking 3, buttons 1 to 14 are enabled only at 3,
		// 5 and 10, and each locked button keeps its first child active.
		GameManager.Instance.UnlockLevel(3, true);
		MainUI menu = Menu();
		menu.OnPlay();
		for (int i = 1; i < 15; i++)
		{
			bool open = i == 3 || i == 5 || i == 10;
			Assert.Equal(open, menu.LevelButtons[i].enabled);
			Assert.Equal(!open, menu.LevelButtons[i].transform.GetChild(0).gameObject.activeSelf);
		}
		Assert.True(menu.ColorSelectionPanel.activeInHierarchy);
		Assert.True(menu.VehicleForColor.activeInHierarchy);
		Assert.False(menu.MainPanel.activeInHierarchy);
	}

	[Fact]
	public void BusColourFollowsTheChoice()
	{
		MainUI menu = Menu();
		Color[] colours = { Color.yellow, Color.green, Color.cyan, Color.gray, Color.red };
		// Choices 1 to 5 give yellow, green, cyan, gray and red in that order, and choice 6 leaves
		// the colour red.
		for (int i = 1; i <= 5; i++)
		{
			menu.ChangeBusColor(i);
			Assert.Equal(colours[i - 1], menu.BusColor.color);
		}
		menu.ChangeBusColor(6);
		Assert.Equal(Color.red, menu.BusColor.color);
	}

	[Fact]
	public void LevelSelectionShowsAPhaseAndTheCarouselWrapsBothWays()
	{
		MainUI menu = Menu();
		menu.OnPlay();
		menu.NextAfterColorSelected();
		Assert.True(menu.PhaseSelection.activeInHierarchy);
		Assert.False(menu.ColorSelectionPanel.activeInHierarchy);
		Assert.False(menu.VehicleForColor.activeInHierarchy);
		menu.ShowWhichPhase(1);
		Assert.True(menu.Phase1.activeInHierarchy);
		Assert.False(menu.PhaseSelection.activeSelf);
		GameObject[] phases = { menu.Phase1, menu.Phase2, menu.Phase3 };
		// From phase 1, a step of -1 wraps to 3, then +1 gives 1, 2, 3 and wraps back to 1, with
		// exactly one phase active after each step.
		foreach ((int step, int shown) in new[] { (-1, 3), (1, 1), (1, 2), (1, 3), (1, 1) })
		{
			menu.SwitchbetweenPhases(step);
			Assert.Equal(new[] { shown }, Enumerable.Range(1, 3).Where(p => phases[p - 1].activeSelf));
		}
		// Opening phase 2 directly makes +1 show 3. The carousel follows the phase just opened,
		// not the earlier position 1.
		menu.OnBack("LevelSelectionPanel");
		menu.ShowWhichPhase(2);
		menu.SwitchbetweenPhases(1);
		Assert.Equal(new[] { 3 }, Enumerable.Range(1, 3).Where(p => phases[p - 1].activeSelf));
	}

	[Fact]
	public void BackAndEscapeLeaveEachPanel()
	{
		MainUI menu = Menu();
		// Escape toggles between the main and exit panels, and each press needs a Step to be read.
		Engine.PressKey(KeyCode.Escape);
		Engine.Step();
		Assert.True(menu.ExitPanel.activeInHierarchy);
		Assert.False(menu.MainPanel.activeInHierarchy);
		Engine.PressKey(KeyCode.Escape);
		Engine.Step();
		Assert.True(menu.MainPanel.activeInHierarchy);
		Assert.False(menu.ExitPanel.activeInHierarchy);
		menu.OnExitPressed();
		Assert.True(menu.ExitPanel.activeInHierarchy);
		menu.OnBack("ExitPanel");
		Assert.True(menu.MainPanel.activeInHierarchy);

		menu.OnPlay();
		menu.OnBack("CS");
		Assert.True(menu.MainPanel.activeInHierarchy);
		Assert.False(menu.ColorSelectionPanel.activeInHierarchy);
		Assert.False(menu.VehicleForColor.activeInHierarchy);

		menu.OnPlay();
		menu.NextAfterColorSelected();
		menu.ShowWhichPhase(3);
		// Escape from an open phase returns to phase selection, and going back from level
		// selection reaches colour selection again.
		Engine.PressKey(KeyCode.Escape);
		Engine.Step();
		Assert.True(menu.PhaseSelection.activeInHierarchy);
		Assert.False(menu.Phase3.activeSelf);
		menu.OnBack("LevelSelectionPanel");
		Assert.False(menu.LevelSelectionPanel.activeInHierarchy);
		Assert.True(menu.ColorSelectionPanel.activeInHierarchy);
		Assert.True(menu.VehicleForColor.activeInHierarchy);

		menu.QuitGame();
		Assert.True(Engine.QuitAsked);
	}

	[Fact]
	public void ChosenLevelLoadsPlayAfterFiveSecondsWhenNoAdIsClicked()
	{
		MainUI menu = Menu();
		// Button 3 stores level 2. With no ad clicked, the text reads 44% after four steps and
		// 100% when the interstitial is requested near 2 s, and nothing is loaded yet. Play loads
		// near 5 s and the menu is destroyed, which a Unity object shows by comparing as false.
		menu.WhichLevelToPlay(3);
		Assert.Equal(2, GameManager.Instance.GetWhichLevel());
		Assert.True(menu.LoadingPanel.activeInHierarchy);
		Assert.True(menu.WaitText.enabled);
		Engine.Step(4);
		Assert.Equal("Loading Level 44%", menu.WaitText.text);
		Assert.True(Engine.StepUntil(() => Engine.Log.Contains("Ad asked for: interstitial"), 3));
		Assert.InRange(Time.time, 2f, 2.1f);
		Assert.Equal("Loading Level 100%", menu.WaitText.text);
		Assert.Null(Application.loadedLevelName);
		Assert.True(Engine.StepUntil(() => Application.loadedLevelName == "Play", 4));
		Assert.InRange(Time.time, 5f, 5.1f);
		Assert.False(menu);
	}

	[Fact]
	public void ClickedInterstitialLoadsPlayOnceLoaded()
	{
		MainUI menu = Menu();
		// A clicked interstitial skips the fixed wait, so Play loads within half a second.
		AdsManager.Instance.isinterstitialclicked = true;
		menu.WhichLevelToPlay(1);
		Assert.True(Engine.StepUntil(() => Application.loadedLevelName == "Play", 0.5f));
	}

	[Fact]
	public void StoreLinksOpenTheirPages()
	{
		MainUI menu = Menu();
		// Each of the three store buttons opens a different page under the same prefix, and the
		// play scene's rate button opens the same page as the menu's.
		string[] pages = new System.Action[] { menu.RateUs, menu.AdClickExit, menu.AdClickMain }.Select(tap => { tap(); return Engine.OpenedURL; }).ToArray();
		Assert.All(pages, page => Assert.StartsWith("market://details?id=", page));
		Assert.Equal(3, pages.Distinct().Count());
		Scenes.BuildPlay().UI.RateUs();
		Assert.Equal(pages[0], Engine.OpenedURL);
	}
}
