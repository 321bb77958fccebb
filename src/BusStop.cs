/*
 * Runs a bus stop: after the player's bus stays in this trigger for 100 physics steps, the stop
 * hides itself, freezes the bus, clears the controls' pressing flags and then boards, unloads or
 * finishes according to its tag. A static stop counter and a static passenger list are shared by
 * all stops, so each stop unloads whoever the one before boarded and picks its group from the
 * counter. After boarding, the next stop is found by name or falls back to FinalStop, is shown,
 * and the CurrentStop marker moves onto it.
 */
using UnityEngine;
using System.Collections;
public class BusStop : MonoBehaviour {
	/// <summary>
	/// Shared by all stops: filled when a group boards and read by the next stop to unload it.
	/// </summary>
	static GameObject[] boardedPassengers;
	bool a;
	/// <summary>
	/// Per-stop count of physics steps with the player inside; nothing resets it when the player
	/// leaves.
	/// </summary>
	int stepsAtStop;
	/// <summary>
	/// Shared count of stops served; StartStop moves it from 1 to 2 and each InWayStop adds one
	/// after choosing its group.
	/// </summary>
	static int currentStop=1;
	void Start()
	{
		currentStop=1; //initialize the stop point to one at the start to handle other variables;
	}
	void OnTriggerStay(Collider col)
	{
		if(col.CompareTag("Player"))
		{
			// OnTriggerStay runs once per physics step, so at a 0.02 s step 100 steps is about two
			// seconds.
			stepsAtStop=stepsAtStop+1;
			if(stepsAtStop>=100)
			{
				Debug.Log("BusStop");
				// With the collider off, OnTriggerStay stops firing, so the sequence below runs
				// once per stop.
				GetComponent<BoxCollider>().enabled=false;
				GetComponent<MeshRenderer>().enabled=false;
				// Holds the bus still while passengers walk.
				col.gameObject.GetComponent<Rigidbody>().constraints=RigidbodyConstraints.FreezePosition;
				RCCUIController[] rccuicontroller=FindObjectsOfType(typeof(RCCUIController)) as RCCUIController[];
				foreach(RCCUIController child in rccuicontroller)
				{
					child.pressing=false;
				}
				if(gameObject.CompareTag("StartStop"))
				{
					currentStop=currentStop+1;
					boardedPassengers=GameObject.FindGameObjectsWithTag("StartStopPassengers");
					foreach(GameObject go in boardedPassengers)
					{
						go.GetComponent<PassengersDestination>().PassengersWalkTowardsBusDoor();
					}
					// The boarded count goes to the Player's RidePassengersOnBus coroutine,
					// started by name.
					col.gameObject.GetComponent<Player>().StartCoroutine("RidePassengersOnBus",boardedPassengers.Length);
					// The next stop is looked up by object name; its parent's collider and
					// renderer are switched on and the CurrentStop marker moves there, otherwise
					// FinalStop is opened.
					if(GameObject.Find("1"))
					{
						GameObject.Find("1").GetComponentInParent<BoxCollider>().enabled=true;
						GameObject.Find("1").GetComponentInParent<MeshRenderer>().enabled=true;
						GameObject.FindGameObjectWithTag("CurrentStop").transform.position=GameObject.Find("1").transform.position;
					}
					else
					{
						GameObject.FindGameObjectWithTag("FinalStop").GetComponent<BoxCollider>().enabled=true;
						GameObject.Find("FinalStop").GetComponentInParent<MeshRenderer>().enabled=true;
						GameObject.FindGameObjectWithTag("CurrentStop").transform.position=GameObject.Find("FinalStop").transform.position;
					}
					Debug.Log(currentStop);
				}
				else if(gameObject.CompareTag("InWayStop"))
				{
					// Needs an earlier stop to have filled the list; the previous group leaves
					// before a new one is chosen.
					foreach(GameObject go in boardedPassengers)
					{
						go.GetComponent<PassengersDestination>().PassengersWalkAwayFromBusDoor();
					}
					boardedPassengers=null;
					// Example: after StartStop the counter is 2, so the first in-way stop boards
					// InWayStop1Passengers and opens stop 2, then the increment below makes it 3.
					if(currentStop==2)
					{
						Debug.Log("cc "+ currentStop);
						boardedPassengers=GameObject.FindGameObjectsWithTag("InWayStop1Passengers");
						foreach(GameObject go in boardedPassengers)
						{
							go.GetComponent<PassengersDestination>().PassengersWalkTowardsBusDoor();
						}
						col.gameObject.GetComponent<Player>().StartCoroutine("RidePassengersOnBus",boardedPassengers.Length);
						if(GameObject.Find("2"))
						{	
							GameObject.Find("2").GetComponentInParent<BoxCollider>().enabled=true;
							GameObject.Find("2").GetComponentInParent<MeshRenderer>().enabled=true;
							GameObject.FindGameObjectWithTag("CurrentStop").transform.position=GameObject.Find("2").transform.position;
						}
						else
						{
							GameObject.FindGameObjectWithTag("CurrentStop").transform.position=GameObject.Find("FinalStop").transform.position;
							GameObject.FindGameObjectWithTag("FinalStop").GetComponent<BoxCollider>().enabled=true;
							GameObject.Find("FinalStop").GetComponentInParent<MeshRenderer>().enabled=true;
						}
					}
					else if(currentStop==3)
					{
						boardedPassengers=GameObject.FindGameObjectsWithTag("InWayStop2Passengers");
						foreach(GameObject go in boardedPassengers)
						{
							go.GetComponent<PassengersDestination>().PassengersWalkTowardsBusDoor();
						}
						col.gameObject.GetComponent<Player>().StartCoroutine("RidePassengersOnBus",boardedPassengers.Length);
						if(GameObject.Find("3"))
						{
							GameObject.Find("3").GetComponentInParent<BoxCollider>().enabled=true;
							GameObject.Find("3").GetComponentInParent<MeshRenderer>().enabled=true;
							GameObject.FindGameObjectWithTag("CurrentStop").transform.position=GameObject.Find("3").transform.position;
						}
						else
						{
							GameObject.FindGameObjectWithTag("CurrentStop").transform.position=GameObject.Find("FinalStop").transform.position;
							GameObject.FindGameObjectWithTag("FinalStop").GetComponent<BoxCollider>().enabled=true;
							GameObject.Find("FinalStop").GetComponentInParent<MeshRenderer>().enabled=true;
						}
					}
					else if(currentStop==4)
					{
						boardedPassengers=GameObject.FindGameObjectsWithTag("InWayStop3Passengers");
						foreach(GameObject go in boardedPassengers)
						{
							go.GetComponent<PassengersDestination>().PassengersWalkTowardsBusDoor();
						}
						col.gameObject.GetComponent<Player>().StartCoroutine("RidePassengersOnBus",boardedPassengers.Length);
						if(GameObject.Find("4"))
						{
							GameObject.Find("4").GetComponentInParent<BoxCollider>().enabled=true;
							GameObject.Find("4").GetComponentInParent<MeshRenderer>().enabled=true;
							GameObject.FindGameObjectWithTag("CurrentStop").transform.position=GameObject.Find("4").transform.position;
						}
						else
						{
							GameObject.FindGameObjectWithTag("FinalStop").GetComponent<BoxCollider>().enabled=true;
							GameObject.FindGameObjectWithTag("CurrentStop").transform.position=GameObject.Find("FinalStop").transform.position;
							GameObject.Find("FinalStop").GetComponentInParent<MeshRenderer>().enabled=true;
						}
					}
					else if(currentStop==5)
					{
						// At 5 no numbered stop is tried; FinalStop comes next.
						boardedPassengers=GameObject.FindGameObjectsWithTag("InWayStop4Passengers");
						foreach(GameObject go in boardedPassengers)
						{
							go.GetComponent<PassengersDestination>().PassengersWalkTowardsBusDoor();
						}
						col.gameObject.GetComponent<Player>().StartCoroutine("RidePassengersOnBus",boardedPassengers.Length);
						GameObject.FindGameObjectWithTag("FinalStop").GetComponent<BoxCollider>().enabled=true;
						GameObject.Find("FinalStop").GetComponentInParent<MeshRenderer>().enabled=true;
						GameObject.FindGameObjectWithTag("CurrentStop").transform.position=GameObject.Find("FinalStop").transform.position;
					}
					currentStop=currentStop+1;
				}
				else if(gameObject.CompareTag("FinalStop"))
				{
					Debug.Log("PLay");
					GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().StartCoroutine("activestopcameraforfinalstop");
					// Unloads the group boarded at the previous stop.
					foreach(GameObject go in boardedPassengers)
					{
						go.GetComponent<PassengersDestination>().PassengersWalkAwayFromBusDoor();
					}
					StartCoroutine("LevelComplete");
				}
			}	
		}
	}
	/// <summary>
	/// Stops the PlayUI Timer coroutine at once, then waits ten seconds before reporting level
	/// completion.
	/// </summary>
	IEnumerator LevelComplete()
	{
		GameObject tempplayui=GameObject.FindGameObjectWithTag("PlayUI");
		tempplayui.GetComponent<PlayUI>().StopCoroutine("Timer");
		yield return new WaitForSeconds(10);
		tempplayui.GetComponent<PlayUI>().LevelComplete();
	}
}
