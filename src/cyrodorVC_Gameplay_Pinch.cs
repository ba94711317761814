/*
 * PinchIn and PinchOut are public handlers that each only write a debug log line.
 */
using UnityEngine;

public class cyrodorVC_Gameplay_Pinch : MonoBehaviour {


	public void PinchIn(){
		Debug.Log("putainnnn");
	}

	public void PinchOut(){
		Debug.Log("fuccck");
	}


}
