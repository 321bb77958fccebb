// Stand-in for the car controller asset's UI button: only the state the scripts set. The asset's
// own driving code is not here.
using UnityEngine;

public class RCCUIController : MonoBehaviour
{
	public bool pressing;
}
