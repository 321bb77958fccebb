/*
 * Runs the in-play screen of a level. On start it reads the chosen level index from GameManager,
 * keeps only that level object, and sets sky, rain, snow and terrain textures from the index. It
 * then starts a countdown. The Timer coroutine ticks once per scaled second and calls GameOver
 * when it runs past zero. LevelComplete, GameOver and GamePause freeze play by setting
 * Time.timeScale to 0, which also stalls the countdown; GameResume and every scene load set it
 * back to 1. The other public methods are hooks for buttons and other scripts: sound, horn,
 * control sprite, timer pausing and panel hiding.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;
public class PlayUI : MonoBehaviour {
    public Text StopTimer;
    public Text GameOverText;
    public Text WaitText;

    /*------------------------SPRITES-------------------------------*/
    public Sprite SoundOnSprite, SoundOffSprite;
    public Sprite Steering, Tilt, Arrows;
    public Sprite FilledStar;
    /*------------------------SPRITES-------------------------------*/

    /*---------------------IMAGES AND BUTTONS-------------------------*/
    public Button SoundButton;
    public Button ChangeControl;
    public Image[] StarList;
    //TELL TO PLAYER HE IS GOING TO HIT ANIMAL
    public AnimalInfrontOfBus _animalinfrontofbus;
    //DYNAMIC ENVIRONMENT MATERIALS ON SKYBOX
    public Material _Rainy, _Sunny;
    /*---------------------IMAGES AND BUTTONS-------------------------*/
    int steeringtiltarrow;
    /*---------------------PANELS AND OBJECTS-------------------------*/
    public GameObject LevelCompletePanel, GameOverPanel, PlayPanel, PausePanel;
    public GameObject DirectionalLight, RainSfx, RainPrefab, SnowPrefab;

    public GameObject LoadingPanel, NextLevel;
    /*--------------------------Level Load-----------------------------*/
    public GameObject[] GameLevel;
    /*--------------------------Level Load-----------------------------*/
    /*---------------------PANELS AND OBJECTS-------------------------*/


    //HORN SOUNDS
    public AudioClip[] HornList;

    public Terrain tr;
    public Texture2D[] SnowTextureForTerrain, GrassTextureForTerrain;

    /*------------------------BACK MIRROR------------------------*/
    public GameObject BackMirror,BackMirrorCanvas;
    /// <summary>
    /// Remembers that OnOffPanelsOnPassengers hid a visible back mirror, so only a mirror that was
    /// showing is brought back when panels return.
    /// </summary>
    bool Isbackmirrorcanvasactive;
    /*------------------------BACK MIRROR------------------------*/

    int timer = 120;
    /// <summary>
    /// While true, Timer keeps looping but stops decrementing, so the remaining time is kept rather
    /// than reset.
    /// </summary>
    bool IsTimerPause;
    bool HornPlaying;

    void Start () {
		
		// The level index drives everything below. It must be a valid index into GameLevel, or the
		// SetActive call throws before any setup runs.
		int _whichlevel=GameManager.Instance.GetWhichLevel();

		// Resets the scale here because the previous scene may have been left paused at 0.
		Time.timeScale = 1;
		GameLevel[_whichlevel].SetActive(true);

        // Indices 0 to 4 are rainy, and only these start the lightning loop. Higher indices are
        // sunny and destroy the rain objects, which RainEnvirnmentSfx would otherwise use.
        if (_whichlevel <= 4)
        {
            RenderSettings.skybox = _Rainy;
            RenderSettings.ambientIntensity = 0.6f;
            StartCoroutine("RainEnvirnmentSfx");
            SoundManager.Instance.GetComponent<AudioSource>().Pause();
        }
        else if (_whichlevel > 4)
        {
            RenderSettings.skybox = _Sunny;
            RenderSettings.ambientIntensity = 0.4f;
            DirectionalLight.GetComponent<Light>().intensity = 1;
            Destroy(RainPrefab);
            Destroy(RainSfx);
            SoundManager.Instance.GetComponent<AudioSource>().volume = 0.2f;
        }

        // Indices 10 and up get snow. Together with the terrain block below, for example level 12
        // is sunny with snow and snow textures, while level 3 is rainy with grass.
        if (_whichlevel >= 10)
        {
            SnowPrefab.SetActive(true);
        }
        else
        {
            Destroy(SnowPrefab);
        }


        if (_whichlevel < 10)
        {
            // Builds a fresh splat prototype for each texture and assigns the whole array. Terrain
            // layers then match the array order one to one.
            SplatPrototype[] _splatpro = new SplatPrototype[GrassTextureForTerrain.Length];
            for (int i = 0; i < GrassTextureForTerrain.Length; i++)
            {
                _splatpro[i] = new SplatPrototype();
                _splatpro[i].texture = GrassTextureForTerrain[i];
            }
            tr.terrainData.splatPrototypes = _splatpro;
        }
        else
        {
            SplatPrototype[] _splatpro = new SplatPrototype[SnowTextureForTerrain.Length];
            for (int i = 0; i < SnowTextureForTerrain.Length; i++)
            {
                _splatpro[i] = new SplatPrototype();
                _splatpro[i].texture = SnowTextureForTerrain[i];
            }
            tr.terrainData.splatPrototypes = _splatpro;
        }


		// Destroys every level object except the chosen one. It runs after all the setup above has
		// read from GameLevel.
		for (int i = 0; i < GameLevel.Length; i++) {
			if (_whichlevel != i) {
				Destroy(GameLevel[i]);
			}
			
		}
		
		// Places the object tagged CurrentStop on the StartStop position, so the first target is
		// the start stop. It throws if either tag is absent from the scene.
		GameObject.FindGameObjectWithTag("CurrentStop").transform.position = GameObject.FindGameObjectWithTag("StartStop").transform.position;
		
		// The sprite follows the listener's actual pause state at load time. SoundOnOff, by
		// contrast, decides from GameManager's stored sound flag.
		if (AudioListener.pause == false) {
			
			SoundButton.GetComponent<Image>().sprite = SoundOnSprite;
			
		} else {
			
			SoundButton.GetComponent<Image>().sprite = SoundOffSprite;
		}

        // Starting seconds per level index. An index not listed keeps the field's initial value of
        // 120.
        if (_whichlevel == 0)
        {
            timer = 100;
        }
        else if (_whichlevel == 1)
        {
            timer = 100;
        }
        else if (_whichlevel == 2)
        {
            timer = 130;
        }
        else if (_whichlevel == 3)
        {
            timer = 130;
        }
        else if (_whichlevel == 4)
        {
            timer = 160;
        }
        else if (_whichlevel == 5)
        {
            timer = 105;
        }
        else if (_whichlevel == 6)
        {
            timer = 225;
        }
        else if (_whichlevel == 7)
        {
            timer = 210;
        }
        else if (_whichlevel == 8)
        {
            timer = 210;
        }
        else if (_whichlevel == 9)
        {
            timer = 240;
        }
        else if (_whichlevel == 10)
        {
            timer = 240;
        }
        else if (_whichlevel == 11)
        {
            timer = 240;
        }
        else if (_whichlevel == 12)
        {
            timer = 240;
        }
        else if(_whichlevel==13)
        {
            timer = 210;
        }
        else if (_whichlevel == 14)
        {
            timer = 260;
        }
        // Started last, so the countdown uses the timer value chosen above.
        StartCoroutine("Timer");
    }

    /// <summary>
    /// Loops until the object is destroyed. Both Range bounds are 15, so each cycle waits 15
    /// seconds, plays the rain sound, then flickers the light between 1, 0.5 and 0 over about 6.5
    /// seconds and ends dark.
    /// </summary>
    IEnumerator RainEnvirnmentSfx()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(15, 15));
            RainSfx.GetComponent<AudioSource>().Play();
            yield return new WaitForSeconds(3);
            DirectionalLight.GetComponent<Light>().intensity = 0.5f;
            yield return new WaitForSeconds(0.5f);
            DirectionalLight.GetComponent<Light>().intensity = 1;
            yield return new WaitForSeconds(0.5f);
            DirectionalLight.GetComponent<Light>().intensity = 0.5f;
            yield return new WaitForSeconds(1f);
            DirectionalLight.GetComponent<Light>().intensity = 1;
            yield return new WaitForSeconds(0.5f);
            DirectionalLight.GetComponent<Light>().intensity = 0f;
            yield return new WaitForSeconds(0.5f);
            DirectionalLight.GetComponent<Light>().intensity = 1;
            yield return new WaitForSeconds(0.5f);
            DirectionalLight.GetComponent<Light>().intensity = 0.5f;
            yield return new WaitForSeconds(0.5f);
            DirectionalLight.GetComponent<Light>().intensity = 0f;
            yield return new WaitForSeconds(0.5f);
            DirectionalLight.GetComponent<Light>().intensity = 1;
            yield return new WaitForSeconds(0.5f);
            DirectionalLight.GetComponent<Light>().intensity = 0f;

        }
    }

    public void LevelComplete()
    {

        Time.timeScale = 0;       
        
        // Index 14 is the last timer entry handled, so the next-level button is hidden there.
        if(GameManager.Instance.GetWhichLevel()==14)
        {
            NextLevel.SetActive(false);
        }
        
        PlayPanel.SetActive(false);
        LevelCompletePanel.SetActive(true);
        AdsManager.Instance.ShowUnityAdd();
    }


    /// <summary>
    /// The message passed in is shown as the reason. Timer passes its own text when time runs out.
    /// </summary>
    public void GameOver(string _gameovertext)
    {

        GameOverText.text = _gameovertext;
        Time.timeScale = 0;
        PlayPanel.SetActive(false);
        GameOverPanel.SetActive(true);
        AdsManager.Instance.ShowHeyzappadd();
    }

    public void GamePause()
    {

        Time.timeScale = 0;
        PausePanel.SetActive(true);
        PlayPanel.SetActive(false);
        AdsManager.Instance.ShowUnityAdd();
    }


    public void GameResume()
    {

        Time.timeScale = 1;
        PlayPanel.SetActive(true);
        PausePanel.SetActive(false);
    }


    /// <summary>
    /// "Main" is routed to the scene named Loading; any other name is loaded directly. The time
    /// scale is restored first because it persists across scene loads.
    /// </summary>
    public void MainAndRestart(string _levelname)
    {
        Time.timeScale = 1;

        if (_levelname.Equals("Main"))
        {

            Application.LoadLevel("Loading");
        }
        else
        {
            Application.LoadLevel(_levelname);
        }
    }

    /// <summary>
    /// Unlocks and selects the index one above the current level before loading, so the next
    /// scene's Start reads the new index. FromNext is set as a static flag for the loaded scene.
    /// </summary>
    public void PlayNextLevel()
    {

        GameManager.Instance.UnlockLevel(GameManager.Instance.GetWhichLevel()+1, true);
			GameManager.Instance.SetWhichLevel(GameManager.Instance.GetWhichLevel()+1);

        GameManager.FromNext = true;
        WaitText.enabled = true;

        Application.LoadLevel("Main");

    }

    /*-------------------TIMER---------------------*/
    public IEnumerator Timer()
    {
        // Shows the timer text and the image on its parent, which stay hidden until the countdown
        // starts.
        StopTimer.GetComponentInParent<Image>().enabled = true;
        StopTimer.enabled = true;
        // Post-decrement shows the value and then lowers it. A start of 100 displays 100 down to
        // 0, leaves timer at -1, and ends the game after 101 unpaused seconds.
        while (timer >= 0)
        {
            if (!IsTimerPause)
            {
                
                StopTimer.text = (timer--).ToString();
            }

            // WaitForSeconds uses scaled time, so any panel that sets Time.timeScale to 0 also
            // freezes the countdown.
            yield return new WaitForSeconds(1);
        }
        GameOver("Drive Like Snail");
    }

    /*-------------------TIMER---------------------*/
    public void SoundOnOff()
    {
        if (GameManager.Instance.GetSound())
        {
            AudioListener.pause = true;
            SoundButton.GetComponent<Image>().sprite = SoundOffSprite;
            GameManager.Instance.SoundOnOrOff(false);
        }
        else
        {
            AudioListener.pause = false;
            SoundButton.GetComponent<Image>().sprite = SoundOnSprite;
            GameManager.Instance.SoundOnOrOff(true);
        }
    }

    /// <summary>
    /// A coroutine that finishes at once. It sets the pause flag read by Timer and hides the timer
    /// text while paused.
    /// </summary>
    public IEnumerator PauseTimerBusIsOnStop(bool _IsTimerPause)
    {
        IsTimerPause = _IsTimerPause;
        if (IsTimerPause)
        {
            StopTimer.enabled = false;
        }
        else
        {
            StopTimer.enabled = true;
        }

        yield break;
    }

    /// <summary>
    /// With false it hides the play panel and the back mirror, noting whether the mirror was open.
    /// With true it restores the mirror only if it was open, then shows the play panel.
    /// </summary>
    public void OnOffPanelsOnPassengers(bool OnOff)
    {
        if (!OnOff)
        {
            PlayPanel.SetActive(false);
            if(BackMirrorCanvas.activeInHierarchy)
            {
                BackMirror.SetActive(false);
                BackMirrorCanvas.SetActive(false);
                Isbackmirrorcanvasactive = true;
            }
        }
        else {
            if (Isbackmirrorcanvasactive)
            {
                BackMirror.SetActive(true);
                BackMirrorCanvas.SetActive(true);
                Isbackmirrorcanvasactive = false;
            }
            PlayPanel.SetActive(true);
        }
    }

    public void RateUs()
    {

        Application.OpenURL("market://details?id=com.dalmelio.transport.bus.game.free");
    }

    /// <summary>
    /// HornPlaying blocks a restart while held. The background music tagged SoundManager is lowered
    /// to 0.1, and a random clip from HornList is played, so the list must not be empty.
    /// </summary>
    public void OnPointerDownHorn()
    {
        if (!HornPlaying)
        {

            GameObject.FindGameObjectWithTag("SoundManager").GetComponent<AudioSource>().volume = 0.1f;
            GetComponent<AudioSource>().enabled = true;
            GetComponent<AudioSource>().clip = HornList[Random.Range(0, HornList.Length)];
            GetComponent<AudioSource>().Play();
            HornPlaying = true;
        }
    }

    /// <summary>
    /// Release restores the music volume to 0.7 and silences the horn. If an animal is in the
    /// trigger, the flag is cleared first so that only this release sends that animal away.
    /// </summary>
    public void OnPointerUpHorn()
    {

        HornPlaying = false;
        GetComponent<AudioSource>().enabled = false;
        GameObject.FindGameObjectWithTag("SoundManager").GetComponent<AudioSource>().volume = 0.7f;
        if (_animalinfrontofbus.animalintrigger)
        {
            _animalinfrontofbus.animalintrigger = false;
            GameObject Animal = _animalinfrontofbus.GetAnimal();
            Animal.GetComponent<OnRoadAnimals>().AnimalWalkAwayFromRoad();
        }
    }

    /// <summary>
    /// Cycles the button sprite through Tilt, Arrows and Steering. The counter wraps from 3 to 0,
    /// so state 0 means Steering.
    /// </summary>
    public void ChangeControlSprite() {
        steeringtiltarrow++;
        if (steeringtiltarrow == 1) { ChangeControl.image.sprite = Tilt;  }
        else if (steeringtiltarrow == 2) { ChangeControl.image.sprite = Arrows; }
        else if (steeringtiltarrow == 3) { steeringtiltarrow = 0; ChangeControl.image.sprite = Steering; }
    }
}
