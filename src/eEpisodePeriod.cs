/*
 * Serializable enum of episode lots with explicit values, plus Invalid as -1.
 */
using UnityEngine;

[System.Serializable]
public	enum	eEpisodePeriod
{
	Lot1	=	27,
	Lot2	=	9,
	Lot3	=	18,
	Invalid	=	-1,
}
