/*
 * Drives a player character. Awake resets shared state on globalData.dataGlobal, and Start seeds
 * PlayerPrefs defaults on the first run. Each physics step either turns and moves the
 * CharacterController from CnControls axis input, or, while uruchomHak is set, pulls the player
 * toward hakPosition. Experience, level and item counts live in PlayerPrefs; aktualnijExp and
 * infoItemow update them and the UI, and infoItemow hands new totals to dodajIzapiszItemUI for
 * storage. Several steps run later through Invoke: the hak start, hiding the item popup, and the
 * scene reload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CnControls;

public class mainChar_multi : MonoBehaviour {

	/// <summary>
	/// Holds the CharacterController that moves the player; it is fetched in Start.
	/// </summary>
	private CharacterController _rBody;
	private Transform _myTransform;
	private Animator _animator;

	/// <summary>
	/// Forward speed in units per second, used when the jetpack is off.
	/// </summary>
	[SerializeField]
	public float _speedMovement;

	private GameObject proxyPalmWhole;
	private GameObject proxyPalmParts;
	private bool stopPalmFunc;
	private bool cameIn;

	private GameObject proxy, gameCtrl;

	private builderHUD bHUD;
	private int hitCount;
	private bool canhit;

	/// <summary>
	/// Turn rate in degrees per second at full horizontal input.
	/// </summary>
	public float rotateSpeed;
	private GameObject palmMinerals;

	private bool jump;
	public float jumpVelocity;
	private RaycastHit hit;
	private enemy e;
	public GameObject objToMove;

	public Transform ulica;
	public Transform cywilPkt;

	public Transform auto_target;
	private Vector3 wczesniejszy_pkt;


	public GameObject[] bronie;
	public Text level, exp, score;
	public GameObject[] auta;
	/// <summary>
	/// Count labels, indexed as dodajIzapiszItemUI uses them: rower 0, jetpack 1, rakieta 2, hak 3,
	/// robot 4.
	/// </summary>
	public Text[] invetory;

	public GameObject[] cywile;

	public GameObject infoMineraly;
	public Image rodzajItemu;
	public Text iloscItemu;
	/// <summary>
	/// Item icons, indexed in a different order from invetory: rakieta 0, jetpack 1, rower 2, hak
	/// 3, robot 4.
	/// </summary>
	public Sprite[] imgItemu;

	public Animator levelUpAnim;
	public Image nagrodyImg;
	public Text iloscNagrody;

	public AudioSource aSourceLevelUp;

	public AudioClip endOfGame, graczDostalClip;

	public Text hpGracza;
	public Image hpGraczaImg;

	public ParticleSystem hakEffect;
	public AudioClip hakAudio;
	public LineRenderer hakLineRender;
	public Text iloscHak;

	public List<GameObject> test;

	public Renderer mojRenderer;
	public Texture[] allCharacterTextures;

	public GameObject nickName;

	public string mojNick;
	public int cyfraWybranejTex;

	/// <summary>
	/// Runs before any Start and resets the shared counters and flags so they do not carry over
	/// from an earlier scene load. Four lists get new instances while auta is cleared in place.
	/// </summary>
	void Awake(){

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

	}

	// Use this for initialization
	void Start () {
		// Only the "score" key is checked; if it exists, none of the other keys are seeded.
		if (!PlayerPrefs.HasKey("score")) {
			PlayerPrefs.SetInt ("score", 0);
			PlayerPrefs.SetInt ("exp", 0);
			PlayerPrefs.SetInt ("level", 0);
			PlayerPrefs.SetInt ("iloscPrzyjazdu", 3);
			PlayerPrefs.SetInt ("iloscJetpack", 5);
			PlayerPrefs.SetInt ("iloscRakiet", 25);
			PlayerPrefs.SetInt ("hpGracza", 100);
			PlayerPrefs.SetInt ("iloscHak", 3);
			PlayerPrefs.SetInt ("iloscRobot", 3);
		}

		_rBody = GetComponent<CharacterController>();
		_myTransform = GetComponent<Transform> ();
		_animator = GetComponent<Animator>();
		// Needs an object tagged gameCtrl that carries builderHUD, because FixedUpdate calls
		// CancelInvoke on bHUD.
		gameCtrl = GameObject.FindGameObjectWithTag ("gameCtrl");
		bHUD = gameCtrl.GetComponent<builderHUD> ();
	}

	void FixedUpdate() {
		float hX = CnInputManager.GetAxis ("Horizontal");
		float hY = CnInputManager.GetAxis ("Vertical");
		// Only the Horizontal axis turns the player, but any input with squared length above 0.001
		// moves it forward. For example, pure Vertical input of 1 moves straight ahead without
		// turning.
		Vector3 mov = new Vector3 (hX, hY);

		if (mov.sqrMagnitude > 0.001f && globalData.dataGlobal.koniecGry == false && globalData.dataGlobal.uruchomHak == false) {
			_myTransform.Rotate (new Vector3 (0f, mov.x * rotateSpeed, 0f) * Time.fixedDeltaTime);
			if (globalData.dataGlobal.jetpack == true) {
				// With the jetpack on, the speed is a fixed 30 instead of _speedMovement.
				_rBody.Move (transform.forward * 30f * Time.deltaTime);
			} else {
				_rBody.Move (transform.forward * _speedMovement * Time.deltaTime);
			}

			if (globalData.dataGlobal.jetpack == false) {
				if (!_animator.GetBool("biegnie")) {
					_animator.SetBool("biegnie", true);
				}
				_animator.SetBool ("jetpack", false);
			} else {
				// Zeroing the z angle keeps the character from rolling while on the jetpack.
				transform.eulerAngles = new Vector3 (transform.eulerAngles.x, transform.eulerAngles.y, 0f);
				_animator.SetBool("jetpack", true);
				bHUD.CancelInvoke ("walkAudioFunc");
			}
		} else if (globalData.dataGlobal.uruchomHak == true) {	
			if (Vector3.Distance (transform.position, globalData.dataGlobal.hakPosition) < 600f) {
				bHUD.CancelInvoke ("walkAudioFunc");

				if (Vector3.Distance (transform.position, globalData.dataGlobal.hakPosition) > 10f) {

					// While bazooka_hak is not yet playing, every step schedules hakEffectStart
					// 0.2 s ahead. The sound, the line reset and the count decrement run only on a
					// step when no such call is pending.
					if (!_animator.GetCurrentAnimatorStateInfo (0).IsName ("bazooka_hak") && globalData.dataGlobal.uruchomHak == true) {
						if (!IsInvoking ("hakEffectStart")) {
							AudioSource source = transform.GetComponent<AudioSource> ();
							source.enabled = true;
							source.PlayOneShot (hakAudio, 1f);

							hakLineRender.SetPosition (0, Vector3.zero);
							hakLineRender.SetPosition (1, Vector3.zero);
							hakLineRender.enabled = true;

							int ilosc = PlayerPrefs.GetInt ("iloscHak");
							int ileBedzie = ilosc - 1;

							PlayerPrefs.SetInt ("iloscHak", ileBedzie);
							PlayerPrefs.Save ();

							// Shows the new count; a stored 3 becomes "x2".
							iloscHak.text = "x" + ileBedzie.ToString ();
						}
						Invoke ("hakEffectStart", 0.2f);
					}

					// Using the player's own y keeps it facing level while it turns toward the
					// target.
					transform.LookAt(new Vector3(globalData.dataGlobal.hakPosition.x, transform.position.y, globalData.dataGlobal.hakPosition.z));
					// While the start call is pending the player stays put. Afterwards each step
					// covers 3% of the remaining distance: 100 units away becomes 97, then about
					// 94.09, so the approach slows near the end.
					if (!IsInvoking ("hakEffectStart")) {
						transform.position = Vector3.Lerp (transform.position, globalData.dataGlobal.hakPosition, 0.03f);

						hakLineRender.SetPosition (0, hakLineRender.transform.position);
						hakLineRender.SetPosition (1, globalData.dataGlobal.hakPosition);
					}

					// Arrival undoes what hakEffectStart set, including the 100-degree field of
					// view.
					if (Vector3.Distance (transform.position, globalData.dataGlobal.hakPosition) <= 10f) {
						_animator.SetBool ("hak", false);
						hakEffect.Stop ();
						hakLineRender.enabled = false;

						Camera.main.fieldOfView = 60f;

						globalData.dataGlobal.uruchomHak = false;
					}
				} else {
					globalData.dataGlobal.uruchomHak = false;
				}
			} else {
				globalData.dataGlobal.uruchomHak = false;
			}
		} else {
			// No input and no hak, so the running animation stops.
			_animator.SetBool ("biegnie", false);
		}


	}

	/// <summary>
	/// Adds 1 to 4 exp, since the int upper bound of Random.Range is excluded. At 100 or more the
	/// level rises and exp resets to 0, dropping any excess; 98 plus 3 gives the next level with 0
	/// exp. Score is written from wynik only on the branch that does not level up.
	/// </summary>
	public void aktualnijExp(){
		int ilosc = PlayerPrefs.GetInt ("exp") + UnityEngine.Random.Range(1, 5);

		if (ilosc >= 100) {
			exp.text = "EXP 0/100";
			int poziom = PlayerPrefs.GetInt ("level") + 1;
			level.text = poziom.ToString();
			Invoke ("levelUpAnimFunc", 1);
			aSourceLevelUp.Play ();
			PlayerPrefs.SetInt ("level", poziom);
			PlayerPrefs.SetInt ("exp", 0);
			PlayerPrefs.Save ();
		} else {
			exp.text = "EXP " + (ilosc).ToString() + "/100";
			PlayerPrefs.SetInt ("exp", ilosc);
			PlayerPrefs.SetInt ("score", globalData.dataGlobal.wynik);
			PlayerPrefs.Save ();
		}
	}

	/// <summary>
	/// Runs one second after a level-up and shows a reward of 10 for the item named in rodzajItemu.
	/// The reward path only sets the image and text and does not change stored counts.
	/// </summary>
	void levelUpAnimFunc(){
		infoItemow (10, true);
		levelUpAnim.Play ("anim_levelUp");
	}

	/// <summary>
	/// The item comes from the string globalData.dataGlobal.rodzajItemu. For a non-reward, the
	/// stored count plus ileDodac goes to dodajIzapiszItemUI and the popup shows for one second. An
	/// unknown name changes nothing, yet the popup still appears.
	/// </summary>
	public void infoItemow(int ileDodac, bool czyToNagroda){
		string jakiItem = globalData.dataGlobal.rodzajItemu;
		if (jakiItem == "rakieta") {
			int ilosc = PlayerPrefs.GetInt ("iloscRakiet") + ileDodac;
			if (czyToNagroda == true) {
				nagrodyImg.sprite = imgItemu [0];
				iloscNagrody.text = "x" + ileDodac;
			} else {
				rodzajItemu.sprite = imgItemu [0];
				iloscItemu.text = "x" + ileDodac;
				dodajIzapiszItemUI (jakiItem, ilosc);
			}
		} else if (jakiItem == "jetpack") {
			int ilosc = PlayerPrefs.GetInt ("iloscJetpack") + ileDodac;
			if (czyToNagroda == true) {
				nagrodyImg.sprite = imgItemu [1];
				iloscNagrody.text = "x" + ileDodac;
			} else {
				rodzajItemu.sprite = imgItemu [1];
				iloscItemu.text = "x" + ileDodac;
				dodajIzapiszItemUI (jakiItem, ilosc);
			}
		} else if(jakiItem == "rower") {
			int ilosc = PlayerPrefs.GetInt ("iloscPrzyjazdu") + ileDodac;
			if (czyToNagroda == true) {
				nagrodyImg.sprite = imgItemu [2];
				iloscNagrody.text = "x" + ileDodac;
			} else {
				rodzajItemu.sprite = imgItemu [2];
				iloscItemu.text = "x" + ileDodac;
				dodajIzapiszItemUI (jakiItem, ilosc);
			}
		} else if(jakiItem == "hak") {
			int ilosc = PlayerPrefs.GetInt ("iloscHak") + ileDodac;
			if (czyToNagroda == true) {
				nagrodyImg.sprite = imgItemu [3];
				iloscNagrody.text = "x" + ileDodac;
			} else {
				rodzajItemu.sprite = imgItemu [3];
				iloscItemu.text = "x" + ileDodac;
				dodajIzapiszItemUI (jakiItem, ilosc);
			}
		} else if(jakiItem == "robot") {
			int ilosc = PlayerPrefs.GetInt ("iloscRobot") + ileDodac;
			if (czyToNagroda == true) {
				nagrodyImg.sprite = imgItemu [4];
				iloscNagrody.text = "x" + ileDodac;
			} else {
				rodzajItemu.sprite = imgItemu [4];
				iloscItemu.text = "x" + ileDodac;
				dodajIzapiszItemUI (jakiItem, ilosc);
			}
		}

		if (czyToNagroda == false) {
			infoMineraly.SetActive (true);
			Invoke ("infoItemowCd", 1f);
		}
	}

	/// <summary>
	/// Writes the given count as the new total rather than adding to it. For rakieta it also hides
	/// videoAd when that object is active.
	/// </summary>
	public void dodajIzapiszItemUI(string jakiItem, int ilosc){
		if (jakiItem == "rakieta") {
			invetory [2].text = "x" + ilosc.ToString();
			PlayerPrefs.SetInt ("iloscRakiet", ilosc);

			if (globalData.dataGlobal.videoAd != null && globalData.dataGlobal.videoAd.activeInHierarchy == true) {
				globalData.dataGlobal.videoAd.SetActive (false);
			}
				
		} else if (jakiItem == "jetpack") {
			invetory [1].text = "x" + ilosc.ToString();
			PlayerPrefs.SetInt ("iloscJetpack", ilosc);
		} else if (jakiItem == "rower") {
			invetory [0].text = "x" + ilosc.ToString();
			PlayerPrefs.SetInt ("iloscPrzyjazdu", ilosc);
		} else if (jakiItem == "hak") {
			invetory [3].text = "x" + ilosc.ToString();
			PlayerPrefs.SetInt ("iloscHak", ilosc);
		}else if (jakiItem == "robot") {
			invetory [4].text = "x" + ilosc.ToString();
			PlayerPrefs.SetInt ("iloscRobot", ilosc);
		}
	}

	public void infoItemowCd(){
		infoMineraly.SetActive (false);
	}

	/// <summary>
	/// The end sound plays now, and scene 0 loads after 6 s plus 10 s, through load and then
	/// zaladujScene.
	/// </summary>
	public void resetujScene(){
		Invoke ("load", 6f);
		AudioSource source = transform.GetComponent<AudioSource> ();
		source.enabled = true;
		source.PlayOneShot (endOfGame, 1f);
	}

	void load(){
		Invoke ("zaladujScene", 10f);
	}

	/// <summary>
	/// Clears mozeStrzelac 0.9 s after this call.
	/// </summary>
	public void juzMozeStrzelac(){
		Invoke ("juzMozeStrzelacCd", .9f);
	}

	void juzMozeStrzelacCd(){
		globalData.dataGlobal.mozeStrzelac = false;
	}

	/// <summary>
	/// Any collision ends the hak pull and forces the bazooka_stoi state.
	/// </summary>
	void OnCollisionEnter(Collision coll){
		_animator.Play ("bazooka_stoi");
		globalData.dataGlobal.uruchomHak = false;
	}

	/// <summary>
	/// Playing bazooka_hak also meets the state check in FixedUpdate, so rescheduling stops.
	/// </summary>
	void hakEffectStart(){
		Camera.main.fieldOfView = 100f;

		_animator.Play ("bazooka_hak");
		_animator.SetBool ("hak", true);
		hakEffect.Play ();
	}

	void uruchomAdmob(){
	}

	void zaladujScene(){
		SceneManager.LoadScene (0);
	}

}
