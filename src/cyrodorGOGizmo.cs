/*
 * An empty component with no behaviour; its Start and Update do nothing.
 */
using UnityEngine;

public class cyrodorGOGizmo : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
