/*
 * Start collects every cyrodor_EP06_GAMEPLAY_PIS on this object or its children into lPis, then
 * starts a coroutine that waits a random 3 to 5 seconds and ends.
 */
using UnityEngine;
using System.Collections;

public class cyrodor_EP06_GAMEPLAY : MonoBehaviour
{
    public Transform Pis_root;

    private cyrodor_EP06_GAMEPLAY_PIS[] lPis;

	// Use this for initialization
	void Start ()
    {
        lPis = GetComponentsInChildren<cyrodor_EP06_GAMEPLAY_PIS>();


        LaunchGame();
	}
	
    private void LaunchGame()
    {
        StartCoroutine(RandomPis());
    }

    private IEnumerator RandomPis()
    {
        float randWait = Random.Range(3f, 5f);
        yield return new WaitForSeconds(randWait);
    }
}
