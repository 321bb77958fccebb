/*
 * Walks a NavMesh agent between random objects tagged AnimalWalkPoint, retargeting whenever it
 * touches one, and ends the game through PlayUI when the player hits it.
 */
using UnityEngine;
using System.Collections;
public class AnimalsWalkingPoints : MonoBehaviour
{
    public GameObject RotationalCamera;
    GameObject[] AnimalsWalkPoints;
    void Awake()
    {
        // Filled in Awake so Start can pick from it; with no tagged points the index of 0 is out
        // of range.
        AnimalsWalkPoints=GameObject.FindGameObjectsWithTag("AnimalWalkPoint");
    }
    void Start()
    {
        GetComponent<UnityEngine.NavMeshAgent>().SetDestination(AnimalsWalkPoints[Random.Range(0,AnimalsWalkPoints.Length)].transform.position);
    }
    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            StartCoroutine("GameOverOnAnimalHit");
        }
        else if(other.gameObject.CompareTag("AnimalWalkPoint"))
        {
            GetComponent<UnityEngine.NavMeshAgent>().SetDestination(AnimalsWalkPoints[Random.Range(0,AnimalsWalkPoints.Length)].transform.position);
        }
    }
    IEnumerator GameOverOnAnimalHit()
    {
        yield return new WaitForSeconds(1F);
        GetComponent<Animation>().Play("death");
        GetComponent<AudioSource>().Play();
        // The orbit camera starts where the main camera is, so the switch has no jump.
        RotationalCamera.transform.position=GameObject.FindGameObjectWithTag("MainCamera").transform.position;
        RotationalCamera.SetActive(true);
        yield return new WaitForSeconds(3);
        GameObject.FindGameObjectWithTag("PlayUI").GetComponent<PlayUI>().GameOver("Watch Animals .... You Blind");
    }
}
