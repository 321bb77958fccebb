/*
 * Drives the main menu: moves from the menu through vehicle colour selection and phase selection
 * to the level buttons, and back again through Escape or OnBack. Sound and unlock state come from
 * GameManager on each call rather than being held here. Picking a level stores its zero-based
 * index and loads the Play scene in the background, while an interstitial is requested after two
 * seconds. The scene activates once AdsManager's isinterstitialclicked flag is set, or after five
 * seconds through a direct load.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MainUI : MonoBehaviour 
{
	public Text WaitText;
	public Sprite SoundOnSprite;
	public Sprite SoundOffSprite;
	public Button SoundButton;
	public Button[] LevelButtons;
	public GameObject MainPanel, ColorSelectionPanel, LevelSelectionPanel, ExitPanel,
	PhaseSelection, Phase1, Phase2, Phase3,LoadingPanel;
	public Material BusColor;
	public GameObject VehicleForColor;

	/// <summary>
	/// The phase panel being shown, 1 to 3; kept in step by ShowWhichPhase and SwitchbetweenPhases.
	/// </summary>
	private int CurrentPhase = 1;

	void Awake()
	{
		
		// Time.timeScale is global and carries over between scenes, so the menu resets it to
		// normal speed.
		Time.timeScale = 1.0f;
	}
	void Start()
	{


		// Clears a flag left from an earlier visit so LoadPlay does not activate the scene as soon
		// as loading reaches 0.9.
		if(AdsManager.Instance.isinterstitialclicked)
		{
			AdsManager.Instance.isinterstitialclicked = false;
		}
		if (GameManager.Instance.GetSound ()) 
		{
			AudioListener.pause = false;			
			SoundButton.GetComponent<Image> ().sprite = SoundOnSprite;
			SoundManager.Instance.gameObject.GetComponent<AudioSource>().Play();


		} else 
		{

			AudioListener.pause = true;
			SoundButton.GetComponent<Image> ().sprite = SoundOffSprite;
		}
		// A static flag set outside this class; it is cleared before OnPlay so the jump to colour
		// selection happens only once.
		if(GameManager.FromNext==true)
		{
			GameManager.FromNext=false;
			OnPlay();
		}
	}


	void Update ()
	{
		// Panels are checked in this order, so only the first active one handles the key; colour
		// selection has no Escape handling here.
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			if (MainPanel.activeInHierarchy)
			{
				OnBack ("MainPanel");
					
			}
			else if (LevelSelectionPanel.activeInHierarchy)
			{
				OnBack ("LevelSelectionPanel");					
			}
			else if (ExitPanel.activeInHierarchy)
			{
				OnBack ("ExitPanel");	
			}
		}
	}


	public void SoundOnOff()
	{		
		// The stored setting decides the direction, and the opposite value is saved.
		if (GameManager.Instance.GetSound ())
		{			
			AudioListener.pause = true;
			SoundButton.GetComponent<Image> ().sprite = SoundOffSprite;
			GameManager.Instance.SoundOnOrOff (false);
			SoundManager.Instance.gameObject.GetComponent<AudioSource> ().Pause ();
		}			
		else 
		{
			AudioListener.pause = false;
			SoundButton.GetComponent<Image> ().sprite = SoundOnSprite;
			GameManager.Instance.SoundOnOrOff (true);
			SoundManager.Instance.gameObject.GetComponent<AudioSource> ().Play ();
		}
	}
	public void OnPlay()
	{
		
		// Starts at 1, so LevelButtons[0] keeps its scene setup. For each unlocked level the first
		// child is hidden and the button enabled; GetLevel reopens the save file once per button.
		for(int i=1;i<LevelButtons.Length;i++)
		{
			if (GameManager.Instance.GetLevel(i)==true)
			{
				LevelButtons[i].transform.GetChild(0).gameObject.SetActive(false);
				LevelButtons[i].enabled=true;
			}
		}
		
		MainPanel.SetActive (false);
		VehicleForColor.SetActive (true);
		ColorSelectionPanel.SetActive(true);
	}

	public void ShowWhichPhase(int _whichphase)
	{
		CurrentPhase = _whichphase;
		// Values outside 1 to 3 still change CurrentPhase but show no panel.
		switch (_whichphase)
		{
		case 1:
			Phase1.SetActive (true);
			PhaseSelection.SetActive (false);
			break;
		case 2:
			Phase2.SetActive (true);
			PhaseSelection.SetActive (false);
			break;
		case 3:
			Phase3.SetActive (true);
			PhaseSelection.SetActive (false);
			break;
		}
	}

	public void SwitchbetweenPhases(int _LeftOrRight)
	{
		// Expects -1 or +1 and wraps: 3 + 1 = 4 shows Phase1 and resets to 1, and 1 - 1 = 0 shows
		// Phase3 and resets to 3. Other results, such as 5, match no branch and leave the panels
		// as they are.
		CurrentPhase += _LeftOrRight;

		if (CurrentPhase == 1 || CurrentPhase == 4) 
		{
			Phase1.SetActive (true);
			Phase2.SetActive (false);
			Phase3.SetActive (false);
			if(CurrentPhase == 4)
				CurrentPhase = 1;
		} 
		else if(CurrentPhase == 2)
		{
			Phase2.SetActive (true);
			Phase1.SetActive (false);
			Phase3.SetActive (false);
		}
		else if (CurrentPhase == 3 || CurrentPhase == 0) 
		{
			Phase3.SetActive (true);
			Phase2.SetActive (false);
			Phase1.SetActive (false);
			if(CurrentPhase == 0)
				CurrentPhase = 3;
		}

	}

	public void OnBack(string backfrom)
	{
		if(backfrom.Equals("LevelSelectionPanel"))
		{
			AdsManager.Instance.ShowStartApp();
			// With phase selection showing, back returns to colour selection; otherwise a phase
			// panel is open, so back returns to phase selection and hides whichever phase is
			// active.
			if(PhaseSelection.activeInHierarchy)
			{
				ColorSelectionPanel.SetActive(true);		
				VehicleForColor.SetActive(true);
				LevelSelectionPanel.SetActive(false);
			}
			else
			{
				PhaseSelection.SetActive(true);
				if(Phase1.activeInHierarchy)
				{
					Phase1.SetActive (false);
				}
				else if(Phase2.activeInHierarchy)
				{
					Phase2.SetActive (false);
				}
				else if(Phase3.activeInHierarchy)
				{
					Phase3.SetActive (false);
				}
			}
		}
		else if(backfrom.Equals("MainPanel"))
		{
			ExitPanel.SetActive(true);
			MainPanel.SetActive(false);
		}
		else if(backfrom.Equals("ExitPanel"))
		{
			ExitPanel.SetActive(false);
			MainPanel.SetActive(true);
		}
		else if(backfrom.Equals("CS"))
		{
			AdsManager.Instance.ShowStartApp();
			VehicleForColor.SetActive(false);
			MainPanel.SetActive(true);
			ColorSelectionPanel.SetActive(false);
		}

	}
	public void WhichLevelToPlay(int _WhichLevel)
	{
		WaitText.enabled = true;
		// The argument is one-based: passing 1 stores index 0.
		GameManager.Instance.SetWhichLevel(_WhichLevel-1);
		LoadingPanel.SetActive (true);
		StartCoroutine ("LoadPlay");
		StartCoroutine ("LoadInterstial");
		// After five seconds Play loads directly, even if the flag is never set.
		Invoke("LoadIfAdNotShow",5.0f);
	}
	IEnumerator LoadPlay()
	{
		AsyncOperation ao = Application.LoadLevelAsync ("Play");
		// While activation is held back, progress stops at 0.9, so dividing by 0.9 maps it to 0 to
		// 100 percent: a progress of 0.45 shows 50%.
		ao.allowSceneActivation = false;
		
		while (!ao.isDone) 
		{
			float progress = Mathf.Clamp01(ao.progress / 0.9f);
			WaitText.text = "Loading Level "+(progress*100.0f).ToString("0")+"%";
			// The scene is let through only once loading has reached 0.9 and AdsManager's flag is
			// set.
			if(ao.progress >= 0.9f && AdsManager.Instance.isinterstitialclicked)
			{
				ao.allowSceneActivation=true;
			}
			
			yield return null; 
		}
	}


	void LoadIfAdNotShow()
	{
		Application.LoadLevel ("Play");
	}

	IEnumerator LoadInterstial()
	{
		yield return new WaitForSeconds (2.0f);
		AdsManager.Instance.ShowInterstitial ();

	}

	public void OnExitPressed()
	{
		ExitPanel.SetActive (true);
		MainPanel.SetActive (false);
	}
	public void QuitGame()
	{
		Application.Quit ();
	}

	public void ChangeBusColor(int i)
	{
		Debug.Log ("yjsfus");
		if (i == 1) {
			// This changes the Material object itself, so every renderer using it takes the new
			// colour; values other than 1 to 5 leave it unchanged.
			BusColor.color = Color.yellow;
		} else if (i == 2) {
			BusColor.color = Color.green;
		} else if (i == 3) {
			BusColor.color = Color.cyan;
		} else if (i == 4) {
			BusColor.color = Color.gray;
		} else if (i == 5) {
			BusColor.color = Color.red;
		}
	}

	public void RateUs()
	{
		Application.OpenURL("market://details?id=com.dalmelio.transport.bus.game.free");
	}

	public void AdClickExit()
	{
		Application.OpenURL("market://details?id=com.dalmelio.metro.bus.game.free");
	}
	public void AdClickMain()
	{
		Application.OpenURL("market://details?id=com.dalmelio.train.simulator.game");
	}

	public void NextAfterColorSelected()
	{
		VehicleForColor.SetActive (false);
		ColorSelectionPanel.SetActive (false);
		LevelSelectionPanel.SetActive (true);
	}

}
