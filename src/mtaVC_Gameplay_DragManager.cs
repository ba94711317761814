using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Dans l'inspecteur, il y a tout d'abord un animation controller par défaut, défini pour traiter de manière unilforme les draggable objets
/// Il récupere ensuite les draggable objets et les destination de chacun de ces objets
/// </summary>
public class mtaVC_Gameplay_DragManager : MonoBehaviour {
	
	/// Controlleur par défaut appliqué à chaque Draggale Object
	[Tooltip("Animation controller placé par défaut sur les draggable objets")]
	public RuntimeAnimatorController defaultController;
	
	/// La liste des Draggable objects avec leurs animations propres
	[Tooltip("La liste des draggable objets, avec les détails de leurs animations et de leurs destinations")]
	public DragAndDrop[] tDragAndDropObjects;
	
	/// Detail de la structure tDragAndDropObjects
	[System.Serializable]
	public class DragAndDrop {
		public Collider DragObjet;	// La zone de drag du DragAndDrop
		public RuntimeAnimatorController DragAnimator;		// Les animations de l'objet Dragger
		public bool NoAnim;
		/// <summary>
		/// Inspector-side data, copied into each drag object's own list in Awake. Edits to this
		/// array afterwards do not reach those lists.
		/// </summary>
		public Destination[] DropDestinations;	/// Destination array
		public bool isRemovable = false; // l'object a-t-il une propriété removable ( and will be trashed ... ? ;) )
	}
	
	/// Il y a une destination par zone de Drop
	[System.Serializable]
	public class Destination {
		public Collider _dropZone;		// Objet placé dans la scène
		/// <summary>
		/// When null, success happens at the drop point. When set, the object first slides to this
		/// transform.
		/// </summary>
		public Transform _centerZone; 	// La destination du Drag  est le centre de l'objet Cible (optionnel)
	}
	
	/// La liste des los à poser est définie comme suit
	List<mtaVC_Gameplay_DragDrop> lDragAndDropObjects=new List<mtaVC_Gameplay_DragDrop>();
	
	/// Tout game object réceptionniste des messages envoyés par le manager et les draggables objet dans l'inspecteur
	public GameObject eventReceiver;
	public string methodName;   // message à envoyer au receptionniste
	
	/// Pour gérer les sons de Fail et de réussite
	public AudioSource audioSource;
	public AudioClip clipSucces;
	public AudioClip clipFail;
	
	/// Param pour clés à molette
	public float vitesseTranslationFail;
	public float vitesseTranslationSucces;
	
	/// le manager écoute le draggable object
	[HideInInspector]
	public mtaVC_Gameplay_DragDrop currentDraggableObjet=null;
	
	/// Nombre de drag and drop effectués
	public int _NbSuccesDragAndDrop 
	{
		// Counts objects currently flagged as well placed, including those with no destinations.
		get{
			return NbDragAndDrop();
		}		
	}
	
	/// Set All Animation for each Draggable Object and Destination for Each Draggable Object
	void Awake()
	{   
		/// Define Drag Objects and their behaviour
		foreach (DragAndDrop item in tDragAndDropObjects) {
			
			/// J'ajoute le script de draggable objets et sauvegarde sa référence dans ma liste de draggable objets.
			EasyTouchTrigger touchTrigger = item.DragObjet.gameObject.GetComponent<EasyTouchTrigger>();
			
			// A missing trigger only logs an error; the object is still set up below.
			if(touchTrigger==null) {
				Debug.LogError("L'Objet : "+item.DragObjet.name +" doit porter un EasyTouch Trigger de Drag et DragEnd");
			}
			
			mtaVC_Gameplay_DragDrop objetDrag=item.DragObjet.gameObject.AddComponent<mtaVC_Gameplay_DragDrop>();

			lDragAndDropObjects.Add(objetDrag);
			
			/// Je défini les destinations de mes draggable objets
			foreach(Destination destiny in item.DropDestinations) {
				/// Ajouter une destination
				mtaVC_Gameplay_DragDrop.Destination newDest = new mtaVC_Gameplay_DragDrop.Destination(destiny._dropZone,destiny._centerZone);
				/// Ajouter une liste de destinations
				objetDrag.tDestinations.Add(newDest);
				
			}
			
			/// Je défini le delegate: event listener
			objetDrag.eventReceiver=eventReceiver;
			// Every drag object shares the manager's receiver, message, sounds and speeds.
			objetDrag.methodName=methodName;
			
			/// Je défini les sons de succes et d'échec
			objetDrag.audioSource=audioSource;
			objetDrag.clipFail=clipFail;
			objetDrag.clipSucces=clipSucces;
			
			/// Je défini les vitesses de translations
			objetDrag.vitesseTranslationFail=vitesseTranslationFail;
			objetDrag.vitesseTranslationSucces=vitesseTranslationSucces;
			
			// Je défini si l'objet peut etre jeté à la poubelle
			objetDrag.isRemovable = item.isRemovable;
			
			/// J'écris dans l'objet draggable object qu'il est écouté par le drag manager
			/// Je donne au draggableObject la référence du Drag Manager
			objetDrag.manager=this;
			
			// With NoAnim, no Animator is added or reassigned. Any Animator the object already has
			// is kept unchanged.
			if(!item.NoAnim) {				
				/// Je vérifié si le script Draggableobjet contient un component Animator
				Animator drgAnimator=item.DragObjet.gameObject.GetComponent<Animator>();
				if(drgAnimator==null) {
					drgAnimator = item.DragObjet.gameObject.AddComponent<Animator>();		
				}
				/// Je lie la statemachine de l'animator à mon objet animé
				/// Je réécris le controlleur de l'objet à animer avec l'animation controlleur défini dans l'inspecteur
				/// Si rien n'est défini comme controller, je prend le controller par défaut
				drgAnimator.runtimeAnimatorController=item.DragAnimator!=null ? item.DragAnimator : defaultController;
			}
		}
	}
	
	/// Retourne le nombre de draggable objets bien placés
	int NbDragAndDrop()
	{
		int counter=0;
		foreach(mtaVC_Gameplay_DragDrop item in lDragAndDropObjects) {
		  if(item.isWell) {
			counter++;				
			}
		}
		return counter;
	}
}
