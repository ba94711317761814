using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cette classe est utilisé par le script mtaVC_Gameplay_DragManager pour définir le comportement des Draggable objets.
/// Vous pouvez modifier le comportement de vos draggable objets dans le script mtaVC_Gameplay_DragManager.
/// </summary>
public class mtaVC_Gameplay_DragDrop : MonoBehaviour {
	/// Je sauvegarde les infos de base des Draggable objects
	Vector3 startPosition;
	
	/// Je sauvegarde les positions nécessaires aux calculs de transaltions pour les Draggable Objets
	Vector3 lastTouchPosition;
	Vector3 currentTouchPosition;
	Vector3 dropPosition;
	
	/// Si le manager me demande une autre destination à rejoindre,je l'enregistre dans la variable suivante
	Transform isReajusting;
	
	/// Les erreurs de l'utilisateurs sont comptabilisés dans cette variable
	[Tooltip("Est ce que l'objet a été placé au bon endroit?")]
	public bool isWell;

	// Peut on jeter cet objet à la poubelle?
	public bool isRemovable=false;
	
	/// Le game objet receveur des événements est le manager de Draggable objet
	public GameObject eventReceiver;
	
	/// Le manager attend un message en retour d'événement quand le draggable objet a été placé au bon endroit
	public string methodName;
	
	/// Cet animation controller modifié gère le comportement des draggable objects
	Animator myAnimator;
	
	/// Ce mangager écoute les événements des draggable objets
	[HideInInspector]
	public mtaVC_Gameplay_DragManager manager;
	
	/// Je sauvegarde en référence la source des sons pour les sons de Fail et Succesn
	[HideInInspector]
	public AudioSource audioSource;
	[HideInInspector]
	public AudioClip clipSucces;
	[HideInInspector]
	public AudioClip clipFail;
	
	/// Ces paramètres concernent les clésà molette
	[HideInInspector]
	public float vitesseTranslationFail;
	[HideInInspector]
	public float vitesseTranslationSucces;
	
	/// Une draggableobjet peut avoir plusieurs destinations
	public List<Destination> tDestinations=new List<Destination>();
	
	/// <summary>
	/// Runtime copy of the manager's Destination; the manager builds one per inspector entry in its
	/// Awake.
	/// </summary>
	[System.Serializable]
	public class Destination {
		/// Objet placé dans la scène
		public Collider _dropZone;
		/// La translation des draggable objet peut viser le centre de l'objet suivant
        public Transform _centerZone;

		public Destination(Collider col, Transform trans) {
			_dropZone=col;
			_centerZone=trans;
		}
	}	

	// J'ai le droit d'utiliser mon objet
	bool isSelectable=true;
	
	// Velocité utilisées ultérieurement pour smoothdamp translate vers Destination
	Vector3 velocity1=Vector3.zero;
	
	// Velocité utilisées ultérieurement pour smoothdamp translate vers Dragpoint
	Vector3 velocity2=Vector3.zero;
	
	void Start()
	{
		startPosition=transform.position;
		currentTouchPosition=Vector3.zero;
		lastTouchPosition=Vector3.zero;
		
		// An object with no destinations counts as well placed from the start. It never shows the
		// proximity animation, and it adds to the manager's success count.
		isWell=(tDestinations.Count==0);
		
		myAnimator=GetComponent<Animator>();
	}
	
	// Drag de l'objet dans la direction du vecteur
	public void DragObjet(Gesture gesture)
	{    
		// Drags are ignored while the object returns after a fail or slides to a center zone.
		if(!isSelectable || isReajusting!=null)
			return;
		
		/// je dis au manager que je suis le draggable courant
        if(manager) {
            manager.currentDraggableObjet = this;
        }
		
		// The touch is projected 10 units from the camera. Only the x/y change since the last
		// event moves the object, so depth never changes while dragging.
		currentTouchPosition = gesture.GetTouchToWorldPoint(10f);
		
		/// initialiser le point de contact pour les cas Drag Curve et Drag Angular
		if(lastTouchPosition!=Vector3.zero) {
			Vector3 direction = currentTouchPosition - lastTouchPosition;
			direction = new Vector3 (direction.x, direction.y, 0f);

			transform.Translate(direction);
		}

		lastTouchPosition = currentTouchPosition;
		
	}
	
