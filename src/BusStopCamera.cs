using UnityEngine;
using System.Collections;
public class BusStopCamera : MonoBehaviour
{
    public Transform ObjectToRotateAround;
	bool Looking;
	 void FixedUpdate()
    {
        gameObject.transform.LookAt(ObjectToRotateAround.transform);
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so the orbit runs at 25 degrees
        // per second.
        gameObject.transform.RotateAround(ObjectToRotateAround.transform.position, Vector3.up, Time.deltaTime * 25);
    }
    // Started by name by OnRoadAnimals, so the orbit turns to the animal that was hit.
    IEnumerator BusStopCameraRotation(Transform _object)
    {
        ObjectToRotateAround=_object;
        yield break;
    }
}
