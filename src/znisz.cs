/*
 * Destroys its object after czasDoZniszczenia seconds, or after 0.5 seconds for objects named
 * "punkty(Clone)".
 */
using UnityEngine;

public class znisz : MonoBehaviour {

	public float czasDoZniszczenia = 6f;
	void Start () {
		if(transform.name == "punkty(Clone)")
		{
			Invoke("zniszObj",0.5f);

		}else
		Invoke("zniszObj",czasDoZniszczenia);
	}
	
	void zniszObj(){
		Destroy(transform.gameObject);

	}//en func
}
