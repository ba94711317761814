/*
 * Runs a six-step scene. currentState indexes lStates, LateUpdate handles input and animation for
 * the current step, and NextState moves to the next entry. For each value that differs between the
 * two entries, NextState starts a sea-level or thermometer coroutine. Most steps use the field t
 * as a clip time that grows while the player acts, and passing 0.98 advances the step. Each step
 * can show a tutorial after a delay until hTutoUseless marks its action done. A pool of hot-air
 * puffs launches in step 3, and CheckNuagesPlaces sweeps raycasts under the clouds to set
 * positionFuite, which the puffs read when they relaunch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class mta_EP03_P08_GAMEPLAY : MonoBehaviour 
{
	private int currentState;

	public Transform globe;
	public Transform mer;
	public Transform continent;
	public Animator continentAnim;
	public Transform soleil;
	public Animator soleilAnim;
	public Transform ilot;
	public Animator banquiseAnim;
	
	public GameObject[] nuages;
	
	public GameObject drapeau;
	
	public Transform temperature;
	
	
	private bool isDamping;
	
	public AnimationCurve smoothDampCurve;
	
	public Transform finalRotation;
	public Transform leftLimit;
	public Transform rightLimit;
	
	private bool nuagesPlaces;
	
	private List<State> lStates = new List<State>();
	
	/// <summary>
	/// Angle in degrees within which the continent or islet counts as facing the sun.
	/// </summary>
	private float seuilFrontOfSun = 6f;
	/// <summary>
	/// Degrees turned per frame while an arrow key is held.
	/// </summary>
	private float force = 0.5f;
	
	/// <summary>
	/// Euler z bounds for the globe. A step landing strictly between them triggers a damped bounce
	/// instead of a turn, so free rotation stays on the arc through 0.
	/// </summary>
	private float minRotate = 60;
	private float maxRotate = 331;
	/// <summary>
	/// Bounce amplitude in degrees, and the duration in seconds of each of its two halves.
	/// </summary>
	private float seuilDamp = 3.5f;
	private float timeDamp = 0.5f;
	
	private bool firstTimeInState = true;
	
	public GameObject[] tTutoriels;
	private bool gestionTutoLaunch = false;
	private IEnumerator tutoRoutine;
	/// <summary>
	/// Per tutorial index, true once the player has done what that tutorial shows; GestionTuto then
	/// hides it.
	/// </summary>
	private Dictionary<int, bool> hTutoUseless = new Dictionary<int, bool>();
	private float rotationTuto1 = 0;
	
	/// <summary>
	/// Sampling step of the cloud sweep, as a fraction of the span between the limits.
	/// </summary>
	private float pas = 0.05f;
	
	/// <summary>
	/// Shared clip time for the melt animations; NextState resets it to 0.
	/// </summary>
	private float t = 0;
	
	private float constTInitEauDouce = 0.3f;
	private float tInitEauDouce;
	
	public enum Interaction
	{
		Gyro,
		DragDrop,
		None,
	}

	public enum StateID
	{
		firstState,
		secondState,
		lastState
	}
		
	public class State
	{
		public StateID ID;
		public float hauteurMer;
		public float temperature;
		public Interaction interaction;

		public State(StateID st, float hM, float tp, Interaction i)
		{
			ID = st;
			hauteurMer = hM;
			temperature = tp;
			interaction = i;
		}
	}

	//PoolsValues
	static int totalAirsChauds = 3;
	public GameObject prefabAirChaud;
	public Transform parentAirChaud;
	
	public Transform[] reperesAirChaud;
	public Vector3 positionFuite;
	
	public Animator Episode;
	
	List<mta_EP03_P08_AIR_CHAUD> lAirsChauds = new List<mta_EP03_P08_AIR_CHAUD>(totalAirsChauds);

	void Start()
	{
		tInitEauDouce = constTInitEauDouce;
		
		// Every tutorial starts hidden and not yet dismissed, keyed by its array index.
		for(int i = 0; i < tTutoriels.Length; i++)
		{
			hTutoUseless.Add(i, false);
			tTutoriels[i].SetActive(false);
		}
		
		
		// Only differences between neighbouring entries matter: 0 to 1 raises the temperature, 1
		// to 2, 2 to 3 and 4 to 5 raise the sea, and 3 to 4 raises the temperature again.
		State s0 = new State(StateID.firstState, 0.0f, 0.6f, Interaction.Gyro);
		lStates.Add(s0);
		
		State s1 = new State(StateID.secondState, 0.00f, 0.85f, Interaction.Gyro);
		lStates.Add(s1);
		
		State s2 = new State(StateID.secondState, 0.46f, 0.85f, Interaction.Gyro);
		lStates.Add(s2);
		
		State s3 = new State(StateID.secondState, 0.56f, 0.85f, Interaction.Gyro);
		lStates.Add(s3);
		
		State s4 = new State(StateID.secondState, 0.56f, 1.1f, Interaction.Gyro);
		lStates.Add(s4);
		
		State s5 = new State(StateID.secondState, 0.76f, 1.1f, Interaction.Gyro);
		lStates.Add(s5);
		
		InitializePool();
		positionFuite = Vector3.zero;
	}

	void LateUpdate()
	{
		if(currentState == 0 || currentState == 1)
		{
			// gestionTutoLaunch keeps the tutorial coroutine from starting again on every frame.
			if(!gestionTutoLaunch)
			{
				StartCoroutine( tutoRoutine = GestionTuto(0, 5f ) );
			}
			
			if(Input.GetKey(KeyCode.LeftArrow))
			{
				RotatePlanet(+1);
			}
			else if(Input.GetKey(KeyCode.RightArrow))
			{
				RotatePlanet(-1);
			}

			// Compares the continent's up axis with the direction to the sun. In step 0, the first
			// alignment moves straight to step 1, which resets t. The melt then plays while the
			// continent stays facing the sun, taking about 3.3 seconds at 0.3 per second.
			if(Vector3.Angle(continent.up, -continent.position + soleil.position)  < seuilFrontOfSun)
			{
				if(currentState == 0)
				{
					NextState();
				}
				
				soleilAnim.SetBool("Is_HIGHLIGHT", true);
				Debug.Log("La couche de neige : 'Je fonndss!!' ");
				continentAnim.enabled = true;
				continentAnim.Play(Animator.StringToHash( mtaHelpers.strAnimBaseLayer + "FONTE"), 0, t );
				t += Time.deltaTime * .3f;
			}
			
			else if(Vector3.Angle(ilot.up, -ilot.position + soleil.position)  < seuilFrontOfSun)
			{
				Debug.Log("Ilot anim fail");
			}
			
			else
			{
				continentAnim.enabled = false;
				soleilAnim.SetBool("Is_HIGHLIGHT", false);
			}
			
			// Past 0.98 the melt is complete; in step 1 this leads to step 2.
			if(t > .98f)
			{
				NextState();
			}
		}
		
		else if(currentState == 2)
		{
			if(!gestionTutoLaunch)
			{
				StartCoroutine( tutoRoutine = GestionTuto(1, 5f ) );
			}
			
			// Left rewinds the COULE clip at 0.15 per second; right advances it at 0.25 per
			// second, capped at 0.95. Each frame plays the time from before the change. Starting
			// from 0.3, holding right reaches 0.9 after about 2.4 seconds.
			if(Input.GetKey(KeyCode.LeftArrow))
			{
				continentAnim.enabled = true;
				continentAnim.Play(Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "COULE"), 0, tInitEauDouce);
				tInitEauDouce -= Time.deltaTime * .15f;
				tInitEauDouce = Mathf.Clamp01(tInitEauDouce);
			}
			
			else if(Input.GetKey(KeyCode.RightArrow))
			{
				continentAnim.enabled = true;
				continentAnim.Play(Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "COULE"), 0, tInitEauDouce);
				tInitEauDouce += Time.deltaTime * .25f;
				tInitEauDouce = Mathf.Clamp(tInitEauDouce, 0f, 0.95f);
			}
			
			else
			{
				continentAnim.enabled = false;
			}
			
			// Moving the clip more than 0.10 from its start dismisses tutorial 1.
			if(Mathf.Abs(constTInitEauDouce - tInitEauDouce) > 0.10f)
			{
				hTutoUseless[1] = true;
			}
			
			// Alignment starts on the first frame of the step only, and the ice-melt check below
			// is skipped on that frame.
			if(firstTimeInState)
			{
				StartCoroutine( AlignPlanet() );
				firstTimeInState = false;
			}
			
			else if(tInitEauDouce > .9f )
			{
				// The ice melt advances only while the clip is held past 0.9.
				Debug.Log("Banquise : 'Moi aussi je fonndss!!' ");
				banquiseAnim.enabled = true;
				banquiseAnim.Play(Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "FONTE_1"), 0, t );
				t += Time.deltaTime * .3f;
			}
			
			else
			{
				banquiseAnim.enabled = false;
			}

			if(t > .98f)
			{
				NextState();
			}
		}

		
		else if(currentState == 3)
		{
			if(!gestionTutoLaunch)
			{
				StartCoroutine( tutoRoutine = GestionTuto(2, 5f ) );
			}
			
			foreach(GameObject nuage in nuages)
			{
				Animator animN = nuage.GetComponent<Animator>();
				animN.SetBool("Obtain", true);
			}
			
			if(firstTimeInState)
			{
				firstTimeInState = false;
				// Started by name, so the string form of StopCoroutine in step 4 can stop it.
				StartCoroutine("LaunchPool");
			}
			
			// Set by CheckNuagesPlaces when a sweep finds no gap.
			if(nuagesPlaces)
			{
				NextState();
			}
		}
		
		else if(currentState == 4)
		{
			banquiseAnim.enabled = true;
			banquiseAnim.Play(Animator.StringToHash(mtaHelpers.strAnimBaseLayer + "FONTE_2"), 0, t );
			t += Time.deltaTime * .3f;
			
			// Called every frame in this state; puffs not yet launched stay in the pool.
			StopCoroutine("LaunchPool");
			DestroyPool();
			
			if(t > .98f)
			{
				NextState();
			}
		}
		
		else if(currentState == 5)
		{
			if(!gestionTutoLaunch)
			{
				StartCoroutine( tutoRoutine = GestionTuto(3, 5f ) );
			}
			
			if(drapeau)
			{
				Animator anim = drapeau.GetComponent<Animator>();
				anim.SetBool("Obtain", true);
			}
			
			if(drapeau.GetComponent<mtaVC_Gameplay_DragDrop>().isWell)
			{
				StartCoroutine( FinishGame() );
			}
		
		}
	}
	
	IEnumerator FinishGame()
	{
		yield return new WaitForSeconds(1.5f);
		Episode.SetBool("ON_NEXT", true);
	}
	
	void RotatePlanet(float sens)
	{
		// A step landing strictly between minRotate and maxRotate starts a bounce instead of a
		// turn. For example, at z 59.8 with sens +1 the step reaches 60.3, so the globe bounces.
		if(!isDamping)
		{
			if(globe.rotation.eulerAngles.z + force * sens > minRotate)
			{
				if(globe.rotation.eulerAngles.z + force * sens < maxRotate)
				{
					isDamping = true;
					StartCoroutine(DampRotation(sens));
				}
			}
		}
		
		// Checked again because a bounce started just above sets isDamping, so the globe does not
		// turn on that frame.
		if(!isDamping)
		{
			globe.Rotate(globe.forward, force * sens, Space.World);
			rotationTuto1 += force * sens;
			// More than 10 summed degrees, which is 20 frames of turning at 0.5, dismisses
			// tutorial 0.
			if(Mathf.Abs(rotationTuto1) > 10f)
			{
				hTutoUseless[0] = true;
			}
		}
		
	}
	
	IEnumerator AlignPlanet()
	{
		// Unity's quaternion equality is approximate, so the loop ends once the globe is close to
		// the target.
		while(globe.rotation != finalRotation.rotation)
		{
			globe.rotation = Quaternion.Lerp(globe.rotation, finalRotation.rotation, Time.deltaTime * 2f/3f);
			yield return null;
		}
	}

	IEnumerator DampRotation(float sens)
	{
		// This local t is separate from the field t used by the melt clips.
		float t = 0;
		float initialX = globe.rotation.eulerAngles.x;
		float initialY = globe.rotation.eulerAngles.y;
		float initialZ = globe.rotation.eulerAngles.z;
		
		// Pushes z away from its start in the sens direction by the curve value times seuilDamp,
		// then plays the curve backwards. Each half takes about timeDamp seconds, and isDamping is
		// cleared only at the end.
		while(t < 1)
		{
			Vector3 rot = new Vector3(initialX, initialY, initialZ + sens * smoothDampCurve.Evaluate(t) * seuilDamp );
			globe.eulerAngles = rot;
			t += Time.deltaTime / timeDamp;
			yield return null;
		}

		while(t > 0)
		{
			Vector3 rot = new Vector3(initialX, initialY, initialZ + sens * smoothDampCurve.Evaluate(t) * seuilDamp );
			globe.eulerAngles = rot;
			
			t -= Time.deltaTime / timeDamp;
			yield return null;
		}
		isDamping = false;
	}
	
	void NextState() //Tous les trucs a lancer pour passer a l'etat suivant
	{
		// With six entries, step 5 is final, and further calls do nothing.
		if(lStates.Count - 1 == currentState)
		{
			return;
		}
		
		t = 0;
		
		State current = lStates[currentState];
		State next = lStates[currentState + 1];
		
		// The running tutorial is stopped and hidden, and the flag cleared, so the next state can
		// start its own tutorial.
		if(tutoRoutine != null) StopCoroutine(tutoRoutine);
		foreach(GameObject tuto in tTutoriels) tuto.SetActive(false);
		gestionTutoLaunch = false;
		
		// Only values that change between the two entries start a coroutine.
		if(current.interaction != next.interaction)
		{
			ChangeInteractionMode(next.interaction);
		}
		if(current.hauteurMer != next.hauteurMer)
		{
			StartCoroutine(MonteeEaux(next.hauteurMer));
		}
		if(current.temperature != next.temperature)
		{
			StartCoroutine(MonteeTemperature(next.temperature));
		}
		
		currentState++;
		firstTimeInState = true;
		
	}

	IEnumerator MonteeEaux(float newH)
	{
		float compte = 0;
		Vector3 from = mer.position;
		// The target height is local while motion is applied in world space from the current
		// position; for example from y 0 to 0.46 gives deltaH 0.46.
		float deltaH = newH - mer.localPosition.y;
		while(compte < 1)
		{
			// Takes about 1.5 seconds; the curve gives the eased fraction of deltaH.
			compte += Time.deltaTime * 2f / 3f;
			mer.position = new Vector3(from.x, from.y + smoothDampCurve.Evaluate(compte) * deltaH , from.z);
			yield return null;
		}
	}
	
	IEnumerator MonteeTemperature(float newT)
	{
		float compte = 0;
		Vector3 from = temperature.localScale;
		Vector3 to = new Vector3(1, newT, 1);
		while(compte < 1)
		{
			// Runs for about one second; Lerp clamps its factor, so the final scale is exactly (1,
			// newT, 1).
			compte += Time.deltaTime;
			temperature.localScale = Vector3.Lerp(from, to, compte);
			yield return null;
		}
	}

	void ChangeInteractionMode(Interaction i)
	{
		
	}

	public void Interactions(GameObject objet)
	{
		// The flag dismisses tutorial 3, and any cloud dismisses tutorial 2 and starts a new
		// sweep.
		if(objet == drapeau)
		{
			hTutoUseless[3] = true;
		}
		else
		{
			foreach(GameObject cloud in nuages)
			{
				if(cloud == objet)
				{
					hTutoUseless[2] = true;
					StartCoroutine(CheckNuagesPlaces());
				}
			}
		}
		
	}
	
	IEnumerator CheckNuagesPlaces()
	{
		bool etanche = true;
		
		Vector3 startPosition = rightLimit.position;
		Vector3 translation = leftLimit.localPosition - rightLimit.localPosition;
		
		float delta = pas;
		
		// Puffs drop their pinned gap before the new sweep picks a new one.
		ResetAirChaud();
		
		// Casts one raycast per frame, 25 units up against layer mask 256, starting at the right
		// limit and moving along x by one twentieth of the span. Because delta starts at pas, this
		// gives about 20 samples.
		while(etanche && delta <= 1f)
		{
			if( !Physics.Raycast(startPosition, Vector3.up, 25f, 256))
			{
				etanche = false;
			}
			startPosition += new Vector3(translation.x * pas, 0, 0);
			delta+=pas;
			yield return null;
		}

		// startPosition has already moved one step past the miss, so backing off 1.2 steps puts
		// the gap 0.2 step short of the sample that missed. A sweep with no miss clears the gap
		// and marks the clouds as placed.
		positionFuite = etanche ?  
			Vector3.zero
			: startPosition - new Vector3(translation.x * 1.2f * pas, 0, 0);
		
		nuagesPlaces = etanche;
	}
	
	private void InitializePool()
	{
		// Needs at least totalAirsChauds + 1 markers, since each puff also takes the next marker.
		// Each puff sits at the origin of parentAirChaud and knows this manager.
		for(int i=0; i < totalAirsChauds; i++)
		{
			GameObject airChaud = Instantiate(prefabAirChaud) as GameObject;
			mta_EP03_P08_AIR_CHAUD script = airChaud.GetComponent<mta_EP03_P08_AIR_CHAUD>();
			
			lAirsChauds.Add(script);
			script.repere = reperesAirChaud[i];
			script.nextRepere = reperesAirChaud[i+1];
			script.manager = this;
			airChaud.transform.parent = parentAirChaud;
			
			airChaud.transform.localPosition = Vector3.zero;
			airChaud.transform.localRotation = Quaternion.identity;
		}
	}
	
	private void DestroyPool()
	{
		// Only deactivates the puffs; they stay in the list for later use.
		foreach(mta_EP03_P08_AIR_CHAUD s in lAirsChauds)
		{
			s.Activated(false);
		}
	}
	
	IEnumerator LaunchPool()
	{
		// Launches the puffs one at a time, waiting 1 to 3 seconds before each.
		foreach(mta_EP03_P08_AIR_CHAUD s in lAirsChauds)
		{
			float randWait = Random.Range(1f, 3f);
			yield return new WaitForSeconds(randWait);
			s.Launch(Vector3.zero);
		}
	}
	
	private void ResetAirChaud()
	{
		foreach(mta_EP03_P08_AIR_CHAUD s in lAirsChauds)
		{
			s.Reset();
		}
	}

	
	IEnumerator GestionTuto(int tutoID, float wait)
	{
		if( tutoID >= tTutoriels.Length || !hTutoUseless.ContainsKey(tutoID) )
		{
			Debug.LogError("Le tuto " + tutoID + " n'existe pas, la ca va mal!! Il faut inscrire son tuto dans le tab a tuto de " + name);
		}
		
		// Set before the wait so LateUpdate does not start a second copy in the meantime.
		gestionTutoLaunch = true;
		GameObject tuto = tTutoriels[tutoID];
		yield return new WaitForSeconds(wait);
		
		tuto.SetActive(true);
		
		// The tutorial stays shown until its action sets hTutoUseless. If that happened during the
		// wait, it is hidden on the same frame it appears.
		while(!hTutoUseless[tutoID])
		{
			yield return null;
		}
		
		tuto.SetActive(false);
		gestionTutoLaunch = false;
	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}

}
