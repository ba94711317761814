using UnityEngine;

/// <summary>
/// Every handler is empty; only _WatchMe is exposed to the inspector.
/// </summary>
public class mtaModified : MonoBehaviour {

    public bool _WatchMe = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
       if(_WatchMe)
        {
        }
	}

    void OnTransformParentChanged()
    {
    }

    void OnEnable()
    {
    }
}
