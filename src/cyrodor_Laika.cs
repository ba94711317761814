/*
 * Throws the object from a randomly chosen start point. After a four-second delay, whenever its 2D
 * speed drops low, it is pushed and spun in a random direction and the delay restarts.
 */
using UnityEngine;
using System.Collections;

public class cyrodor_Laika : MonoBehaviour {
	[System.Serializable]
	public class DepartLeika {
		public Transform pos;
		public Vector2 impulsion;
	}

	/// <summary>
	/// Stays false during each four-second Starter wait, so Update does not push again while the
	/// body is still under way.
	/// </summary>
	bool isLaunched = false;

	public DepartLeika[] departs;
	public float minimumRandomForce = 13f;
	public float maximumRandomForce = 1f;

	// Use this for initialization
	void Start () {
		int rand = UnityEngine.Random.Range(0,departs.Length);
		transform.position = departs[rand].pos.position;
		// The impulse is scaled by 25; for example, (2,1) becomes a force of (50,25).
		Vector2 force = departs[rand].impulsion*25f;
		rigidbody2D.AddForce(force);
		rigidbody2D.AddTorque(-5f);
		StartCoroutine(Starter());
	}
	
	// Update is called once per frame
	void Update () {
		if(!isLaunched)
			return;

		// A sqrMagnitude below 3 means a speed below about 1.73, checked without taking a square
		// root.
		if(rigidbody2D.velocity.sqrMagnitude < 3f){
			
			isLaunched = false;

			Vector3 randomDirection = UnityEngine.Random.onUnitSphere;
			float randomForce = UnityEngine.Random.Range(minimumRandomForce,maximumRandomForce);
			Vector2 randomPush = new Vector2(randomDirection.x, randomDirection.y) * randomForce;
			rigidbody2D.AddForce(randomPush);

			float randomTorque = UnityEngine.Random.Range(-5f,-1f);
			rigidbody2D.AddTorque(randomTorque);
			StartCoroutine(Starter());
		}
	}

	private IEnumerator Starter(){
		yield return new WaitForSeconds(4f);
		isLaunched = true;
	}
}
