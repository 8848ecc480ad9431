/*
 * Starts a game by turning on play, starting mech spawning and hiding the menu panel.
 * sprawdzCzyKupiono does this only when the southCity key exists or SKUdoKupienia is in the bought
 * list, while rozpocznij does it unconditionally.
 */
using System.Collections.Generic;
using UnityEngine;

public class rozpocznijGre : MonoBehaviour {

	public GameObject menuPanel;
	public tworcaMechow tm;
	public playGame pg;
	public string SKUdoKupienia;
	List<string> kupioneRzeczy = new List<string>();

	void Start(){

	}
	public void sprawdzCzyKupiono(){

        if (PlayerPrefs.HasKey("southCity"))
        {
            pg.playGameOn();
            tm.rozpocznijTworzenieMechow();
            menuPanel.SetActive(false);
        }
        else
        {
            if (kupioneRzeczy.Contains(SKUdoKupienia))
            {
                pg.playGameOn();
                tm.rozpocznijTworzenieMechow();
                menuPanel.SetActive(false);
            }
        }
	}
	public void rozpocznij(){
		pg.playGameOn ();
		tm.rozpocznijTworzenieMechow ();
		menuPanel.SetActive (false);
	}
}
