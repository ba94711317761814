/*
 * Runs an endless side-scrolling flight game. Tap and hold input drives the bird's Rigidbody2D,
 * and the camera follows it along a spline built from decor pieces. Eating fruit gives ammunition,
 * and ammunition dropped onto targets grows trees. Awake loads records and fills pools, then
 * starts Initialisation, which runs Accueil and then launches InitGame and the GenerateDecor loop.
 * Update steers gravity, camera and speed while gameLaunched is true. Falling out of view or
 * touching ground starts Restart, which saves records and loops back to Initialisation. Trigger
 * methods are reached by SendMessage from trigger components.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class cyrodor_EP05_GAMEPLAY : MonoBehaviour {

	/// <summary>
	/// Replaces Physics2D.gravity while this component is active; the previous value is kept in
	/// defaultGravite and restored in OnDisable.
	/// </summary>
	private Vector2 gravite = new Vector2(0, -9.81f);

	/// <summary>
	/// Applied on each tap after vertical velocity is zeroed, so every flap gives the same lift
	/// whatever the falling speed.
	/// </summary>
	private Vector2 forcePulse  = new Vector2(0, 60);

	/// <summary>
	/// Starting horizontal speed; the palier speeds are targets Update eases toward as distance
	/// passes 20, 50, 100 and 400.
	/// </summary>
	private Vector2 vitesseDefilement = new Vector2(1.5f, 0);
	private Vector2 vitessePalier1 = new Vector2(2f, 0);
	private Vector2 vitessePalier2 = new Vector2(2.5f, 0);
	private Vector2 vitessePalier3 = new Vector2(3f, 0);
	private Vector2 vitessePalier4 = new Vector2(3.5f, 0);

	private Vector2 defaultGravite;


	public Transform myCamTr;
	[HideInInspector]
	public Camera myCam;
	public float xOffset;
	/// <summary>
	/// Set in Accueil so the camera keeps its starting height relative to the spline while
	/// following it.
	/// </summary>
	private float yOffset;

	private float yInitial;

	private mtaSpline trajectoireCam;

	public Transform decor;

	public Transform BG;

	public Rigidbody2D oiseau;
	private Transform oiseauRotation;
	private Animator oiseauAnim;

	public Transform spawnPoint;


	public Transform rootMunitions;
	/// <summary>
	/// Raised by TriggerFruit, lowered by ClickOnChier, zeroed in Restart.
	/// </summary>
	private int nbMunitions;
	public GameObject munitionPrefab;

	/// <summary>
	/// Mirrors the hold input from MaintainOnFly.
	/// </summary>
	private bool isMaintained;
	/// <summary>
	/// Set once a hold has lasted over 0.5 s; the next tap then only ends the glide instead of
	/// flapping.
	/// </summary>
	private bool isReleased;

	/// <summary>
	/// Seconds the current hold has lasted; every MaintainOnFly call restarts it.
	/// </summary>
	private float delayMaintained;

	private int nbArbresPlantes;

	private float currentDistanceParcourue;

	/// <summary>
	/// SmoothDamp velocity shared by every MangerFruit run.
	/// </summary>
	private Vector3 velocity3 = Vector2.zero;

	private int poolMunitSize = 3;

	/// <summary>
	/// Fixed pool of poolMunitSize objects; ClickOnChier takes the first inactive one.
	/// </summary>
	private List<GameObject> munitionsPool = new List<GameObject>();

	private bool gameLaunched;

	private int nbTotalArbresAPlanter = 5;

	/// <summary>
	/// Seconds between decor pieces placed by GenerateDecor.
	/// </summary>
	private float spawnRate = 22;

	public GameObject[] decorPrefabs;
	/// <summary>
	/// Inactive pieces GenerateDecor can place; they move to decorCourant when placed and come back
	/// through BackToPool.
	/// </summary>
	private List<cyrodor_EP05_GP_BRIQUE_DECOR> decorPool = new List<cyrodor_EP05_GP_BRIQUE_DECOR>();

	public cyrodor_EP05_GP_BRIQUE_DECOR initialDecor;
	/// <summary>
	/// Placed pieces in placement order; the last entry's fin is where the next piece's debut is
	/// aligned.
	/// </summary>
	private List<cyrodor_EP05_GP_BRIQUE_DECOR> decorCourant = new List<cyrodor_EP05_GP_BRIQUE_DECOR>();

	public Transform elementsDefaultRoot;

	public GameObject[] arbresPrefabs;
	/// <summary>
	/// Shared with decor pieces, which take trees from the front and add them back in ResetArbres.
	/// </summary>
	public List<GameObject> arbresPool = new List<GameObject>();

	/// <summary>
	/// Split evenly across arbresPrefabs with rounding: 15 over 2 prefabs gives RoundToInt(7.5) = 8
	/// each, 16 trees in all.
	/// </summary>
	private int poolArbresSize = 15;

	public GameObject inGameHUD_root;

	public GameObject accueil_root;
	public GameObject[] accueilTextes;

	/// <summary>
	/// Cleared in InitGame, so Accueil shows the intro texts only before the first round.
	/// </summary>
	private bool isFirst = true;

	public Text textMunitions;
	public Text textArbres;
	public Text textDistance;
	public Text recordArbres;
	public Text recordM;

	private bool isDebug = false;

	public cyrodorFMODOneShot audioMange;
	public cyrodorFMODOneShot audioChie;
	public cyrodorFMODOneShot audioPousse;
	public cyrodorFMODOneShot audioMeurt;
	public cyrodorFMODEventPlayer audioPlonge;
	/// <summary>
	/// Dive sound parameter kept in 0..1; it rises during a glide and falls three times as fast
	/// otherwise.
	/// </summary>
	private float tPlonge;

	public Animator Episode;

	private mtaPlayerData _PlayerData;
	
	private int recordMValue;
	
	private int recordArbresValue;


	void Awake()
	{
		// Records are stored in game data slot 0 as distance$trees; an empty value means no record
		// yet.
		_PlayerData = mtaSingleton < mtaGameManager > .Instance.GetPlayerData();
		if (_PlayerData != null)
		{
			
			string dataGame = _PlayerData.GetGameData(0);
			if (string.IsNullOrEmpty(dataGame))
			{
				recordMValue 	= 0;
				recordArbresValue 	= 0;
			}
			else
			{
				string[] recordsData = dataGame.Split('$');
				recordMValue 	= int.Parse(recordsData[0]);
				recordArbresValue 	= int.Parse(recordsData[1]);
			}
		}
		mtaSingleton<mtaLevelLoader>.Instance.Sync_LoadLevelAdditive("META_HUD");

		myCam = myCamTr.camera;

		// The camera stays xOffset ahead of the bird; its height here becomes yInitial, the
		// fallback when the spline gives no height.
		myCamTr.position = new Vector3(oiseau.transform.position.x + xOffset, myCamTr.position.y, myCamTr.position.z);
		yInitial = myCamTr.position.y;
		oiseauRotation = oiseau.transform;

		oiseauAnim = oiseau.transform.GetChild(0).GetComponent<Animator>();

		defaultGravite = Physics2D.gravity;
		Physics2D.gravity = gravite;

		for(int i = 0; i < accueilTextes.Length; i++) accueilTextes[i].SetActive(false);

		// initialDecor goes first so the first generated piece has a fin to attach to.
		decorCourant.Add(initialDecor);

		int countIndice = 1;
		foreach(GameObject decorObject in decorPrefabs)
		{
			// One pooled, inactive instance per decor prefab, parented under decor until
			// GenerateDecor places it.
			GameObject tmpDecorPoolObject = Instantiate(decorObject) as GameObject;
			tmpDecorPoolObject.name = "DECOR_MORCEAU_" + countIndice;
			tmpDecorPoolObject.transform.parent = decor;
			tmpDecorPoolObject.transform.localPosition = Vector3.zero;

			tmpDecorPoolObject.SetActive(false);
			decorPool.Add(tmpDecorPoolObject.GetComponent<cyrodor_EP05_GP_BRIQUE_DECOR>());
			countIndice++;
		}

		foreach(GameObject arbrePrefab in arbresPrefabs)
		{
			for(int i = 0; i < Mathf.RoundToInt((float)poolArbresSize / (float)arbresPrefabs.Length); i++)
			{
				GameObject tmpArbrePoolObject = Instantiate(arbrePrefab) as GameObject;
				tmpArbrePoolObject.transform.parent = elementsDefaultRoot;

				tmpArbrePoolObject.SetActive(false);
				arbresPool.Add(tmpArbrePoolObject);
			}
		}

		// Kept hidden until Accueil has positioned it.
		oiseau.gameObject.SetActive(false);

		for(int i = 0; i < poolMunitSize; i++)
		{
			GameObject munition = (GameObject)Instantiate(munitionPrefab);
			munition.transform.parent = rootMunitions;
			munition.transform.localPosition = Vector3.zero;
			munitionsPool.Add(munition);
			munition.SetActive(false);
		}

		StartCoroutine(Initialisation());
	}

	/// <summary>
	/// Starts one round: intro and reset, a 1.5 s pause, then launch. GenerateDecor is started by
	/// name so Restart can stop it by name.
	/// </summary>
	IEnumerator Initialisation()
	{
		yield return StartCoroutine(Accueil());
		yield return new WaitForSeconds(1.5f);

		StartCoroutine(InitGame());
		StartCoroutine("GenerateDecor");
	}

	IEnumerator InitGame()
	{
		// Set before GenerateDecor starts, because that loop exits at once while gameLaunched is
		// false.
		gameLaunched = true;
		
		oiseau.isKinematic = false;
		oiseau.velocity = vitesseDefilement;
		isFirst = false;

		yield return null;
	}

	void Update()
	{
		if(gameLaunched)
		{
			float rotationSpeed = 1.3f;

			// A fast fall without a hold gets almost no gravity (a slow dive). A hold over 0.5 s
			// glides at gravity scale 0.3. Other cases use 0.1. During the first 0.5 s of a hold
			// the previous scale is kept.
			if(oiseau.velocity.y < -0.25f && !isMaintained)
			{
				oiseau.gravityScale = 0.005f;
				tPlonge = Mathf.Clamp01(tPlonge - Time.deltaTime * 3.0f);
			}
			else if(isMaintained)
			{
				delayMaintained += Time.deltaTime;

				if(delayMaintained > 0.5f)
				{
					tPlonge = Mathf.Clamp01(tPlonge + Time.deltaTime);

					isReleased = true;
					oiseau.gravityScale = 0.3f;
					oiseauAnim.SetBool("Maint", true);
				}
			}
			else
			{
				oiseau.gravityScale = 0.1f;
				tPlonge = Mathf.Clamp01(tPlonge - Time.deltaTime * 3.0f);

			}

			audioPlonge._FirstVariableValue	= tPlonge;
			// Turns the bird gradually toward its flight direction instead of snapping to it.
			oiseauRotation.rotation = Quaternion.Lerp(oiseauRotation.rotation, Quaternion.FromToRotation(Vector3.right, oiseau.velocity), Time.deltaTime * rotationSpeed);

			// A spline result of -1 is taken as no height, and the camera falls back to yInitial.
			float yTR = trajectoireCam.GetYSpline(oiseau.transform.position.x + xOffset);
			yTR = yTR == -1 ? yInitial : yTR;

			myCamTr.position = new Vector3(oiseau.transform.position.x + xOffset, yTR + yOffset, myCamTr.position.z);
			
			// Leaving the view above or below ends the round. Only the first Restart call
			// proceeds, since Restart clears gameLaunched before its first yield.
			Vector3 viewPos = myCam.WorldToViewportPoint(oiseau.transform.position);
			if(viewPos.y < 0 || viewPos.y > 1)
			{
				StartCoroutine(Restart(viewPos.y < 0));
			}

			// Distance grows by speed times elapsed time: at 1.5 horizontal speed, 1.5 per second.
			currentDistanceParcourue += (Time.deltaTime * oiseau.velocity.x);
			ActualiserDistance();

			// Past each distance step, velocity eases toward 2, 2.5, 3 or 3.5 horizontally.
			// Because the targets have zero y, the Lerp also pulls vertical speed toward zero each
			// frame.
			if(currentDistanceParcourue > 400)
				oiseau.velocity = Vector3.Lerp(oiseau.velocity, vitessePalier4, Time.deltaTime);
			else if( currentDistanceParcourue > 100)
				oiseau.velocity = Vector3.Lerp(oiseau.velocity, vitessePalier3, Time.deltaTime);
			else if( currentDistanceParcourue > 50)
				oiseau.velocity = Vector3.Lerp(oiseau.velocity, vitessePalier2, Time.deltaTime);
			else if( currentDistanceParcourue > 20)
				oiseau.velocity = Vector3.Lerp(oiseau.velocity, vitessePalier1, Time.deltaTime);
		}
	}

	void OnDrawGizmos()
	{
		if (trajectoireCam != null)
		{
			trajectoireCam.GizmoDraw();
		}
	}

	IEnumerator Restart(bool bottom)
	{
		if(!gameLaunched) yield break;

		gameLaunched = false;
		// The round's decor generator ends here, so the next round runs only its own.
		StopCoroutine("GenerateDecor");

		audioMeurt.cyrodor_PlayOneShotAudio();
		audioPlonge._FirstVariableValue = 0.0f;

		oiseauAnim.SetBool("DEAD", true);
		oiseau.velocity = Vector2.zero;
		// From the bottom the bird bounces up with force 325 and spins one way; from the top it is
		// pushed down by 40 and spins the other; gravity scale 2 then drops it.
		Vector2 force = bottom ? Vector2.up * 325 : Vector2.up * -40;
		oiseau.AddForce(force);
		float torque = bottom ? -2 : 4;
		oiseau.AddTorque(torque);
		oiseau.gravityScale = 2;

		isMaintained = false;
		delayMaintained = 0;
		isReleased = false;
		// Saved only when both distance and trees reach the stored values: with a record of 120$3,
		// a round of 150 m and 2 trees is not saved.
		if(_PlayerData != null  && recordArbresValue <= nbArbresPlantes && recordMValue <= Mathf.FloorToInt(currentDistanceParcourue))
		{
			_PlayerData.SetGameData(0, Mathf.FloorToInt(currentDistanceParcourue).ToString() + "$" + nbArbresPlantes.ToString());
			recordMValue = Mathf.FloorToInt(currentDistanceParcourue);
			recordArbresValue = nbArbresPlantes;
		}

		yield return new WaitForSeconds(2.0f);

		// Counters reset only after the 2 s death animation, so the HUD still shows the final
		// score meanwhile.
		nbMunitions = 0;
		nbArbresPlantes = 0;
		ActualiserArbresPlantes();

		currentDistanceParcourue = 0;

		yield return new WaitForSeconds(1.5f);

		// Loops back to a new round; isFirst is now false, so Accueil skips the intro texts.
		StartCoroutine(Initialisation());
	}

	/// <summary>
	/// Reached by SendMessage with the fruit trigger's GameObject; it adds one ammunition.
	/// </summary>
	void TriggerFruit(GameObject fruit)
	{
		audioMange.cyrodor_PlayOneShotAudio();

		Animator animF = fruit.GetComponent<Animator>();
		if(animF)
			animF.Play("MANGER");

		nbMunitions ++;
		ActualiserMunitions();
	}

	#region TRIGGERS_ET_COLLISIONS

	/// <summary>
	/// Shrinks the fruit a little each frame until Unity's approximate Vector3 equality treats its
	/// scale as zero.
	/// </summary>
	IEnumerator MangerFruit(GameObject fruit)
	{
		audioMange.cyrodor_PlayOneShotAudio();

		while(fruit.transform.localScale != Vector3.zero)
		{
			Vector3 currentScale = Vector3.SmoothDamp(fruit.transform.localScale, Vector3.zero, ref velocity3, Time.deltaTime * 3.0f);
			fruit.transform.localScale = currentScale;
			yield return null;
		}
	}

	void TriggerSol(GameObject sol)
	{
		// The collider that hit the ground is read from the trigger's otherTrigger, set just
		// before SendMessage.
		GameObject obj = sol.GetComponent<cyrodorVC_Gameplay_Trigger2D>().otherTrigger;
		if(obj.CompareTag("Crotte"))
		{
			// A dropping is deactivated and put back at its parent's origin so ClickOnChier can
			// reuse it.
			obj.SetActive(false);
			obj.transform.localPosition = Vector3.zero;
			sol.GetComponentInParent<cyrodor_EP05_GP_BRIQUE_DECOR>().FailCrotteSol(sol.GetComponent<cyrodorVC_Gameplay_Trigger2D>());
		}
		else if(obj.CompareTag("Player"))
		{
			// The bird touching ground counts as a bottom death.
			StartCoroutine(Restart(true));
		}
	}

	void TriggerCible(GameObject cible)
	{
		// The dropping that hit the target is sent back to the ammunition pool the same way as in
		// TriggerSol.
		GameObject obj = cible.GetComponent<cyrodorVC_Gameplay_Trigger2D>().otherTrigger;
		obj.SetActive(false);
		obj.transform.localPosition = Vector3.zero;

		audioPousse.cyrodor_PlayOneShotAudio();

		cible.GetComponentInParent<cyrodor_EP05_GP_BRIQUE_DECOR>().FairePousserArbre(cible.transform);
		nbArbresPlantes ++;
		ActualiserArbresPlantes();
	}

	#endregion

	/// <summary>
	/// Until the round ends, each tick places a random pooled piece after the last placed one. When
	/// the pool is empty, that tick places nothing and waits again.
	/// </summary>
	IEnumerator GenerateDecor()
	{
		while(gameLaunched)
		{
			if(decorPool.Count != 0)
			{
				int briqueIndex = Random.Range(0, decorPool.Count);
				cyrodor_EP05_GP_BRIQUE_DECOR myBrique = decorPool[briqueIndex];
				decorCourant.Add(myBrique);
				decorPool.RemoveAt(briqueIndex);

				// Count - 2 is the piece placed before this one, since this one was just added;
				// the piece is moved by that piece's fin minus its own debut.
				Vector3 transl = -myBrique.debut.position + decorCourant[decorCourant.Count - 2].fin.position;
				
				myBrique.transform.Translate(transl);

				// Init activates the piece, places its trees and adds its path points to the
				// camera spline.
				myBrique.Init(this);
			}
			// GENERER DU DECOR TOUTES LES spawnRate SECONDES

			yield return new WaitForSeconds(spawnRate);
		}
		yield return null;
	}

	/// <summary>
	/// Called by a piece's Reset after it has scrolled off the left edge.
	/// </summary>
	public void BackToPool(cyrodor_EP05_GP_BRIQUE_DECOR brique)
	{
		decorCourant.Remove(brique);
		decorPool.Add(brique);
	}

	public void AddTrajectoirePoints(List<Vector3> points)
	{
		foreach(Vector3 point in points)
		{
			// The spline is rebuilt in each Accueil, so only points added during the current round
			// are kept.
			trajectoireCam.AddSplinePoint(point);
		}
	}

	/// <summary>
	/// Needs a running round and ammunition. It pushes the first inactive pooled dropping backward
	/// with five times the bird's velocity reversed; if all are active, nothing is spent.
	/// </summary>
	public void ClickOnChier()
	{
		if(!gameLaunched) return;

		if(nbMunitions == 0) return;

		foreach(GameObject mObj in munitionsPool)
		{
			if(!mObj.activeSelf)
			{

				audioChie.cyrodor_PlayOneShotAudio();

				mObj.SetActive(true);

				mObj.rigidbody2D.AddForce(-oiseau.velocity * 5);

				nbMunitions --;
				ActualiserMunitions();

				return;
			}
		}
	}

	/// <summary>
	/// A tap either ends a glide started by a long hold, without flapping, or flaps with the App
	/// animation flag.
	/// </summary>
	public void ClickOnFly()
	{
		if(!gameLaunched) return;

		if(isReleased)
		{
			isReleased = false;
			oiseauAnim.SetBool("Maint", false);
		}
		else
		{
			oiseau.velocity = new Vector2(oiseau.velocity.x, 0);
			oiseau.AddForce(forcePulse);

			oiseauAnim.SetBool("App", true);
		}
	}

	/// <summary>
	/// Called on press and release; each call restarts the 0.5 s hold timer that Update checks.
	/// </summary>
	public void MaintainOnFly(bool down)
	{
		if(!gameLaunched) return;

		delayMaintained = 0;
		isMaintained = down;
	}

	public void ResetApp()
	{
		// Clears the App flag that each flap sets.
		oiseauAnim.SetBool("App", false);
	}

	public void ClickOnMunitions()
	{

	}

	#region MAJ_UI

	void ActualiserArbresPlantes()
	{
		textArbres.text = "X " + nbArbresPlantes.ToString();
		
	}

	void ActualiserMunitions()
	{
		textMunitions.text = "X " + nbMunitions.ToString();
		
	}

	void ActualiserDistance()
	{
		textDistance.text = Mathf.FloorToInt(currentDistanceParcourue).ToString() + " m";
	}

	#endregion

	/// <summary>
	/// Resets the scene between rounds: bird frozen and moved to spawnPoint, intro texts shown 2.7
	/// s each on the first round only, placed pieces reset, spline rebuilt, camera and record texts
	/// restored.
	/// </summary>
	IEnumerator Accueil()
	{
		ActualiserDistance();

		oiseauAnim.SetBool("DEAD", false);

		inGameHUD_root.SetActive(false);
		oiseau.isKinematic = true;

		if(!isDebug && isFirst)
		{
			GameObject previous = null;
			foreach(GameObject texte in accueilTextes)
			{
				if(previous) previous.SetActive(false);
				texte.SetActive(true);
				previous = texte;
				yield return new WaitForSeconds(2.7f);
			}
			previous.SetActive(false);
		}

		accueil_root.SetActive(false);
		yield return new WaitForSeconds(2.0f);
		oiseauAnim.Play("BIRD_INTRO");
		yield return new WaitForSeconds(0.2f);

		oiseau.transform.position = spawnPoint.position;
		oiseau.angularVelocity = 0;
		oiseauRotation.rotation = Quaternion.identity;

		// Iterates a copy because a piece's Reset can call BackToPool, which removes it from
		// decorCourant.
		List<cyrodor_EP05_GP_BRIQUE_DECOR> decorCopie	= new List<cyrodor_EP05_GP_BRIQUE_DECOR>(decorCourant);
		for(int i = 0; i < decorCopie.Count; i++)
		{
			decorCopie[i].Reset();
		}

		trajectoireCam	= new mtaSpline(10);

		// Refills the new spline with initialDecor's path points and links its triggers to this
		// manager.
		initialDecor.Init(this);

		myCamTr.position = new Vector3(oiseau.transform.position.x + xOffset, yInitial, myCamTr.position.z);
		// Makes the camera height equal yInitial at this point once Update adds yOffset back to
		// the spline height.
		yOffset = myCamTr.position.y - trajectoireCam.GetYSpline(myCamTr.position.x);

		oiseauAnim.SetBool("Maint", false);
		oiseauAnim.SetBool("App", false);

		oiseau.gameObject.SetActive(true);
		oiseau.velocity = Vector2.zero;

		// A record of zero shows as a dash.
		recordM.text = recordMValue > 0 ? recordMValue.ToString() + " m" : " - ";
		recordArbres.text = recordArbresValue > 0  ? "X " + recordArbresValue.ToString() : " - ";

		textMunitions.text = "X " + nbMunitions.ToString();

		inGameHUD_root.SetActive(true);
	}

	void OnDisable()
	{
		// Physics2D.gravity is global, so it is restored when this component stops; stopping all
		// coroutines also ends GenerateDecor.
		Physics2D.gravity = defaultGravite;

		StopAllCoroutines();
	}
}
