/*
 * Flags and keeps any object named OnRoadGoat, OnRoadCow or OnRoadSheep entering this trigger;
 * nothing here clears the flag.
 */
using UnityEngine;
public class AnimalInfrontOfBus : MonoBehaviour
{
    GameObject animal;
    public bool animalintrigger;
    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.name.Equals("OnRoadGoat") || other.gameObject.name.Equals("OnRoadCow") || other.gameObject.name.Equals("OnRoadSheep"))
        {
            animalintrigger=true;
            animal = other.gameObject;
        }
    }
    public GameObject GetAnimal()
    {
        return animal;
    }
}
