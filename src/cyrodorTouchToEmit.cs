/*
 * Switches emission of the ParticleSystem on the same object on and off through two public calls.
 */
using UnityEngine;

public class cyrodorTouchToEmit : MonoBehaviour {

    public void cyrodor_ET_StartEmit() {
        GetComponent<ParticleSystem>().enableEmission = true;
    }

    public void cyrodor_ET_EndEmit() {
        GetComponent<ParticleSystem>().enableEmission = false;
    }

}
