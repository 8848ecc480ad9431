/*
 * Controls the player character: each frame it reads CnControls joystick axes to turn and move a
 * CharacterController, aims the shot point at globalData.dataGlobal.cel, and pulls the player
 * toward hakPosition while the hook flag is set. Awake resets the shared globalData.dataGlobal
 * counters and lists and publishes this object and its UI references there. Start then seeds
 * PlayerPrefs, fills the HUD, gathers the spawn points and starts the repeating car and civilian
 * spawners. Item, experience and reward methods read and write counts in PlayerPrefs and mirror
 * them into the inventory texts. Weapon and power-up buttons unlock by level thresholds and by the
 * unlockAllWeapons key, which GoogleIABAgent events re-check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CnControls;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class mainCharacterCtrl : MonoBehaviour
{
	/// <summary>
	/// Taken from this object in Start; Update fetches it again if it is missing.
	/// </summary>
	private CharacterController _rBody;
	private Transform _myTransform;
	public Animator _animator;
	public float _speedMovement;
	GameObject proxyPalmWhole;
	GameObject proxyPalmParts;
	private bool stopPalmFunc = false;
	private bool cameIn = false;
	GameObject proxy;
	GameObject gameCtrl;
	private builderHUD bHUD;
	private int hitCount;
	private bool canhit = false;
	public float rotateSpeed = 10;
	GameObject palmMinerals;
	bool jump;
	public float jumpVelocity = 10.0f;
	RaycastHit hit;
	enemy e;
	public GameObject objToMove;
	public Transform ulica;
	public Transform cywilPkt;
	public Transform auto_target;
	/// <summary>
	/// Position of the last spawn point used by either spawner, so neither picks the same point
	/// twice in a row; cars and civilians share it.
	/// </summary>
	private Vector3 wczesniejszy_pkt;
	public GameObject[] bronie;
	public Text level,exp,score;
	public GameObject[] auta;
	/// <summary>
	/// Only indices 0, 1, 3 and 4 are written in this class.
	/// </summary>
	public Text[] invetory;
	public GameObject[] cywile;
	public GameObject infoMineraly;
	public Image rodzajItemu;
	public Text iloscItemu;
	public Sprite[] imgItemu;
	public Animator levelUpAnim;
	public Image nagrodyImg;
	public Text iloscNagrody;
	public AudioSource aSourceLevelUp;
	public AudioClip endOfGame,graczDostalClip;
	public Text hpGracza;
	public Image hpGraczaImg;
	public ParticleSystem hakEffect;
	public AudioClip hakAudio;
	public LineRenderer hakLineRender;
	public Text iloscHak;
	/// <summary>
	/// Reassigned each frame to the robotyGracza list itself; List is a reference type, so no copy
	/// is made.
	/// </summary>
	public List<GameObject> test = new List<GameObject>();
	public RectTransform ad;
	public GameObject comeIn;
	/// <summary>
	/// True while the boost coroutine runs; it also switches Update to the free-movement branch.
	/// </summary>
	public bool addJump;
	/// <summary>
	/// Set while addJumpFunc2 runs, so a second call does not start a second boost.
	/// </summary>
	bool canJump;
	public Transform celownik;
	/// <summary>
	/// Filled each frame by a forward raycast from two units above the player's position.
	/// </summary>
	public RaycastHit hitColl;
	public Transform pktWystrzalu; 
	public strzelanieZkarabinu szk;
	public GameObject endMission;
	/// <summary>
	/// Lock overlays, each a child of a Button; enabling that Button and destroying the overlay
	/// unlocks it.
	/// </summary>
	public GameObject[] lockedPowerUps,lockedWeapons;
	public GameObject infoUnlocked, plusAmmo;

	void Awake () {
		
		// Set in Awake, so other scripts can reach this instance from their Start onward.
		getInstance = this;
		// globalData.dataGlobal is reached through its type, and static data outlives the scene
		// reload in zaladujScene, so counters, flags and lists are cleared here on every load.
		globalData.dataGlobal.auta.Clear ();
		globalData.dataGlobal.liczbaAut = 0;
		globalData.dataGlobal.liczbaCywili = 0;
		globalData.dataGlobal.koniecGry = false;
		globalData.dataGlobal.graczGlowny = this.gameObject;
		globalData.dataGlobal.graczDostal = graczDostalClip;
		globalData.dataGlobal.graczAudio = this.transform.GetComponent<AudioSource> ();
		globalData.dataGlobal.liczbaItemow = 0;
		globalData.dataGlobal.liczbaMechow = 0;
		globalData.dataGlobal.naMaszynie = false;
		globalData.dataGlobal.jetpack = false;
		globalData.dataGlobal.jetpackFuel = false;
		globalData.dataGlobal.atakowanie = false;
		globalData.dataGlobal.atakujaceMniePostacie = new List<GameObject> ();
		globalData.dataGlobal.robotyGracza = new List<GameObject> ();
		globalData.dataGlobal.p_ulica = new List<GameObject> ();
		globalData.dataGlobal.p_cywile = new List<GameObject> ();
		globalData.dataGlobal.robotJestWScenie = false;
		globalData.dataGlobal.iloscRobotow = 0;
		globalData.dataGlobal.score = score;
		globalData.dataGlobal.endMission = endMission;
		globalData.dataGlobal.lvlTxt = level;
		globalData.dataGlobal.expTxt = exp;
		globalData.dataGlobal.hpImg = hpGraczaImg;
		globalData.dataGlobal.hpText = hpGracza;
		globalData.dataGlobal.lockedPowerups = lockedPowerUps;
		globalData.dataGlobal.lockedWeapons = lockedWeapons;
		globalData.dataGlobal.infoUnlocked = infoUnlocked;
		globalData.dataGlobal.plusAmmo = plusAmmo;

	}

	public static mainCharacterCtrl getInstance;

	void Start () {
		// HP is reset to full on every start, before the first-run check.
		PlayerPrefs.SetInt("hpGracza",100);
		// A missing "exp" key is taken as a first run, and the stored counts are seeded.
		if (!PlayerPrefs.HasKey ("exp"))
		{
			PlayerPrefs.SetInt ("powerUps", 0);
			PlayerPrefs.SetInt ("score", 0);
			PlayerPrefs.SetInt ("exp", 0);
			PlayerPrefs.SetInt ("lvl", 1);
			PlayerPrefs.SetInt ("iloscPrzyjazdu", 3);
			PlayerPrefs.SetInt ("iloscJetpack", 5);
			PlayerPrefs.SetInt ("iloscRakiet", 100);
			PlayerPrefs.SetInt ("hpGracza", 100);
			PlayerPrefs.SetInt ("iloscHak", 3);
			PlayerPrefs.SetInt ("iloscRobot", 3);
		}

		// Ammo keys are rewritten on every start for weapon indices 0 to 5.
		PlayerPrefs.SetInt ("ammo_a_0", 9);
		PlayerPrefs.SetInt ("ammo_b_0", 0);
		PlayerPrefs.SetInt ("ammo_a_1", 32);
		PlayerPrefs.SetInt ("ammo_b_1", 96);
		PlayerPrefs.SetInt ("ammo_a_2", 30);
		PlayerPrefs.SetInt ("ammo_b_2", 90);
		PlayerPrefs.SetInt ("ammo_a_3", 1);
		PlayerPrefs.SetInt ("ammo_b_3", 50);
		PlayerPrefs.SetInt ("ammo_a_4", 5);
		PlayerPrefs.SetInt ("ammo_b_4", 10);
		PlayerPrefs.SetInt ("ammo_a_5", 1);
		PlayerPrefs.SetInt ("ammo_b_5", 100);

		szk.setWeapon (3);

		// Power-up tiers: level 5 unlocks index 0, 10 unlocks 0 and 1, 15 unlocks 0 to 2, and 20
		// unlocks all. For example, level 12 unlocks indices 0 and 1.
		if (PlayerPrefs.GetInt ("lvl") >= 20)
		{
			foreach (GameObject go in lockedPowerUps)
			{
				go.transform.parent.GetComponent<Button> ().interactable = true;
				Destroy (go);
			}
		}
		else if(PlayerPrefs.GetInt ("lvl") >= 15)
		{
			lockedPowerUps[2].transform.parent.GetComponent<Button>().interactable = true;
			lockedPowerUps[1].transform.parent.GetComponent<Button>().interactable = true;
			lockedPowerUps[0].transform.parent.GetComponent<Button>().interactable = true;
			Destroy(lockedPowerUps[2]);
			Destroy(lockedPowerUps[1]);
			Destroy(lockedPowerUps[0]);
		}
		else if(PlayerPrefs.GetInt ("lvl") >= 10)
		{
			lockedPowerUps[1].transform.parent.GetComponent<Button>().interactable = true;
			lockedPowerUps[0].transform.parent.GetComponent<Button>().interactable = true;
			Destroy(lockedPowerUps[1]);
			Destroy(lockedPowerUps[0]);
		}
		else if(PlayerPrefs.GetInt ("lvl") >= 5){
			lockedPowerUps[0].transform.parent.GetComponent<Button>().interactable = true;
			Destroy(lockedPowerUps[0]);
		}

		// Shows the aktualnyWynik key, not the score key that aktualnijExp writes.
		score.text = PlayerPrefs.GetInt ("aktualnyWynik").ToString ();
		exp.text = "EXP " + PlayerPrefs.GetInt ("exp").ToString () + "/100";
		level.text = "Level " + PlayerPrefs.GetInt ("lvl").ToString();
		hpGracza.text = "HP" + PlayerPrefs.GetInt ("hpGracza") + "/100";
		// Example: HP 75 gives a fill of 0.75.
		hpGraczaImg.fillAmount = PlayerPrefs.GetInt ("hpGracza") / 100.0f;
		invetory [0].text = "x" + PlayerPrefs.GetInt ("iloscPrzyjazdu").ToString();
		invetory [1].text = "x" + PlayerPrefs.GetInt ("iloscJetpack").ToString();
		invetory [3].text = "x" + PlayerPrefs.GetInt ("iloscHak").ToString();
		invetory [4].text = "x" + PlayerPrefs.GetInt ("iloscRobot").ToString();

		_rBody = this.transform.GetComponent<CharacterController> ();

		_myTransform = GetComponent<Transform> ();

		gameCtrl = GameObject.FindGameObjectWithTag ("gameCtrl");
		// The children of the tagged holders become spawn points; the lists they go into were
		// created in Awake.
		GameObject p_ulicaTemp = GameObject.FindGameObjectWithTag ("p_ulica");
		for (int i = 0; i < p_ulicaTemp.transform.childCount; i++) {
			GameObject ulicaPoint = p_ulicaTemp.transform.GetChild (i).gameObject;
			globalData.dataGlobal.p_ulica.Add (ulicaPoint);
		}
		GameObject p_cywileTemp = GameObject.FindGameObjectWithTag ("p_cywile");
		for (int i = 0; i < p_cywileTemp.transform.childCount; i++) {
			GameObject cywilePoint = p_cywileTemp.transform.GetChild (i).gameObject;
			globalData.dataGlobal.p_cywile.Add (cywilePoint);
		}
		// Cars first spawn after 1 s and then every 2 s; civilians after 0.5 s and then every 3 s.
		InvokeRepeating ("tworzenieAut", 1, 2.0f);
		InvokeRepeating ("tworzenieCywili", 0.5f, 3.0f);
		globalData.dataGlobal.bronDoWlaczenia = bronie [1];

		// HasKey unlocks for any stored value, while UpdateWeaponLockState needs the value 1.
		// Weapon tiers are 4, 12, 17, 25 and 30. The null checks skip overlays that are already
		// gone, since destroyed Unity objects compare equal to null.
		if (PlayerPrefs.GetInt ("lvl") >= 30 || PlayerPrefs.HasKey("unlockAllWeapons")) {
			foreach (GameObject go in lockedWeapons)
			{
				if (go != null)
				{
					if(go.transform.parent.GetComponent<Button> () != null)
					{
						go.transform.parent.GetComponent<Button> ().interactable = true;
						Destroy (go);
					}
				}
			}
		} else if (PlayerPrefs.GetInt ("lvl") >= 25) {
			lockedWeapons[3].transform.parent.GetComponent<Button>().interactable = true;
			lockedWeapons[2].transform.parent.GetComponent<Button>().interactable = true;
			lockedWeapons[1].transform.parent.GetComponent<Button>().interactable = true;
			lockedWeapons[0].transform.parent.GetComponent<Button>().interactable = true;
			Destroy(lockedWeapons[3]);
			Destroy(lockedWeapons[2]);
			Destroy(lockedWeapons[1]);
			Destroy(lockedWeapons[0]);
		} else if (PlayerPrefs.GetInt ("lvl") >= 17) {
			lockedWeapons[2].transform.parent.GetComponent<Button>().interactable = true;
			lockedWeapons[1].transform.parent.GetComponent<Button>().interactable = true;
			lockedWeapons[0].transform.parent.GetComponent<Button>().interactable = true;
			Destroy(lockedWeapons[2]);
			Destroy(lockedWeapons[1]);
			Destroy(lockedWeapons[0]);
		}else if(PlayerPrefs.GetInt ("lvl") >= 12){
			lockedWeapons[1].transform.parent.GetComponent<Button>().interactable = true;
			lockedWeapons[0].transform.parent.GetComponent<Button>().interactable = true;
			Destroy(lockedWeapons[1]);
			Destroy(lockedWeapons[0]);
		}else if(PlayerPrefs.GetInt ("lvl") >= 4){
			lockedWeapons[0].transform.parent.GetComponent<Button>().interactable = true;
			Destroy(lockedWeapons[0]);
		}
	}

	/// <summary>
	/// Checks the unlock state at once, then re-checks on each purchase or ownership event.
	/// </summary>
	void OnEnable()
	{
		UpdateWeaponLockState();
		GoogleIABAgent.OnOwnedItemReported += new GoogleIABAgent.OnOwnedItemReported_Delegate(UpdateWeaponLockState);
		GoogleIABAgent.OnPurchaseCompleted += new GoogleIABAgent.OnPurchaseCompleted_Delegate(UpdateWeaponLockState);
		GoogleIABAgent.OnItemAlreadyOwned += new GoogleIABAgent.OnItemAlreadyOwned_Delegate(UpdateWeaponLockState);
	}

	void OnDisable()
	{
		// Removing a new delegate instance still works, because delegates compare equal by target
		// and method.
		GoogleIABAgent.OnOwnedItemReported -= new GoogleIABAgent.OnOwnedItemReported_Delegate(UpdateWeaponLockState);
		GoogleIABAgent.OnPurchaseCompleted -= new GoogleIABAgent.OnPurchaseCompleted_Delegate(UpdateWeaponLockState);
		GoogleIABAgent.OnItemAlreadyOwned -= new GoogleIABAgent.OnItemAlreadyOwned_Delegate(UpdateWeaponLockState);
	}

	/// <summary>
	/// Adapts the event's signature to the parameterless check.
	/// </summary>
	private void UpdateWeaponLockState(string sku)
	{
		UpdateWeaponLockState();
	}

	private void UpdateWeaponLockState(GoogleIABReceipt receipt)
	{
		UpdateWeaponLockState();
	}

	/// <summary>
	/// Removes every remaining weapon lock only when unlockAllWeapons is stored as 1; any other
	/// value leaves the locks in place.
	/// </summary>
	private void UpdateWeaponLockState()
	{
		if (PlayerPrefs.GetInt("unlockAllWeapons", 0) == 1)
		{
			foreach (GameObject go in lockedWeapons)
			{
				if (go != null)
				{
					if (go.transform.parent.GetComponent<Button>() != null)
					{
						go.transform.parent.GetComponent<Button>().interactable = true;
						Destroy(go);
					}
				}
			}
		}
	}

	void showIAD(){
	}

	/// <summary>
	/// Reads two texts at fixed child paths under infoUnlocked. If the headline contains "WEAPON",
	/// the weapon name selects a weapon; an unknown name leaves the weapon as it is. The dialog is
	/// hidden in every case.
	/// </summary>
	public void wylaczDialogUnlocked()
	{
		Transform weaponsText = infoUnlocked.transform.GetChild (0).GetChild (0).GetChild (0);
		Text weaponName = infoUnlocked.transform.GetChild (0).GetChild (2).GetComponent<Text>();
		Text myText = weaponsText.GetComponent<Text> ();
		if (myText.text.Contains ("WEAPON"))
		{
			switch (weaponName.text)
			{
			case "UZI":
				szk.setWeapon (1);
				break;
			case "MK4":
				szk.setWeapon (2);
				break;
			case "BAZOOKA":
				szk.setWeapon (3);
				break;
			case "GRENADE":
				szk.setWeapon (4);
				break;
			default:
				break;
			}
		}

		infoUnlocked.SetActive (false);
	}

	/// <summary>
	/// The coroutine starts only if no boost is running; addJump is set either way.
	/// </summary>
	public void addJumpFunc () {
		addJump = true;
		if (!canJump)
			StartCoroutine ("addJumpFunc2");
	}

	/// <summary>
	/// Moves the player up at 70 units/s for about 0.15 s, roughly 10.5 units in total (70 × 0.15),
	/// spread over a few frames.
	/// </summary>
	IEnumerator addJumpFunc2()
	{
		canJump = true;
		float t = 0;
		while (t < 0.15f) {
			_rBody.Move(this.transform.up * 70f * Time.deltaTime);
			t += Time.deltaTime;
			yield return null;
		}
		canJump = false;
		addJump = false;
		yield break;
	}

	void Update () {

		test = globalData.dataGlobal.robotyGracza;

		var axis = CnInputManager.GetAxis("Horizontal");
		var axisVert = CnInputManager.GetAxis("Vertical");
		Vector2 moveVector = new Vector3(axis, axisVert);

		// Infinite-length forward ray from two units above the player's position; the hit goes
		// into hitColl.
		Physics.Raycast (new Vector3 (this.transform.position.x, this.transform.position.y + 2.0f, this.transform.position.z), this.transform.TransformDirection(Vector3.forward), out hitColl, Mathf.Infinity);
		Debug.DrawRay (new Vector3(this.transform.position.x, this.transform.position.y + 2.0f, this.transform.position.z), this.transform.TransformDirection (Vector3.forward) * 100, Color.red, 0.1f);

		// Places the crosshair at the screen point of the shared target and points the shot origin
		// at that target.
		celownik.position = Camera.main.WorldToScreenPoint (globalData.dataGlobal.cel);
		var aimAt = globalData.dataGlobal.cel - pktWystrzalu.position; 
		pktWystrzalu.rotation = Quaternion.LookRotation(aimAt);

		// Movement needs a stick squared magnitude above 0.001, about 0.03 of deflection, the game
		// not over, and no active hook pull.
		if (moveVector.sqrMagnitude > 0.001f && !globalData.dataGlobal.koniecGry && !globalData.dataGlobal.uruchomHak) {
			// With the jetpack or a boost, the player always moves forward at full speed whatever
			// the vertical input, and only steers.
			if (globalData.dataGlobal.jetpack || addJump) {
				transform.Rotate(new Vector3(0, moveVector.x * rotateSpeed, 0) * Time.deltaTime);
				_rBody.Move (this.transform.forward * _speedMovement * Time.deltaTime);
			} else {
				var fwd = this.transform.forward * _speedMovement;

				if (!_rBody) {
					_rBody = this.transform.GetComponent<CharacterController> ();
				}

				// Vertical input in [0, 0.5) only turns. Input of 0.5 or more turns and walks, so
				// the >0.1 test only sees values of 0.5 and above. Negative input turns, and backs
				// up at half speed only at or below -0.9 with horizontal input within ±0.5.
				// Example: 0.3 turns in place, 0.7 walks, and -0.95 with horizontal 0.2 backs up.
				if (axisVert >= 0 && axisVert < .5f) {
					transform.Rotate(new Vector3(0, moveVector.x * rotateSpeed, 0) * Time.deltaTime);

				} else if (axisVert > 0.1f) {
					transform.Rotate(new Vector3(0, moveVector.x * rotateSpeed, 0) * Time.deltaTime);
					_rBody.Move (fwd * Time.deltaTime);

				} else {
					transform.Rotate(new Vector3(0, moveVector.x * rotateSpeed, 0) * Time.deltaTime);
					if (axisVert <= -.9f && axis >= -.5f && axis <= .5f) {
						_rBody.Move (-fwd / 2f * Time.deltaTime);
					}
				}

				fwd.y -= 1 * Time.deltaTime;

			}

			if (!globalData.dataGlobal.jetpack) {
				if (!_animator.GetBool ("biegnie")) {
					_animator.SetBool ("biegnie", true);
				}
				_animator.SetBool ("jetpack", false);
			} else {
				// Clears any roll so the player stays upright while on the jetpack.
				this.transform.eulerAngles = new Vector3(this.transform.eulerAngles.x, this.transform.eulerAngles.y, 0);
				_animator.SetBool ("jetpack", true);

			}
		} else {
			if (globalData.dataGlobal.uruchomHak) {
				// The hook acts only when the target is within 600 units and more than 10 away;
				// otherwise the flag is just cleared.
				if (Vector3.Distance (this.transform.position, globalData.dataGlobal.hakPosition) < 600.0f) {
					if (Vector3.Distance (this.transform.position, globalData.dataGlobal.hakPosition) > 10.0f) {
						
						// Start-up runs only when the bazooka_hak state is not playing and no
						// start is pending. It plays the sound, collapses and shows the line,
						// takes one hook from the stored count and saves it, then schedules
						// hakEffectStart for 0.2 s later.
						if (!_animator.GetCurrentAnimatorStateInfo (0).IsName ("bazooka_hak")) {
							if (globalData.dataGlobal.uruchomHak) {
								if (!IsInvoking ("hakEffectStart")) {
									AudioSource aud = transform.GetComponent<AudioSource> ();
									aud.enabled = true;
									aud.PlayOneShot (hakAudio, 1.0f);
									hakLineRender.SetPosition (0, Vector3.zero);
									hakLineRender.SetPosition (1, Vector3.zero);
									hakLineRender.enabled = true;
									int nowaIlosc = PlayerPrefs.GetInt ("iloscHak") - 1;
									PlayerPrefs.SetInt ("iloscHak", nowaIlosc);
									PlayerPrefs.Save ();
									iloscHak.text = "x" + nowaIlosc;
									Invoke ("hakEffectStart", 0.2f);
								}
							}
						}
						transform.LookAt (new Vector3 (globalData.dataGlobal.hakPosition.x, this.transform.position.y, globalData.dataGlobal.hakPosition.z));
						// The player waits while the start is pending. After that, each frame
						// moves 3% of the remaining distance, which depends on frame rate: from
						// 200 units away, the next frame is at 194.
						if (!IsInvoking ("hakEffectStart")) {
							this.transform.position = Vector3.Lerp (this.transform.position, globalData.dataGlobal.hakPosition, 0.03f);
							hakLineRender.SetPosition (0, hakLineRender.transform.position);
							hakLineRender.SetPosition (1, globalData.dataGlobal.hakPosition);
						}
						// On arrival within 10 units, the effects stop, the field of view returns
						// from the 100 set in hakEffectStart to 60, and the flag is cleared.
						if (Vector3.Distance (this.transform.position, globalData.dataGlobal.hakPosition) <= 10.0f) {
							_animator.SetBool ("hak", false);
							hakEffect.Stop ();
							hakLineRender.enabled = false;
							Camera.main.fieldOfView = 60.0f;
							globalData.dataGlobal.uruchomHak = false;
						}
					} else {
						globalData.dataGlobal.uruchomHak = false;
					}
				} else {
					globalData.dataGlobal.uruchomHak = false;
				}
			} else {
				// Idle: stops the run animation, using the Animator on this object if none is
				// assigned.
				if(_animator)
					_animator.SetBool ("biegnie", false);
				else
					this.transform.GetComponent<Animator> ().SetBool ("biegnie", false);
			}
		}
	}

	/// <summary>
	/// Spawns at most one car per call while fewer than 4 are counted. It picks the first p_ulica
	/// point in list order that is 100 to 250 units from auto_target and is not the previous point.
	/// Example: with points at 80, 150 and 200 units, the 150 point is used, and the next call
	/// picks the 200 one.
	/// </summary>
	void tworzenieAut()
	{
		if (globalData.dataGlobal.liczbaAut < 4) {
			for (int i = 0; i < globalData.dataGlobal.p_ulica.Count; i++) {
				if (Vector3.Distance (auto_target.transform.position, globalData.dataGlobal.p_ulica [i].transform.position) > 100.0f && wczesniejszy_pkt != globalData.dataGlobal.p_ulica [i].transform.position && Vector3.Distance (auto_target.transform.position, globalData.dataGlobal.p_ulica [i].transform.position) < 250.0f) {
					ulica = globalData.dataGlobal.p_ulica [i].transform;
					wczesniejszy_pkt = globalData.dataGlobal.p_ulica [i].transform.position;
					// Random.Range with ints excludes the upper bound, so any prefab index can be
					// picked.
					GameObject autoVar = Instantiate (auta [Random.Range (0, auta.Length)], ulica.transform.position, ulica.transform.rotation);
					globalData.dataGlobal.auta.Add (autoVar);
					globalData.dataGlobal.liczbaAut++;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Same pattern for civilians: at most 6, at points 30 to 120 units from the player.
	/// </summary>
	void tworzenieCywili()
	{
		if (globalData.dataGlobal.liczbaCywili < 6) {
			for (int i = 0; i < globalData.dataGlobal.p_cywile.Count; i++) {
				if (Vector3.Distance (transform.position, globalData.dataGlobal.p_cywile [i].transform.position) > 30.0f && wczesniejszy_pkt != globalData.dataGlobal.p_cywile [i].transform.position && Vector3.Distance (transform.position, globalData.dataGlobal.p_cywile [i].transform.position) < 120.0f) {
					cywilPkt = globalData.dataGlobal.p_cywile [i].transform;
					wczesniejszy_pkt = globalData.dataGlobal.p_cywile [i].transform.position;
					Instantiate (cywile [Random.Range (0, cywile.Length)], cywilPkt.transform.position, cywilPkt.transform.rotation);
					globalData.dataGlobal.liczbaCywili++;
					return;
				}
			}
		}
	}

	/// <summary>
	/// Runs 1 s after a level-up. It shows a reward of 10 of the current item in the reward slot
	/// (reward mode stores nothing) and plays the animation.
	/// </summary>
	void levelUpAnimFunc()
	{
		infoItemow (10, true);
		levelUpAnim.Play ("anim_levelUp");
	}

	public void comeInFunc()
	{
		if (comeIn.activeInHierarchy)
			comeIn.SetActive (false);
		else {
			comeIn.SetActive (true);
		}
	}

	/// <summary>
	/// Adds the same 10 to the stored count of the current item, for rakieta, jetpack, rower and
	/// hak only; other items are left unchanged.
	/// </summary>
	public void dodajNagrode()
	{
		if (globalData.dataGlobal.rodzajItemu == "rakieta") {
			int rakietyObj = PlayerPrefs.GetInt ("iloscRakiet") + 10;
			dodajIzapiszItemUI ("rakieta", rakietyObj);
		}else if (globalData.dataGlobal.rodzajItemu == "jetpack") {
			int jetpacksObj = PlayerPrefs.GetInt ("iloscJetpack") + 10;
			dodajIzapiszItemUI ("jetpack", jetpacksObj);
		}else if (globalData.dataGlobal.rodzajItemu == "rower") {
			int rowerObj = PlayerPrefs.GetInt ("iloscPrzyjazdu") + 10;
			dodajIzapiszItemUI ("rower", rowerObj);
		}else if (globalData.dataGlobal.rodzajItemu == "hak") {
			int hakObj = PlayerPrefs.GetInt ("iloscHak") + 10;
			dodajIzapiszItemUI ("hak", hakObj);
		}
	}

	public void aktualnijExp()
	{
		// Random.Range(1,5) on ints gives 1 to 4. Example: exp 97 + 3 = 100 triggers a level-up,
		// and exp is stored as 0 with the overflow dropped.
		int exps = PlayerPrefs.GetInt ("exp") + Random.Range (1,5);
		if (exps >= 100) {
			exp.text = "EXP 0/100";
			int lvl = PlayerPrefs.GetInt ("lvl") + 1;
			level.text = lvl.ToString ();
			Invoke ("levelUpAnimFunc", 1.0f);
			aSourceLevelUp.Play ();
			PlayerPrefs.SetInt ("lvl", lvl);
			PlayerPrefs.SetInt ("exp", 0);
			PlayerPrefs.Save ();
		} else {
			exp.text = "EXP " + exps.ToString () + "/100";
			PlayerPrefs.SetInt ("exp", exps);
			// The shared wynik is copied to the score key only when no level-up happens.
			PlayerPrefs.SetInt ("score", globalData.dataGlobal.wynik);
			PlayerPrefs.Save ();
		}
	}
		

	/// <summary>
	/// The item name picks a sprite index and a stored count. With czyToNagroda true, only the
	/// reward widgets change; with it false, the pickup popup is filled, the count is passed on for
	/// storing, and infoItemowCd hides the popup after 1 s.
	/// </summary>
	public void infoItemow(int ileDodac,bool czyToNagroda)
	{
		
		if (globalData.dataGlobal.rodzajItemu == "rakieta" || globalData.dataGlobal.rodzajItemu == "pistolet" || globalData.dataGlobal.rodzajItemu == "uzi" || globalData.dataGlobal.rodzajItemu == "mk4" || globalData.dataGlobal.rodzajItemu == "grenade" || globalData.dataGlobal.rodzajItemu == "hp") {
			int rakietyObj = PlayerPrefs.GetInt ("iloscRakiet") + ileDodac;
			if (czyToNagroda) {
				nagrodyImg.sprite = imgItemu [0];
				iloscNagrody.text = "x" + ileDodac;
			} else {
				rodzajItemu.sprite = imgItemu [0];
				iloscItemu.text = "x" + ileDodac.ToString ();
				// dodajIzapiszItemUI stores only the name rakieta, so for the other names in this
				// group the count is shown but not stored.
				dodajIzapiszItemUI (globalData.dataGlobal.rodzajItemu, rakietyObj);
			}
			// hp reuses that branch but swaps in its own popup sprite.
			if (globalData.dataGlobal.rodzajItemu == "hp") {
				rodzajItemu.sprite = imgItemu [5];
			}
		} else if (globalData.dataGlobal.rodzajItemu == "jetpack") {
			int jetpacksObj = PlayerPrefs.GetInt ("iloscJetpack") + ileDodac;
			if (czyToNagroda) {
				nagrodyImg.sprite = imgItemu [1];
				iloscNagrody.text = "x" + ileDodac;
			} else {
				rodzajItemu.sprite = imgItemu [1];
				iloscItemu.text = "x" + ileDodac.ToString ();
				dodajIzapiszItemUI ("jetpack", jetpacksObj);
			}
		} else if (globalData.dataGlobal.rodzajItemu == "rower") {
			int rowerObj = PlayerPrefs.GetInt ("iloscPrzyjazdu") + ileDodac;
			if (czyToNagroda) {
				nagrodyImg.sprite = imgItemu [2];
				iloscNagrody.text = "x" + ileDodac;
			} else {
				rodzajItemu.sprite = imgItemu [2];
				iloscItemu.text = "x" + ileDodac.ToString ();
				dodajIzapiszItemUI ("rower", rowerObj);
			}
		} else if (globalData.dataGlobal.rodzajItemu == "hak") {
			int hakObj = PlayerPrefs.GetInt ("iloscHak") + ileDodac;
			if (czyToNagroda) {
				nagrodyImg.sprite = imgItemu [3];
				iloscNagrody.text = "x" + ileDodac;
			} else {
				rodzajItemu.sprite = imgItemu [3];
				iloscItemu.text = "x" + ileDodac.ToString ();
				dodajIzapiszItemUI ("hak", hakObj);
			}
		}else if (globalData.dataGlobal.rodzajItemu == "robot") {
			int robotObj = PlayerPrefs.GetInt ("iloscRobot") + ileDodac;
			if (czyToNagroda) {
				nagrodyImg.sprite = imgItemu [4];
				iloscNagrody.text = "x" + ileDodac;
			} else {
				rodzajItemu.sprite = imgItemu [4];
				iloscItemu.text = "x" + ileDodac.ToString ();
				dodajIzapiszItemUI ("robot", robotObj);
			}
		}
		if (!czyToNagroda) {
			infoMineraly.SetActive (true);
			Invoke ("infoItemowCd", 1.0f);
		}
	}

	/// <summary>
	/// Sets PlayerPrefs without calling Save. rakieta has no inventory text and instead hides the
	/// video ad if it is active. Unknown names do nothing.
	/// </summary>
	public void dodajIzapiszItemUI(string jakiItem , int ilosc)
	{
		if (jakiItem == "rakieta") {
			PlayerPrefs.SetInt ("iloscRakiet", ilosc);
			if(globalData.dataGlobal.videoAd != null)
				if (globalData.dataGlobal.videoAd.activeInHierarchy) {
					globalData.dataGlobal.videoAd.SetActive (false);
				}
		}else if(jakiItem == "jetpack"){
			invetory [1].text = "x" + ilosc.ToString ();
			PlayerPrefs.SetInt ("iloscJetpack", ilosc);
		}else if(jakiItem == "rower"){
			invetory [0].text = "x" + ilosc.ToString ();
			PlayerPrefs.SetInt ("iloscPrzyjazdu", ilosc);
		}else if(jakiItem == "hak"){
			invetory [3].text = "x" + ilosc.ToString ();
			PlayerPrefs.SetInt ("iloscHak", ilosc);
		}else if(jakiItem == "robot"){
			invetory [4].text = "x" + ilosc.ToString ();
			PlayerPrefs.SetInt ("iloscRobot", ilosc);
		}
	}

	public void infoItemowCd()
	{
		infoMineraly.SetActive (false);
	}

	/// <summary>
	/// Shows the ad panel at the anchor origin at 150×150 and plays the end sound. load runs after
	/// 6 s and schedules zaladujScene 4 s later, so the reload comes 10 s after this call.
	/// </summary>
	public void resetujScene()
	{
		ad.gameObject.SetActive (true);
		ad.anchoredPosition = new Vector3 (0, 0, 0);
		ad.sizeDelta = new Vector2 (150, 150);
		Invoke ("load", 6.0f);
		AudioSource aud = transform.GetComponent<AudioSource> ();
		aud.enabled = true;
		aud.PlayOneShot (endOfGame, 1.0f);
	}

	void load()
	{
		Invoke ("zaladujScene", 4.0f);
	}

	/// <summary>
	/// Clears mozeStrzelac 0.9 s after the call.
	/// </summary>
	public void juzMozeStrzelac()
	{
		Invoke ("juzMozeStrzelacCd", 0.9f);
	}

	void juzMozeStrzelacCd()
	{
		globalData.dataGlobal.mozeStrzelac = false;
	}

	/// <summary>
	/// Any collision switches to the standing animation and cancels the hook pull.
	/// </summary>
	void OnCollisionEnter(Collision coll)
	{
		_animator.Play ("bazooka_stoi");
		globalData.dataGlobal.uruchomHak = false;
	}

	void hakEffectStart()
	{
		Camera.main.fieldOfView = 100.0f;
		_animator.Play ("bazooka_hak");
		_animator.SetBool ("hak", true);
		hakEffect.Play ();
	}

	void uruchomAdmob()
	{
	}

	/// <summary>
	/// Reloads the active scene by its build index; Awake on the new instance then resets the
	/// shared state.
	/// </summary>
	public void zaladujScene () {
		IAS_Manager.RefreshBanners(0,1, false, null);
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex);
	}
}
