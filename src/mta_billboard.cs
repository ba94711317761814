using UnityEngine;

/// <summary>
/// Keeps the object turned to the camera's orientation, not toward its position, so sprites stay
/// parallel to the view.
/// </summary>
public class mta_billboard : MonoBehaviour {

	Camera m_Camera;

	// Use this for initialization
	private void Start () {
		m_Camera = Camera.main;
	}
	
	// Update is called once per frame
	void Update () {
		// Camera.main can be null until a camera tagged MainCamera exists, so it is looked up
		// again here.
		if(m_Camera == null) {
			RetrouverCamera();
			if(m_Camera == null) return;
        }

        transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.back,
             m_Camera.transform.rotation * Vector3.up);

    }

    void RetrouverCamera() {
		m_Camera = Camera.main;
    }
}
