using UnityEngine;

public class mtaVC_Gameplay_Swipe : MonoBehaviour {
	/// delta de swipe entre dernier frame touché et le frame actuel
	public float deltaSwipe;
	
	///Ecoute des evenements touchstart/touchend
	bool Down;
	
	/// Constructeur
	public mtaVC_Gameplay_Swipe() {
		
	}
	
	// Use this for initialization
	void Start () {
	}			
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// Event de déplacement sur axe x
	public void Swipe(Vector2 direction) {
		// Swipes count only between TouchStart and TouchEnd.
		if(!Down)
			return;
		/// transcribe vector into work
		Vector3 localXY = new Vector3(direction.x,direction.y,0f);
		/// vecteur local
		Vector3 localX=Vector3.right;
		/// Calcul
		deltaSwipe=Vector3.Dot(localX, localXY);
	}
	
	///Evénement touchstart
	public void TouchStart() {
		Down=true;
	}
	
	///Evénement touchend
	public void TouchEnd() {
		Down=false;
		deltaSwipe=0f;
	}
}
