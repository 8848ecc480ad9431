/*
 * Lets the player character ride a vehicle and drives it from touch input. driveVehicle works as a
 * toggle. On the first call it reads vehicleToDrive's tag and sets up one of two cases: a
 * two-wheeled bike driven through two WheelColliders, or an "auto" car that is retagged "Untagged"
 * and moved by translating its transform. It then parents the character to the vehicle and sets
 * canControl. A second call starts getOutOfTheBike, which reverses this setup. While canControl is
 * true, FixedUpdate reads the public drive, stop and goBackward flags each physics step, and
 * everywhere the tag "Untagged" marks a driven car rather than a bike.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using UnityEngine.UI;

public class vehicleController : MonoBehaviour
{
	public GameObject vehicleToDrive;

	private Transform steerMesh;
	private Transform[] wheels;
	private Transform[] wheelsMeshes;
	/// <summary>
	/// Index 0 is the front wheel, which is steered and whose rpm is checked, and index 1 is the
	/// rear; it is null while a car is driven, which skips the wheel-pose step.
	/// </summary>
	private WheelCollider[] wColl;

	/// <summary>
	/// True from a mount until getOutOfTheBike flips it back; FixedUpdate leaves the vehicle alone
	/// while it is false.
	/// </summary>
	private bool canControl;

	private Rigidbody rb;

	public float vehicleSpeed;
	public Animator characterAnim;

	private Vector3 localToWorld;

	public bool drive;
	public bool stop;
	public bool goBackward;
	private Light redLight;
	private Transform brakeEffect,brakeEffect_sand;
	private ParticleSystem ps;
	private AudioSource audioS;
	public AudioClip bikeBrake;
	/// <summary>
	/// Latch that limits the brake sound to once per 2 seconds; playBreakSound clears it.
	/// </summary>
	private bool playBrakeSound;

	public builderHUD bHUD;
	public GameObject stop_btn,gaz_btn,hit_btn,come_in;
	public ibotonCtrl iBooton;
	private Rigidbody rbOfCar;

	public GameObject[] UIdata;
	public GameObject uiBikeUnlocked;
	public mainCharacterCtrl mCh;

	void FixedUpdate()
	{
		RaycastHit hit;
		Physics.Raycast (new Vector3(transform.position.x,transform.position.y + 2,transform.position.z), this.transform.TransformDirection (Vector3.forward), out hit, Mathf.Infinity);
		Debug.DrawRay (new Vector3 (transform.position.x,transform.position.y + 2,transform.position.z), this.transform.TransformDirection (Vector3.forward) * 100, Color.red,0.1f);

		// Runs every step, riding or not: it moves the screen crosshair over the shared aim point
		// cel and turns the firing point to face it.
		mCh.celownik.position = Camera.main.WorldToScreenPoint (globalData.dataGlobal.cel);
		Vector3 celTemp =globalData.dataGlobal.cel - mCh.pktWystrzalu.position;
		mCh.pktWystrzalu.rotation = Quaternion.LookRotation (celTemp);

		if(canControl)
		{
			float hor = CnControls.CnInputManager.GetAxis ("Horizontal");		
				
			if (drive)
			{
					// A tag other than "Untagged" means a bike, pushed by motor torque on both
					// wheels; a driven car is instead turned at hor*50 degrees per second and
					// moved forward 25 units per second.
					if(vehicleToDrive.tag != "Untagged")
					{
						wColl[0].motorTorque = vehicleSpeed;
						wColl[1].motorTorque = vehicleSpeed;	
					}
					else
					{
						vehicleToDrive.transform.Rotate(new Vector3(0f,hor*50f,0f) *  Time.fixedDeltaTime);
						vehicleToDrive.transform.Translate (Vector3.forward * 25f * Time.deltaTime);
					}

			}
			else if (!goBackward)
			{
				if(vehicleToDrive.tag != "Untagged")
				{
					wColl[0].motorTorque = 0;
					wColl[1].motorTorque = 0;		
				}
			}

			if(vehicleToDrive.tag != "Untagged")
			{
				// Engine sound plays while the front wheel turns forwards or stands still (rpm 0
				// counts as playing) and stops once it spins backwards.
				if (wColl[0].rpm >= 0)
				{
					if (!audioS.isPlaying)
					{
						audioS.Play();
					}
				}
				else if (wColl[0].rpm <= 0 )
				{
					audioS.Stop();
				}	
			}

			//----BREAK

			if (!drive && stop)
			{
				if(vehicleToDrive.tag != "Untagged")
				{
					redLight.enabled = true;
					RaycastHit hitTemp;
					// Casts down from 1 unit above the vehicle; ground tagged sand_coll shows the
					// sand brake effect instead of the normal one.
					Physics.Raycast(vehicleToDrive.transform.position + Vector3.up,Vector3.down *2,out hitTemp );

					if(hitTemp.transform.tag == "sand_coll")
					{
						brakeEffect_sand.gameObject.SetActive(true);
					}
					else
					{
						brakeEffect.gameObject.SetActive(true);						
					}
				
					// The latch is set even below 150 rpm, so a slow brake at rpm 100 plays
					// nothing but still blocks the sound for 2 seconds.
					if (!playBrakeSound)
					{
						if(wColl[0].rpm >= 150)
						{
						StartCoroutine(bHUD.audioManager("bicycleBreak", 0f));
						}
						playBrakeSound = true;
						Invoke("playBreakSound",2f);
					}
				
					if (goBackward )
					{
						// Reverse torque engages only once the front wheel has stopped or rolls
						// backwards, and then the light turns white; while it still rolls forwards
						// the bike is braked first.
						if (wColl[0].rpm <= 0)
						{

							wColl[0].motorTorque = -vehicleSpeed;
							wColl[1].motorTorque = -vehicleSpeed;
							wColl[0].brakeTorque =0f;
							wColl[1].brakeTorque =0f;

			
							redLight.color = Color.white;
						}
						else
						{
							redLight.color = Color.red;
							// Braking rests almost wholly on the rear wheel: 100000 there against
							// 0.01 at the front.
							wColl[0].brakeTorque = 0.01f;
							wColl[1].brakeTorque = 100000f;
						}
					}
					else
					{
						redLight.color = Color.red;
						wColl[0].brakeTorque = 0.01f;
						wColl[1].brakeTorque = 100000f;

					}
				}
				else
				{
					
					// Car reverse moves backwards 25 units per second with the steering sign
					// flipped, so the same input turns the car the other way than when driving
					// forward.
					vehicleToDrive.transform.Rotate(new Vector3(0f,-hor*50f,0f) *  Time.fixedDeltaTime);
					vehicleToDrive.transform.Translate (-Vector3.forward * 25f * Time.deltaTime);
					
						
				}
			}
			else
			{
				// On releasing the brake the light goes off and brake torque is removed, and
				// stopEmitTire hides the brake effects 3 seconds later; the IsInvoking check keeps
				// one pending call instead of one per physics step.
				if (!stop)
				{
					if(vehicleToDrive.tag != "Untagged")
					{
						redLight.enabled = false;
						ps.Stop();
					
						if(!IsInvoking("stopEmitTire"))
							Invoke("stopEmitTire",3f);
					
						wColl[0].brakeTorque =0f;
						wColl[1].brakeTorque =0f;		
					}
				}
			}
		

		
			// Skipped for a car, where wColl is null. The rear mesh copies its collider's world
			// pose, while the front mesh stays at a fixed local spot under steer_mesh and takes
			// only the collider's rotation.
			if (wColl != null)
			{
			
				Quaternion rotation;
				Vector3 position = new Vector3();
				wColl[1].GetWorldPose(out position, out rotation);
				wheelsMeshes[1].position  = position;
				wheelsMeshes[1].rotation = rotation;

				Quaternion rotation2;
				Vector3 position2 = new Vector3();
				wColl[0].GetWorldPose(out position2,out rotation2);
				wheelsMeshes[0].localPosition = new Vector3(0,-1.5f,0.7f);
				wheelsMeshes[0].rotation = rotation2;
			
				// Full horizontal input gives a 25 degree steer angle, so input -0.4 gives -10;
				// the same angle goes to the front collider and the steer mesh.
				float steering = CnControls.CnInputManager.GetAxis ("Horizontal")*25;
				wColl[0].steerAngle = steering;
				steerMesh.localEulerAngles = new Vector3(0, steering, 0);
			
				
				
			}
			
		
			// Zeroing the Z rotation every step keeps the vehicle from rolling onto its side.
			vehicleToDrive.transform.eulerAngles = new Vector3(vehicleToDrive.transform.eulerAngles.x,vehicleToDrive.transform.eulerAngles.y,0f);
		}

	}

	public void driveVehicle()
	{
		// Runs on every call, mounting or dismounting, whenever jetpackFuel is set.
		if (globalData.dataGlobal.jetpackFuel)
		{
			iBooton.jetpack();
		}

		if (vehicleToDrive != null)
		{
			if(!canControl)
			{
				// The bike's hierarchy must hold meshes/steer_mesh/front_wheel_mesh,
				// meshes/back_wheel_mesh, colliders with the front wheel as child 0 and the rear
				// as child 1, and effects with redLight, brakeEffect and brakeEffect_sand; if any
				// is missing, the chained Find calls throw.
				if (vehicleToDrive.tag == "vehicle_two_wheels")
				{
					wheels = new Transform[2];
					wheelsMeshes = new Transform[2];
					wColl = new WheelCollider[2];


					//meshes

					wheelsMeshes[0] = vehicleToDrive.transform.Find("meshes").Find("steer_mesh").Find("front_wheel_mesh");
					wheelsMeshes[1] = vehicleToDrive.transform.Find("meshes").Find("back_wheel_mesh");
					steerMesh = vehicleToDrive.transform.Find("meshes").Find("steer_mesh");

					wheels[0] = vehicleToDrive.transform.Find("colliders").GetChild (0);
					wheels[1] = vehicleToDrive.transform.Find("colliders").GetChild (1);

					wColl[0] = wheels[0].GetComponent<WheelCollider>();
					wColl[1] = wheels[1].GetComponent<WheelCollider>();

					redLight = vehicleToDrive.transform.Find("effects").Find("redLight").GetComponent<Light>();
					brakeEffect = vehicleToDrive.transform.Find("effects").Find("brakeEffect");
					brakeEffect_sand = vehicleToDrive.transform.Find("effects").Find("brakeEffect_sand");
					audioS = vehicleToDrive.GetComponent<AudioSource> ();
					ps = brakeEffect.GetComponent<ParticleSystem>();

					vehicleToDrive.GetComponent<Rigidbody>().isKinematic = false;
				
				
					UIdata[3].SetActive(false);

				
					bHUD.CancelInvoke("walkAudioFunc");
					// The walking controllers are disabled before parenting, and then the
					// character is snapped to the seat at local (0, 1.3, 0.56).
					transform.GetComponent<CharacterController>().enabled = false;
					transform.GetComponent<mainCharacterCtrl>().enabled = false;
					transform.SetParent(vehicleToDrive.transform,true);
					transform.localPosition = new Vector3(0f,1.3f,0.56f);
					transform.localRotation = Quaternion.identity;
					vehicleToDrive.GetComponent<NavMeshAgent>().enabled = false;
					stop_btn.SetActive(true);
					gaz_btn.SetActive(true);
					canControl = true;
					globalData.dataGlobal.naMaszynie = true;
					iBooton.sprawdzKomendy();
					characterAnim.SetBool("rower", true);
				
				}
				else if (vehicleToDrive.tag == "auto")
				{
					// A car is taken from its own controller: pending invokes are cancelled, the
					// agent path is cleared and samochod_ctrl is disabled. The "Untagged" tag set
					// below is what FixedUpdate and getOutOfTheBike test.
					samochod_ctrl samochod = vehicleToDrive.GetComponent<samochod_ctrl>();
					wColl = null;
					samochod.CancelInvoke();
					samochod.agent.path = new NavMeshPath();
					samochod.enabled = false; 
					transform.GetChild(0).gameObject.SetActive(false);				
					vehicleToDrive.tag = "Untagged";
					// This 10-unit NavMeshObstacle is destroyed again on dismount.
					NavMeshObstacle obstacle = vehicleToDrive.AddComponent<NavMeshObstacle>();
					vehicleToDrive.GetComponent<Rigidbody>().isKinematic = false;
					vehicleToDrive.GetComponent<Rigidbody>().useGravity = true;

					foreach(GameObject go in UIdata)
					{
						go.SetActive(false);
					}

					obstacle.center = Vector3.zero;
					obstacle.size = (Vector3.one) * 10;
					// Only the car branch re-enables this component; getOutOfTheBike disables it.
					this.enabled = true;
				
					bHUD.CancelInvoke("walkAudioFunc");
					transform.GetComponent<CharacterController>().enabled = false;
					transform.GetComponent<mainCharacterCtrl>().enabled = false;
					transform.SetParent(vehicleToDrive.transform,true);
					transform.localPosition = new Vector3(0f,1.3f,0.56f);
					transform.localRotation = Quaternion.identity;
					vehicleToDrive.GetComponent<NavMeshAgent>().enabled = false;
					stop_btn.SetActive(true);
					gaz_btn.SetActive(true);
					canControl = true;
					globalData.dataGlobal.naMaszynie = true;
					// Unlike the bike, the car carries the main camera along as a child.
					Camera.main.transform.SetParent(vehicleToDrive.transform);
					iBooton.sprawdzKomendy();
					characterAnim.SetBool("rower",true);
					characterAnim.Play("bazooka_rower");
				}
			}
			else
			{
				StartCoroutine(getOutOfTheBike());
			}
		}
	}//en func

	/// <summary>
	/// Undoes driveVehicle's setup; the camera is detached before and after a one-frame wait.
	/// </summary>
	IEnumerator getOutOfTheBike()
	{
		if(vehicleToDrive.tag != "Untagged")
		{
			wColl[0].brakeTorque = 0.01f;
			wColl[1].brakeTorque = 100000f;

		}

		Camera.main.transform.SetParent(null);
		yield return new WaitForEndOfFrame();
		GetComponent<mainCharacterCtrl>().celownik.gameObject.SetActive(true);
		GetComponent<mainCharacterCtrl>().celownik.GetComponent<celownik>().StartCoroutine("ustawCelownik");

		GetComponent<mainCharacterCtrl>().szk.gameObject.SetActive(false);
		transform.SetParent(null);

		Camera.main.transform.SetParent(null);

		// Sets the character down 4 units to its own left and levels it to its yaw alone, dropping
		// the tilt it took from the vehicle while parented.
		transform.position += - transform.right * 4;
		transform.eulerAngles = new Vector3(0,transform.rotation.eulerAngles.y,0);

		transform.GetComponent<CharacterController>().enabled = true;
		transform.GetComponent<mainCharacterCtrl>().enabled = true;
		// Disabling this component stops FixedUpdate's crosshair and driving work after dismount.
		transform.GetComponent<vehicleController>().enabled = false;
		transform.GetChild(0).gameObject.SetActive(true);

		foreach(GameObject go in UIdata)
		{
			go.SetActive(true);
		}
	
		characterAnim.Play("idle_maincharacter");

		stop_btn.SetActive(false);
		gaz_btn.SetActive(false);
		come_in.SetActive(false);

		// Must come before the tag is reset to "auto", since "Untagged" is how a car is told apart
		// from a bike.
		if(vehicleToDrive.tag == "Untagged")
		{
			Destroy(vehicleToDrive.GetComponent<NavMeshObstacle>());
			vehicleToDrive.GetComponent<samochod_ctrl>().enabled = true;
			vehicleToDrive.GetComponent<samochod_ctrl>().uruchom();
			vehicleToDrive.tag = "auto";
		}

		vehicleToDrive.GetComponent<Rigidbody>().isKinematic = true;
		vehicleToDrive.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;


		canControl = !canControl;
		globalData.dataGlobal.naMaszynie = false;
		characterAnim.SetBool("rower", false);
		iBooton.sprawdzKomendy();

	}

	void stopEmitTire()
	{
		brakeEffect.gameObject.SetActive(false);
		brakeEffect_sand.gameObject.SetActive(false);
	}

	void playBreakSound()
	{
		playBrakeSound = false;
	}
}