	/// L'utilisateur a relaché son doigt
	/// Evaluer si le draggable a été placé dans la (ou une de ses) destination(s), et trigger animations Success ou Fail
	public void DragObjetEnd()
	{
		
		/// Evite des comportements indésirables
		if(manager)
			  manager.currentDraggableObjet=null;
        // Cleared so the next drag starts from a fresh anchor.
        lastTouchPosition=Vector3.zero;
		
		/// Position du Drop
		Destination destination=DropInDestination();
		
		/// return true si l'objet est dans la zone de Drop
		if(tDestinations.Count>0) {
			
			// Start point of both return paths; Update uses its distance to the target to pace the
			// slide.
			dropPosition=transform.position;
			
			// A drop outside every listed zone locks the object until it is back at startPosition.
			// A success with a center zone delays OnResult until Update finishes the slide.
			if(destination==null) {
				/// Trigger Fail
				isSelectable=false;
				OnResult(false);
				audioSource.PlayOneShot(clipFail);

            } else if (destination._centerZone!=null) {
				/// Trigger Succes + center
				isReajusting=destination._centerZone;
				audioSource.PlayOneShot(clipSucces);
			}
			else {
				/// Raz de translation (au cas où une animation la surchargerait encore)
				currentTouchPosition=Vector3.zero;
				/// Trigger Succes
				audioSource.PlayOneShot(clipSucces);
				OnResult(true);
			}
		} else {
			/// pas de position dans la zone
			/// Juste raz de la translation
			currentTouchPosition=Vector3.zero;
		}		
	}
	
	/// Animations gérées par les paramètres de l'animator
	void Update()
	{
		/// Si l'objet n'a pas encore reçu d'évaluation en Succes ou Fail mais qu'il est toutefois très proche d'une zone de drop
		/// trigger pré anim de proximité de la destination
		if(myAnimator && !isWell && (DistanceFromDestination()<3f)) { 
			// Stays on while the object is not yet well placed and within 3 units of its nearest
			// destination.
			myAnimator.SetBool("Is_CLOSE",true); 
		} else if(myAnimator) {
			myAnimator.SetBool("Is_CLOSE",false); 
		}

		/// Gère la remonté et la redescente de l'objet pour le feedback de placement (correct ou faux)
		if(isReajusting!=null) {
			/// Constant lerp and damp position smoothly
			
			/// My First Vector3 to World
			Vector3 isReajustingScenePoint ;
			Vector3 isReajustingWorldPoint ;
			
			/// compute target point
			Vector3 notYCentered;
			
			/// Must use only World Vector3
			isReajustingScenePoint = Camera.main.WorldToScreenPoint(isReajusting.position);
			// The target is projected to screen and back at the object's own camera depth. Its z
			// is then forced to startPosition.z, so the slide stays in the drag plane.
			isReajustingWorldPoint = Camera.main.ScreenToWorldPoint (new Vector3 (isReajustingScenePoint.x, isReajustingScenePoint.y,
			                                                                      Mathf.Abs(transform.position.z-Camera.main.transform.position.z) ) );
			
			isReajustingWorldPoint = new Vector3(isReajustingWorldPoint.x, isReajustingWorldPoint.y, startPosition.z);
			
			/// Vitesse de déplacement en fonction de la distance
			float dist = Vector3.Distance(dropPosition, isReajustingWorldPoint);
			// Smooth time is distance over speed, times deltaTime. For example, distance 4 at
			// speed 2 gives 2 × deltaTime.
			float time = dist/vitesseTranslationSucces;
			
			/// Premier Smooth
			/// Smooth Damp du point au centre avec ajustement de la vélocitée sur la fin
			notYCentered=Vector3.SmoothDamp(transform.position, isReajustingWorldPoint, ref velocity1, time*Time.deltaTime);
			
			transform.position=notYCentered;

			/// Succes is trigged
			if(transform.position==isReajustingWorldPoint) {
				isReajusting=null;
				currentTouchPosition=Vector3.zero;
				OnResult(true);
			}
			
		}
		
		/// Spline sur le retour du point de drag vers le start point
		else if(!isSelectable) {
			
			/// Vitesse de déplacement en fonction de la distance
			float dist = Vector3.Distance(dropPosition, startPosition);
			float time = dist/vitesseTranslationFail;
			
			Vector3 isReajustingDragPoint=Vector3.SmoothDamp(transform.position, startPosition, ref velocity2, time*Time.deltaTime);
			
			transform.position=isReajustingDragPoint;

			// The object becomes draggable again only once it is back at its start.
			if(transform.position==startPosition) {
				isSelectable=true;
				currentTouchPosition=Vector3.zero;
				

			}
		}			
		
		/// Nouvelle implementation avec l'utilisation des StateMachines
	   if(!myAnimator)
			return;
		  
		AnimatorStateInfo info = myAnimator.GetCurrentAnimatorStateInfo(0);
		
		// In IDLE or HIGHLIGHT states the flags are left alone. In any other state they are
		// cleared, so a result animation plays once instead of looping.
		if(info.nameHash==Animator.StringToHash(mtaHelpers.strAnimBaseLayer+"IDLE")
		   || info.nameHash==Animator.StringToHash(mtaHelpers.strAnimBaseLayer+"HIGHLIGHT")
		   || info.nameHash==Animator.StringToHash(mtaHelpers.strAnimBaseLayer+"HIGHLIGHT_LOOP")) {
		}
		else {
			myAnimator.SetBool("On_FAIL",false);
			myAnimator.SetBool("On_SUCCES",false);	
		}		
	}
	
