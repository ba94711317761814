/*
 * A component holding one public float, Value, for the inspector or other scripts to set and read.
 */
using UnityEngine;

public class cyrodorValue : MonoBehaviour 
{
    public float Value;
}
