/*
 * Holds start and end anchors for a background piece, plus a flag.
 */
using UnityEngine;

public class cyrodor_EP05_BRIQUE_BG : MonoBehaviour {

	public Transform debut;
	public Transform fin;
	public bool isFirst;

	private cyrodor_EP05_GAMEPLAY manager;
	
}
