/*
 * Ends the game via PlayUI when an object tagged Player enters this off-road trigger.
 */
using UnityEngine;
public class BusIsOffRoad : MonoBehaviour {
	void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            Debug.Log("Why Going Off Road");
            GameObject.FindGameObjectWithTag("PlayUI").GetComponent<PlayUI>().GameOver("No Shortcut... Follow Road");
        }
    }
}
