// The start: does the engine's part for one play-through of level 1, tapping the menu's and the
// play scene's buttons as a player would, and prints one line per outcome beside the game's log.
using System;
using System.IO;
using UnityEngine;

// Saves go under the user's local application data in a BusGame folder instead of the stub's
// default, the working directory; CreateDirectory does nothing if the folder exists.
Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BusGame");
Directory.CreateDirectory(Application.persistentDataPath);

MainUI menu = Scenes.BuildMain();
// The stub's AddComponent runs only Awake, so one step is needed to run the menu scripts' Start
// before any button is tapped.
Engine.Step();
menu.OnPlay();
menu.ChangeBusColor(2);
menu.NextAfterColorSelected();
menu.ShowWhichPhase(1);
menu.WhichLevelToPlay(1);
Console.WriteLine("> Level stored: index " + GameManager.Instance.GetWhichLevel() + ", " + menu.WaitText.text);
// This runs at most 10 s of simulated time, 500 steps of 0.02 s. The result is not checked; the
// next print shows which scene is loaded.
Engine.StepUntil(() => Application.loadedLevelName == "Play", 10);
Console.WriteLine("> Scene loaded: " + Application.loadedLevelName + " at " + Time.time.ToString("0.00") + " s");

PlayScene play = Scenes.BuildPlay();
// This runs Start on the play scene's new scripts.
Engine.Step();
Console.WriteLine("> Countdown: " + play.UI.StopTimer.text + " s");
// With the default of 100 steps, the bus stands in the trigger for 2 s of simulated time.
play.DriveInto(play.StartStop);
Console.WriteLine("> Passengers boarded at StartStop: " + play.PassengersReachBus());
play.DriveInto(play.Stop1);
// FindGameObjectsWithTag counts only active objects, and Player hides each boarded passenger, so
// only those active at this point count.
Console.WriteLine("> Passengers dropped at stop 1: " + GameObject.FindGameObjectsWithTag("StartStopPassengers").Length + ", boarded: " + play.PassengersReachBus());
play.DriveInto(play.FinalStop);
Console.WriteLine("> Seconds left at FinalStop: " + play.UI.StopTimer.text);
// This runs at most 15 s, 750 steps.
Engine.StepUntil(() => play.UI.LevelCompletePanel.activeInHierarchy, 15);
Console.WriteLine("> Level complete: " + play.UI.LevelCompletePanel.activeInHierarchy);

play.UI.PlayNextLevel();
Console.WriteLine("> Next level unlocked: " + GameManager.Instance.GetLevel(1) + ", selected: index " + GameManager.Instance.GetWhichLevel());
menu = Scenes.BuildMain();
Engine.Step();
Console.WriteLine("> Menu opens on colour selection: " + menu.ColorSelectionPanel.activeInHierarchy);