	/// defini une intersection avec la zone de drop de l'objet, si chgt de zone, retyrn true
	Destination DropInDestination()
	{
		/// L'objet ne doit pas se raycaster lui meme!
		collider.enabled=false;
		
		// Ray from the camera through the object's screen point, up to 20 units. The object's own
		// collider is off during the cast, so the ray finds what lies beneath it.
		Ray ray = Camera.main.ScreenPointToRay (Camera.main.WorldToScreenPoint(transform.position));
		/// Renvoi l'info de drop dans la destination
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit, 20f)) {
			// je répare mon collider dropZone 
			collider.enabled=true;
			// A hit on a collider that is not one of this object's drop zones returns null, the
			// same as no hit.
			return DestinationOfCollider(hit.collider);
		}
		/// Sinon j'active mon collider et renvoit null  
		// je répare mon collider dropZone 
		collider.enabled=true;
		return null;
	}
	
	/// Renvoi l'info de drop
    /// Renvoi la destination spécifique à une zone de drop précise
	Destination DestinationOfCollider(Collider col)
	{
		foreach(Destination item in tDestinations) {
			if(item._dropZone==col)
				return item;
		}
		return null;
	}
	
	
	/// Défini le point le plus proche dans la liste des destinations
	float DistanceFromDestination()
	{
		// 1000 is returned when there are no destinations. A center zone is measured in preference
		// to its drop zone, with z flattened to the start depth.
		float distance=1000;
		Vector3 destinationPoint;
		float distanceBuffer;
		
		foreach(Destination item in tDestinations) {
			if(item._centerZone!=null) {
				destinationPoint=new Vector3(item._centerZone.position.x,item._centerZone.position.y, startPosition.z);
				distanceBuffer=Vector3.Distance(transform.position, destinationPoint);
			}
			else {
				destinationPoint=new Vector3(item._dropZone.transform.position.x, item._dropZone.transform.position.y, startPosition.z);
				distanceBuffer=Vector3.Distance(transform.position, destinationPoint);
			}
			
			if(distanceBuffer<distance)
				distance=distanceBuffer;
		}
		return distance;
	}
	
	
	/// considérée comme une animation qui se termine, on peut la renvoyer dans l'idle sinon elle va boucler sur la derniere évaluation
	void OnResult(bool succes)
	{
		// On success the receiver gets methodName with this GameObject, and RequireReceiver logs
		// an error if nothing handles it. A non-removable object also loses its collider.
		isWell=succes;
		if(succes) {
			if(myAnimator) {
				myAnimator.SetBool("On_SUCCES",true);				
			}
			/// Draggable object travaille pour le Drag manager
			eventReceiver.SendMessage(methodName,gameObject,SendMessageOptions.RequireReceiver);
			/// Disable collider
			if(isRemovable==false)
				collider.enabled=false;
		}
		else if(!succes) {
			if(myAnimator) {
				myAnimator.SetBool("On_FAIL",true);				
			}
		}
	}
	
	/// Remet l'objet dans sa place, on peut aussi le désactiver suivant le type de gameplay désiré. Ne pas appeler cette méthode avant d'avoir envoyé un objet au manager
	public void OnReset()
	{
		// Restores the pre-drag state and re-enables the collider that a success switched off.
		transform.position=startPosition;
		isSelectable=true;
		currentTouchPosition=Vector3.zero;
		
		isReajusting=null;
		
		/// Only if you wanna get it back working
		collider.enabled=true;
		isWell=false;
		
		if(myAnimator) {
			myAnimator.SetBool("On_SUCCES",false);
			myAnimator.Play("IDLE");
		}
	}
}
