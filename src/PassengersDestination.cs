/*
 * Moves a passenger by NavMeshAgent toward the object tagged BusDoor when boarding, and from the
 * door to one of six named drop-off points when leaving.
 */
using UnityEngine;

public class PassengersDestination : MonoBehaviour 
{

	public void PassengersWalkTowardsBusDoor()
	{
		// The collider is on only while walking to the door, and off while walking away.
		GetComponent<BoxCollider> ().enabled = true;
		GetComponent<Animator>().SetBool("Walk",true);
		GetComponent<Animator>().SetBool("Idle",false);
		GetComponent<NavMeshAgent> ().enabled = true;
		GetComponent<NavMeshAgent> ().SetDestination (GameObject.FindGameObjectWithTag ("BusDoor").transform.position);
	}

	public void PassengersWalkAwayFromBusDoor()
	{
		GetComponent<BoxCollider> ().enabled = false;
		transform.position=GameObject.FindGameObjectWithTag ("BusDoor").transform.position;
		gameObject.SetActive(true);
		GetComponent<Animator> ().SetBool ("Walk", true);
		GetComponent<Animator> ().SetBool ("Idle", false);
		// Random.value lies in 0 to 1; points 1 to 5 each cover 0.15 of it and point 6 the rest,
		// giving 25%. For example, 0.5 is past 0.45 and picks point 4.
		float value=Random.value;
		if(value<=0.15f)
		{
			// GameObject.Find matches the exact name and returns only active objects.
			GetComponent<NavMeshAgent>().SetDestination(GameObject.Find("DroppedPassengersWalksTowards 1").transform.position);
		}
		else if(value<=0.30f)
		{
			GetComponent<NavMeshAgent>().SetDestination(GameObject.Find("DroppedPassengersWalksTowards 2").transform.position);
		}
		else if(value<=0.45f)
		{
			GetComponent<NavMeshAgent>().SetDestination(GameObject.Find("DroppedPassengersWalksTowards 3").transform.position);
		}
		else if(value<=0.60f)
		{
			GetComponent<NavMeshAgent>().SetDestination(GameObject.Find("DroppedPassengersWalksTowards 4").transform.position);
		}
		else if(value<=0.75f)
		{
			GetComponent<NavMeshAgent>().SetDestination(GameObject.Find("DroppedPassengersWalksTowards 5").transform.position);
		}
		else 
		{
			GetComponent<NavMeshAgent>().SetDestination(GameObject.Find("DroppedPassengersWalksTowards 6").transform.position);
		}
	}
}
