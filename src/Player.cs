using UnityEngine;
using System.Collections;

/// <summary>
/// The bus. BusStop starts its coroutines: boarding holds the countdown and the play panels and
/// shows the stop camera until every walking passenger has reached the bus.
/// </summary>
public class Player : MonoBehaviour {

	public GameObject StopCamera;
	int PassengersOnBus;

	// A passenger walking to the door enters the bus's trigger and rides hidden until dropped.
	void OnTriggerEnter(Collider other)
	{
		if(other.GetComponent<PassengersDestination>())
		{
			other.gameObject.SetActive(false);
			PassengersOnBus=PassengersOnBus+1;
		}
	}
	IEnumerator RidePassengersOnBus(int _count)
	{
		PassengersOnBus=0;
		PlayUI playui=GameObject.FindGameObjectWithTag("PlayUI").GetComponent<PlayUI>();
		playui.StartCoroutine("PauseTimerBusIsOnStop",true);
		playui.OnOffPanelsOnPassengers(false);
		StopCamera.SetActive(true);
		while(PassengersOnBus<_count)
		{
			yield return null;
		}
		StopCamera.SetActive(false);
		GetComponent<Rigidbody>().constraints=RigidbodyConstraints.None;
		playui.OnOffPanelsOnPassengers(true);
		playui.StartCoroutine("PauseTimerBusIsOnStop",false);
	}
	IEnumerator activestopcameraforfinalstop()
	{
		StopCamera.SetActive(true);
		yield break;
	}
}
