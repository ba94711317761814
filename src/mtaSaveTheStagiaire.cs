/*
 * MonoBehaviour holding only an empty public constructor, with no fields or behaviour.
 */
using UnityEngine;

public class mtaSaveTheStagiaire : MonoBehaviour {

	public mtaSaveTheStagiaire()
	{
		
	}

}
