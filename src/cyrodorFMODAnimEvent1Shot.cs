/*
 * Plays the given FMOD sound asset once at this object's position.
 */
using UnityEngine;

public class cyrodorFMODAnimEvent1Shot : MonoBehaviour {

    public void cyrodor_FMOD_GO_PlayOneShot(FMODAsset fmodAsset) {
        FMOD_StudioSystem.instance.PlayOneShot(fmodAsset, transform.position);
    }
}
