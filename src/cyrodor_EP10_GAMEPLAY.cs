/*
 * Runs a sequence of events (Epreuves) against named opponents and keeps a running points table
 * plus a per-event results dictionary, each shown in its own HUD list. Start hides every event,
 * gives each opponent a distinct random name, adds the player "Maximus", and binds the HUD rows.
 * LaunchEpreuve activates the current event and starts the coroutine named after its one-based
 * number. Events 3 and 4 fill classementEpreuve and then call NextEpreuve, which shows that
 * event's ranking and awards points. GoToGeneral then shows the overall table with the next
 * event's title.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class cyrodor_EP10_GAMEPLAY : MonoBehaviour {

#region Class
	[System.Serializable]
	public class Adversaire {
		[HideInInspector] public string nom;
		public int ID;
		[HideInInspector] public int point;
	}
	
	[System.Serializable]
	public class Epreuve {
		public GameObject gameplay;
		public GameObject hud;
		public string titre;

		public void SetActive(bool on){
			gameplay.SetActive(on);
			hud.SetActive(on);
		}
	}

	public class AdversaireHUD {
		public UnityEngine.UI.Text nom;
		public UnityEngine.UI.Text score;
		public int pos;
	}
#endregion

	public Epreuve[] Epreuves;
	public Adversaire[] adversaires;
	public string[] banqueNoms;

	/// <summary>
	/// Index into Epreuves. It starts at 2, so the first launched coroutine is Epreuve_3, and
	/// Restart returns to that value.
	/// </summary>
	private int currentEpreuveID = 2;
	private List<Adversaire> classement = new List<Adversaire>(); 
	/// <summary>
	/// Results for one event, keyed by competitor ID with a display string. ShowClassementEpreuve
	/// numbers the entries in enumeration order and then clears the dictionary. Add throws if the
	/// same ID is added twice.
	/// </summary>
	private Dictionary<int,string> classementEpreuve = new Dictionary<int, string>();
	/// <summary>
	/// Points for first, second and third place in an event; lower places get none.
	/// </summary>
	private int ptsOr = 8;
	private int ptsArgent = 5;
	private int ptsBronze = 2;
	private int currentSacsLances = 0;
	private int currentSacsReussis = 0;

#region Epreuve3
	/// <summary>
	/// Number of throws that ends event 3, compared in Lancer against the throws made so far.
	/// </summary>
	private int nbSacs = 3;
	public Rigidbody[] Sacs_3;
	private List<Vector3> initialPositionSacs = new List<Vector3>();
	public Animator HudEp3;
	public UnityEngine.UI.Text essaisRestants_3;
	public UnityEngine.UI.Text readyText;
#endregion

#region Epreuve4
	public Animator monCheval;
	public Animator[] cavaliers_4;
	public RuntimeAnimatorController[] courses;
	private List<RuntimeAnimatorController> _courses = new List<RuntimeAnimatorController>();
	public cyrodorVC_Gameplay_Jauge jauge_4;
	public Animator HudEp4;
	private float speedTime = 1f;
	private bool go4 = false;
	public UnityEngine.UI.Text Clock4;
	/// <summary>
	/// Public statics that TimeToString overwrites on every call with the last formatted time.
	/// </summary>
	public static int Seconde = 0;
	public static int MicroSeconde = 0;
	private bool firstArrived = false;
	private float comptTest = 0;
	public UnityEngine.UI.Text Class4;
#endregion

	public Transform or_position;
	public Transform argent_position;
	public Transform bronze_position;

	public GameObject choix;
	public Animator accueil;

	public UnityEngine.UI.Image Fondu;

	public GameObject classementGenHUD;
	private Transform adversairesGenHUD_root;
	private List<AdversaireHUD> adversairesGenHUD = new List<AdversaireHUD>();
	public UnityEngine.UI.Text nextEpText;
	public GameObject classementEpreuveHUD;
	private Transform adversairesEpHUD_root;
	public UnityEngine.UI.Text currentEpText;
	private List<AdversaireHUD> adversairesEpHUD = new List<AdversaireHUD>();

	private void Start(){
		foreach(Epreuve e in Epreuves)
			e.SetActive(false);

		// Names are drawn without replacement from a copy, so banqueNoms needs at least as many
		// entries as adversaires.
		List<string> noms = banqueNoms.ToList<string>();
		foreach(Adversaire a in adversaires){
			int rand = Random.Range(0, noms.Count);
			a.nom = noms[rand];
			noms.RemoveAt(rand);
			classement.Add(a);
		}

		// The player's ID equals the opponent count. This matches monCheval.name set below and the
		// key Fin_3 uses for the player.
		Adversaire sam = new Adversaire();
		sam.ID = classement.Count;
		sam.nom = "Maximus";
		sam.point = 0;
		classement.Add(sam);
		
		foreach(Rigidbody r in Sacs_3){
			initialPositionSacs.Add(r.transform.position);
			// Bags hang without gravity until SacDispo releases them one at a time.
			r.useGravity = false;
		}

		jauge_4.Show(false);
		monCheval.name = adversaires.Length.ToString();
		foreach(RuntimeAnimatorController r in courses)
			_courses.Add(r);

		classementGenHUD.transform.parent.gameObject.SetActive(true);
		adversairesGenHUD_root = classementGenHUD.GetComponentInChildren<UnityEngine.UI.VerticalLayoutGroup>().transform;
		adversairesEpHUD_root = classementEpreuveHUD.GetComponentInChildren<UnityEngine.UI.VerticalLayoutGroup>().transform;
		// In each HUD row, the first child holds the name text and the second holds the score; pos
		// is one-based.
		for(int i=0; i<adversairesGenHUD_root.childCount; i++){
			Transform child = adversairesGenHUD_root.GetChild(i);
			AdversaireHUD hud = new AdversaireHUD();
			hud.nom = child.GetChild(0).GetComponent<UnityEngine.UI.Text>();
			hud.score = child.GetChild(1).GetComponent<UnityEngine.UI.Text>();
			hud.pos = i+1;
			adversairesGenHUD.Add(hud);
		}
		for(int i=0; i<adversairesEpHUD_root.childCount; i++){
			Transform child = adversairesEpHUD_root.GetChild(i);
			AdversaireHUD hud = new AdversaireHUD();
			hud.nom = child.GetChild(0).GetComponent<UnityEngine.UI.Text>();
			hud.score = child.GetChild(1).GetComponent<UnityEngine.UI.Text>();
			hud.pos = i+1;
			adversairesEpHUD.Add(hud);
		}
		classementEpreuveHUD.SetActive(false);
		
		accueil.Play("START");
	}

	public void Restart(){
		Epreuves[currentEpreuveID].SetActive(false);
		currentEpreuveID = 2;
		LaunchEpreuve();
	}

	public void LaunchEpreuve(){
		classementGenHUD.SetActive(false);
		if(currentEpreuveID < Epreuves.Length){
			Epreuves[currentEpreuveID].SetActive(true);
			// The coroutine is started by name, so event N needs a method Epreuve_N; for example,
			// index 2 starts Epreuve_3.
			StartCoroutine("Epreuve_"+(currentEpreuveID+1));
		}
		else{
			//GAME OVER
		}
	}

	private void NextEpreuve(){
		Epreuves[currentEpreuveID].SetActive(false);
		currentEpreuveID++;
		ShowClassementEpreuve();
	}

	public void GoToGeneral(){
		classementEpreuveHUD.SetActive(false);
		ShowClassementGen();
	}

	public void ShowClassementGen(){
		// Sorts by descending points so that row 0 shows the leader. List.Sort is unstable, so
		// tied entries have no fixed order.
		classement.Sort(delegate (Adversaire x, Adversaire y) {
			return y.point.CompareTo(x.point);
		});
		for(int i=0; i<classement.Count; i++){
			adversairesGenHUD[i].nom.text = (i+1).ToString()+". "+classement[i].nom;
			adversairesGenHUD[i].score.text = classement[i].point.ToString()+" pts";
		}
		nextEpText.text = Epreuves[currentEpreuveID].titre;
		classementGenHUD.SetActive(true);
	}

	private void ShowClassementEpreuve(){
		// NextEpreuve has already advanced the index, hence the -1 to get the finished event's
		// title.
		currentEpText.text = Epreuves[currentEpreuveID-1].titre+" - Classement";
		int i = 0;
		foreach(KeyValuePair<int, string> pair in classementEpreuve){
			adversairesEpHUD[i].score.text = pair.Value;

			Adversaire adversaire = classement.Find(n => n.ID == pair.Key);
			adversairesEpHUD[i].nom.text = (i+1).ToString()+". "+adversaire.nom;
			// Entry i earns gold, silver or bronze points; for example, the first entry gets 8 and
			// the fourth gets nothing.
			switch(i){
				case 0 : adversaire.point += ptsOr; break;
				case 1 : adversaire.point += ptsArgent; break;
				case 2 : adversaire.point += ptsBronze; break;
			}
			i++;
		}
		classementEpreuve.Clear();
		classementEpreuveHUD.SetActive(true);
	}

#region E3
	IEnumerator Epreuve_3(){
		// Gravity is stronger during event 3; Fin_3 and OnDestroy set it back to -9.81.
		Physics.gravity = new Vector3(0, -25, 0);
		essaisRestants_3.text = currentSacsLances.ToString() + " / " + Sacs_3.Length.ToString();
		essaisRestants_3.gameObject.SetActive(false);
		readyText.text = "1er essai";
		yield return new WaitForSeconds(1);
		essaisRestants_3.gameObject.SetActive(true);
		SacDispo();
	}

	private void SacDispo(){
		// Once every bag has been thrown, there is none left to release.
		if(currentSacsLances == Sacs_3.Length)
			return;
		Sacs_3[currentSacsLances].useGravity = true;
	}

	private void Mordu(){
		Debug.LogError("tu as mordu la ligne");
	}
	
	public void Impact(){
		SacDispo();
	}
	
	private void Ready(){
		readyText.text = (currentSacsLances+1).ToString() + "e essai";
		HudEp3.Play("ESSAI");
	}

	private void Lancer(){
		currentSacsLances++;
		essaisRestants_3.text = currentSacsLances.ToString() + " / " + Sacs_3.Length.ToString();
		// Event 3 ends after nbSacs throws, and Fin_3 waits six seconds before scoring.
		if(currentSacsLances == nbSacs){
			StartCoroutine(Fin_3());
		}
	}
	
	private IEnumerator Fin_3(){
		yield return new WaitForSeconds(6f);
		// With two or more hits, the player (ID adversaires.Length) is inserted first and so ranks
		// first. Otherwise ID 0 does.
		if(currentSacsReussis > 1){
			classementEpreuve.Add(adversaires.Length, currentSacsReussis.ToString()+" cibles");
			classementEpreuve.Add(0, "1 cible");
		} else {
			classementEpreuve.Add(0, "1 cible");
			classementEpreuve.Add(adversaires.Length, currentSacsReussis.ToString()+" cible");
		}

		// Bags return to their Start positions in the order they were recorded, with gravity off
		// for the next run.
		int i=0;
		foreach(Rigidbody r in Sacs_3) {
			r.collider.isTrigger = false;
			r.useGravity = false;
			r.transform.position = initialPositionSacs[i];
			r.GetComponent<cyrodorVC_Gameplay_Launch>().Reset();
			i++;
		}
		currentSacsLances = 0;
		currentSacsReussis = 0;
		Physics.gravity = new Vector3(0, -9.81f, 0);
		NextEpreuve();
	}
	
	/// <summary>
	/// A hit counts toward the Fin_3 ranking and also releases the next bag through Impact.
	/// </summary>
	private void Reussi(){
		currentSacsReussis++;
		Debug.Log("reussis : "+currentSacsReussis);
		Impact();
	}
#endregion

#region E4
	IEnumerator Epreuve_4(){
		currentTime = 0;
		jauge_4.Show(false);
		Clock4.gameObject.SetActive(false);
		Class4.gameObject.SetActive(false);
		HudEp4.SetBool("WIN", false);
		HudEp4.SetBool("OVER", false);
		HudEp4.gameObject.SetActive(false);

		AttribuerCourse();

		yield return new WaitForSeconds(2);
		HudEp4.gameObject.SetActive(true);
		HudEp4.SetBool("LAUNCH", true);
	}

	private void AttribuerCourse(){
		// Working copy so opponents can be drawn without repeats. Each rider gets a distinct
		// controller and an opponent ID as its name, and Arrivee_4 later parses that name as the
		// key.
		List<Adversaire> adversairesRestants = new List<Adversaire>();
		foreach(Adversaire a in adversaires){
			adversairesRestants.Add(a);
		}
		foreach(Animator cAni in cavaliers_4){
			if(_courses.Count == 0){
				Debug.LogError("Il faut autant d'AnimatorController que d'adversaires");
			}
			// Controllers removed here are put back in Fin_4 so the next run can reassign them.
			int courseIndex = Random.Range(0,_courses.Count);
			cAni.runtimeAnimatorController = _courses[courseIndex];
			_courses.RemoveAt(courseIndex);

			int adversaireIndex = Random.Range(0, adversairesRestants.Count);
			cAni.name = adversairesRestants[adversaireIndex].ID.ToString();
			adversairesRestants.RemoveAt(adversaireIndex);
		}
	}

	/// <summary>
	/// The place is the number of riders further along x than the player's horse; Update shows
	/// pos+1, so two riders ahead gives third.
	/// </summary>
	private int TesterPosition(){
		List<GameObject> cavaliersDevant = new List<GameObject>();
		for(int i=0; i<cavaliers_4.Length; i++){
			if(cavaliers_4[i].transform.position.x > monCheval.transform.position.x)
				cavaliersDevant.Add(cavaliers_4[i].gameObject);
		}
		return cavaliersDevant.Count;
	}

	public void Go_4(){
		go4 = true;
		jauge_4.Show(true);
		Clock4.gameObject.SetActive(true);
		// The player is first shown as last, for example "4e / 4" with three opponents.
		Class4.text = (adversaires.Length+1).ToString()+"e / "+(adversaires.Length+1).ToString();
		Class4.gameObject.SetActive(true);
		StartCoroutine(Fin_4());
	}
	
	public void OnMidEnter_4(bool enter){
	}

	public void Arrivee_4(GameObject cheval){
		// The horse's name is its competitor ID, set in AttribuerCourse or Start, and the
		// formatted elapsed time is stored as its result.
		classementEpreuve.Add(int.Parse(cheval.name), TimeToString());
		Animator ani = cheval.GetComponent<Animator>();
		ani.SetBool("OVER", true);
		if(cheval == monCheval.gameObject){
			jauge_4.Show(false);
		}
		// Only the first arrival sets WIN on its own animator and OVER on the HUD; the HUD also
		// gets WIN when that arrival is the player.
		if(!firstArrived){
			firstArrived = true;
			ani.SetBool("WIN", true);
			HudEp4.SetBool("OVER", true);
			if(cheval == monCheval.gameObject){
				Debug.Log("victoiiiiire");
				HudEp4.SetBool("WIN", true);
			}
		}
	}

	private IEnumerator Fin_4(){
		// After six seconds the race stops, the controllers return to the pool, and the player and
		// the first rider are recorded before moving on.
		yield return new WaitForSeconds(6f);
		go4 = false;
		firstArrived = false;
		foreach(Animator a in cavaliers_4)
			_courses.Add(a.runtimeAnimatorController);
		Arrivee_4(monCheval.gameObject);
		Arrivee_4(cavaliers_4[0].gameObject);
		NextEpreuve();
	}
#endregion

	IEnumerator Epreuve_5(){
		choix.SetActive(false);
		yield return new WaitForSeconds(5f);
		choix.SetActive(true);
	}

	public void GoToMenu(){
		Debug.Log("Go back to main menu");
	}

	private void OnDestroy(){
		Physics.gravity = new Vector3(0, -9.81f, 0);
	}

	float currentTime = 0f;

	void Update(){
		if(go4){
			// This counts frames, not time, so the place label refreshes every 51 frames.
			comptTest++;
			if(comptTest > 50){
				int pos = TesterPosition();
				Class4.text = (pos+1).ToString() + "e / "+(adversaires.Length+1).ToString();
				comptTest = 0;
			}
			currentTime += Time.deltaTime * speedTime;
			Clock4.text = TimeToString();
			// Each left click during the race feeds the jauge.
			if(Input.GetMouseButtonDown(0)){
				jauge_4.Clic();
			}
		}
	}

	private string TimeToString(){
		Seconde = Mathf.FloorToInt(currentTime);
		// The second part is hundredths; for example, 12.345 gives Seconde 12, MicroSeconde 34 and
		// "12:34".
		MicroSeconde = Mathf.FloorToInt((currentTime-Seconde)*100);
		return string.Format("{0:00}:{1:00}",Seconde, MicroSeconde);

	}
}
