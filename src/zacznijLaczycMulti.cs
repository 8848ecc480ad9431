/*
 * Fills the name field with "Quest" plus a random number from 0 to 999. ok saves it as playerName,
 * shows the connection object and destroys the parent panel 0.15 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class zacznijLaczycMulti : MonoBehaviour {

	public InputField nick;
	public GameObject connection;

	void Start()
	{
		nick.text = "Quest" + Random.Range(0,1000).ToString();
	}

	public void ok(){
		PlayerPrefs.SetString("playerName",nick.text);

		connection.SetActive(true);

		StartCoroutine("zniszcz");

	}//en func

		IEnumerator zniszcz(){
				yield return new WaitForSeconds(0.15f);
				Destroy(transform.parent.gameObject);
		}//end func
}
