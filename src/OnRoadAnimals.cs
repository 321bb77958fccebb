/*
 * Handles an animal on the road: it can be sent off the road by NavMesh, removes itself on
 * reaching an off-road point, and ends the game with a camera orbit if the player touches it.
 */
using UnityEngine;
using System.Collections;

public class OnRoadAnimals : MonoBehaviour 
{
	public Transform AnimalOffRoadPoint;
	public GameObject RotationalCamera;
	public void AnimalWalkAwayFromRoad()
	{
		Debug.Log("walking away fro road");
		GetComponent<Animation>().Play("run");
		// The agent is enabled before SetDestination, which needs an active agent.
		GetComponent<NavMeshAgent>().enabled=true;
		GetComponent<NavMeshAgent>().SetDestination(AnimalOffRoadPoint.transform.position);
	}
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("Player"))
		{
			StartCoroutine("GameOverOnAnimalHit");
		}
		else if(other.gameObject.name.Equals("GoatOffRoadPoint") || other.gameObject.name.Equals("CowOffRoadPoint") || other.gameObject.name.Equals("SheepOffRoadPoint")  )
		{
			Destroy(gameObject);
		}
	}
	
	IEnumerator GameOverOnAnimalHit()
	{
		// One second passes before the death effects, then three more before PlayUI.GameOver.
		yield return new WaitForSeconds(1.0f);
		
		GetComponent<Animation>().Play("death");
		GetComponent<AudioSource>().Play();
		RotationalCamera.transform.position=GameObject.FindGameObjectWithTag("MainCamera").transform.position;
		RotationalCamera.SetActive(true);
		RotationalCamera.GetComponent<BusStopCamera>().StartCoroutine("BusStopCameraRotation",this.gameObject.transform);
		yield return new WaitForSeconds(3.0f);
		
		GameObject.FindGameObjectWithTag("PlayUI").GetComponent<PlayUI>().GameOver("Watch Animals.Press Horn Infront Of Animals");
		
	}
	
}
