/*
 * Holds game-wide state in static fields shared across scripts, together with the rules for
 * health, experience, unlocks, game over and winning. Persistent values (hpGracza, exp, lvl and
 * the unlock keys) live in PlayerPrefs. The statics hold scene references such as graczGlowny,
 * expTxt, lvlTxt, infoUnlocked and endMission, which must be assigned before the methods that read
 * them run. A hit goes through hpGracza and can end in koniecGryFunc. Experience goes through
 * dodajExp, which can raise the level and call infoUnlockedFunc to announce a new power-up or
 * weapon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace globalData {
    public class dataGlobal : MonoBehaviour {
        public static int liczbaAut;
        public static AudioClip graczDostal;
        public static AudioSource graczAudio;
        public static GameObject graczGlowny;
        public static List<GameObject> auta = new List<GameObject>();
        public static List<GameObject> anteny = new List<GameObject>();
        /// <summary>
        /// Filled by factory_ctrl with the pieces of a factory hit by a rocket.
        /// </summary>
        public static List<GameObject> fabryki = new List<GameObject>();
        public static List<GameObject> p_ulica = new List<GameObject>();
        public static List<GameObject> p_cywile = new List<GameObject>();

        public static int liczbaCywili;
        public static Vector3 cel;
        public static GameObject bronDoWlaczenia;
        public static int wynik;
        public static float poziomZadowolenia;
        public static bool jetpack = false;
        public static bool jetpackFuel = false;
        public static bool naMaszynie;
        public static int liczbaItemow;
        public static string rodzajItemu = "jetpack";
        public static Image hpImg;
        public static Text hpText;
        public static bool koniecGry;
        public static Animator camAnim;
        public static bool mozeStrzelac;
        public static int liczbaMechow;
        public static tworcaMechow tmechow;
        /// <summary>
        /// Set by hakCtrl when the hook is launched; while it is true, enableComeIn keeps the
        /// player's vehicle on trigger exit.
        /// </summary>
        public static bool uruchomHak;
        public static Vector3 hakPosition;
        public static GameObject videoAd;
        public static GameObject plusAmmo;
        /// <summary>
        /// Lock overlays, one per unlock tier. dodajExp destroys one when its level is reached and
        /// enables the Button on its parent; a null slot counts as already unlocked.
        /// </summary>
        public static GameObject[] lockedPowerups = new GameObject[4];
        public static GameObject[] lockedWeapons = new GameObject[5];
        public static bool inTutorial;
        public static Text score;
        public static GameObject endMission;
        public static Text expTxt;
        public static Text lvlTxt;
        public static bool robotJestWScenie;
        public static int iloscRobotow;
        public static bool atakowanie;
        public static GameObject infoUnlocked;
        public static List<GameObject> robotyGracza = new List<GameObject>();
        public static List<GameObject> atakujaceMniePostacie = new List<GameObject>();

        public static bool inPause;


        /// <summary>
        /// Reduces rodzajItemu to one name by substring, checked in a fixed order, so a value
        /// containing both rakieta and hak becomes rakieta; anything that matches nothing also
        /// becomes rakieta.
        /// </summary>
        public static void ustawRodzajItemu() {
            if (rodzajItemu.Contains("rakieta")) {
                rodzajItemu = "rakieta";
            } else if (rodzajItemu.Contains("jetpack")) {
                rodzajItemu = "jetpack";
            } else if (rodzajItemu.Contains("rower")) {
                rodzajItemu = "rower";
            } else if (rodzajItemu.Contains("hak")) {
                rodzajItemu = "hak";
            } else if (rodzajItemu.Contains("robot")) {
                rodzajItemu = "robot";
            } else if (rodzajItemu.Contains("hp")) {
                rodzajItemu = "hp";
            } else {
                rodzajItemu = "rakieta";
            }
        }

        public static void hpGracza(int wartoscDoOdjecia) {
            // The health bar and text are found by tag on first use and cached in the statics.
            if (hpImg == null) {
                hpImg = GameObject.FindGameObjectWithTag("hpImg").GetComponent<Image>();
                hpText = GameObject.FindGameObjectWithTag("hpText").GetComponent<Text>();
            }

            // Random.Range with ints excludes the upper bound, so this is 0 or 1, and a call deals
            // damage half the time.
            int losowaLiczba = Random.Range(0, 2);

            // 1 - dostal
            // 0 - nie
            if (losowaLiczba == 1) {
                graczAudio.PlayOneShot(graczDostal);
                // Health is kept in PlayerPrefs, so it carries across scenes. With 100 stored and
                // 30 damage it becomes 70, and the bar fills to 0.7.
                int aktualnyHP = PlayerPrefs.GetInt("hpGracza") - wartoscDoOdjecia;
                PlayerPrefs.SetInt("hpGracza", aktualnyHP);


                if (aktualnyHP <= 0) {
                    koniecGry = true;
                    hpText.text = "HP 0/100";
                    // Stored health goes back to 100 before game over, so the next run starts
                    // full.
                    PlayerPrefs.SetInt("hpGracza", 100);
                    koniecGryFunc();
                } else {
                    graczGlowny.GetComponent<Animator>().Play("bazooka_dostal");
                    hpImg.fillAmount = aktualnyHP / 100f;
                    hpText.text = "HP " + aktualnyHP.ToString() + "/100";
                }
            }
        }

        public static void dodajExp() {
            int expPlayer = PlayerPrefs.GetInt("exp");
            int lvlPlayer = PlayerPrefs.GetInt("lvl");
            // The gain is 25 to 44 plus twice the level. At level 3 with 80 exp and a roll of 30,
            // exp becomes 116, which the loop turns into level 4 with 16 exp; a large enough gain
            // adds several levels.
            expPlayer += Random.Range(25, 45) + (PlayerPrefs.GetInt("lvl") * 2);
            if (expPlayer >= 100) {
                while (expPlayer >= 100) {
                    lvlPlayer += 1;
                    expPlayer -= 100;
                }
                expTxt.text = "Exp " + expPlayer.ToString() + "/100";
                lvlTxt.text = string.Format("Level {0}", lvlPlayer.ToString());
                PlayerPrefs.SetInt("exp", expPlayer);
                PlayerPrefs.SetInt("lvl", lvlPlayer);

            } else {
                expTxt.text = string.Format("Exp {0}/100", expPlayer.ToString());
                PlayerPrefs.SetInt("exp", expPlayer);
            }

            // POWERUP
            if (PlayerPrefs.GetInt("lvl") >= 20) {
                if (lockedPowerups[3] != null) {
                    // Unity destroys objects at the end of the frame, so the overlay's parent can
                    // still be read on the next line; on later calls the slot compares equal to
                    // null and is skipped.
                    Destroy(lockedPowerups[3]);
                    lockedPowerups[3].transform.parent.GetComponent<Button>().interactable = true;
                    infoUnlockedFunc("POWER-UP", 4,"CALL POLICE");
                    PlayerPrefs.SetInt("powerUps", 4);
                }
            } else if (PlayerPrefs.GetInt("lvl") >= 15) {
                if (lockedPowerups[2] != null) {
                    Destroy(lockedPowerups[2]);
                    lockedPowerups[2].transform.parent.GetComponent<Button>().interactable = true;
                    infoUnlockedFunc("POWER-UP",3, "HARPOON");
                    PlayerPrefs.SetInt("powerUps", 3);
                }
            } else if (PlayerPrefs.GetInt("lvl") >= 10) {
                if (lockedPowerups[1] != null) {
                    Destroy(lockedPowerups[1]);
                    lockedPowerups[1].transform.parent.GetComponent<Button>().interactable = true;
                    infoUnlockedFunc("POWER-UP", 2,"CALL BIKE");
                    PlayerPrefs.SetInt("powerUps", 2);
                }
            } else if (PlayerPrefs.GetInt("lvl") >= 5) {
                if (lockedPowerups[0] != null) {
                    Destroy(lockedPowerups[0]);
                    lockedPowerups[0].transform.parent.GetComponent<Button>().interactable = true;
                    infoUnlockedFunc("POWER-UP", 1,"JETPACK");
                    PlayerPrefs.SetInt("powerUps", 1);
                }
            }

            // WEAPON
            if (PlayerPrefs.GetInt("lvl") >= 30) {
                if (lockedWeapons[4] != null) {
                    Destroy(lockedWeapons[4]);
                    lockedWeapons[4].transform.parent.GetComponent<Button>().interactable = true;
                    infoUnlockedFunc("WEAPON", 9,"BAZOOKA");
                    PlayerPrefs.SetInt("bazooka", 1);
                }
            } else if (PlayerPrefs.GetInt("lvl") >= 25) {
                if (lockedWeapons[3] != null) {
                    Destroy(lockedWeapons[3]);
                    lockedWeapons[3].transform.parent.GetComponent<Button>().interactable = true;
                    infoUnlockedFunc("WEAPON", 8, "GRENADE");
                    PlayerPrefs.SetInt("grenade", 1);
                }
            } else if (PlayerPrefs.GetInt("lvl") >= 17) {
            } else if (PlayerPrefs.GetInt("lvl") >= 12) {
                if (lockedWeapons[1] != null) {
                    Destroy(lockedWeapons[1]);
                    lockedWeapons[1].transform.parent.GetComponent<Button>().interactable = true;
                    infoUnlockedFunc("WEAPON", 7,"MK4");
                    PlayerPrefs.SetInt("mk4", 1);
                }
            } else if (PlayerPrefs.GetInt("lvl") >= 4) {
                if (lockedWeapons[0] != null) {
                    Destroy(lockedWeapons[0]);
                    lockedWeapons[0].transform.parent.GetComponent<Button>().interactable = true;
                    infoUnlockedFunc("WEAPON", 6, "UZI");
                    PlayerPrefs.SetInt("uzi", 1);
                }
            }
        }

        /// <summary>
        /// Fills the notice from a fixed child layout: the first child is the board, whose first
        /// child holds the heading text, second the item image and third the name. weaponImg
        /// indexes mainCharacterCtrl.imgItemu, using 1 to 4 for power-ups and 6 to 9 for weapons.
        /// </summary>
        public static void infoUnlockedFunc(string info, int weaponImg, string nameOf) {            
            mainCharacterCtrl mch = graczGlowny.transform.GetComponent<mainCharacterCtrl>();
            Transform infoBoard = infoUnlocked.transform.GetChild(0);
            infoBoard.GetChild(0).GetChild(0).GetComponent<Text>().text = string.Format("(i) NEW {0} UNLOCKED", info);
            infoBoard.GetChild(1).GetComponent<Image>().sprite = mch.imgItemu[weaponImg];
            infoBoard.GetChild(2).GetComponent<Text>().text = nameOf;

            infoUnlocked.SetActive(true);
        }

        public static void koniecGryFunc() {   
            // The interstitial is skipped once a noAds key exists in PlayerPrefs.
            if (!PlayerPrefs.HasKey("noAds")) {
                AdMob_Manager.Instance.LoadInterstitial(true);
            }
            GameObject endLvlAnim = GameObject.FindGameObjectWithTag("gameOver");
            endLvlAnim.GetComponent<Animator>().Play("anim_gameOver");

            // FindGameObjectWithTag finds only active objects, so this lookup has to come before
            // the UI is hidden below.
            GameObject wstepnyUI = GameObject.FindGameObjectWithTag("wstepnyUI");
            mainCharacterCtrl mchc = graczGlowny.GetComponent<mainCharacterCtrl>();
            if (globalData.dataGlobal.naMaszynie) {
                // When the player is on a machine, removing the Rigidbody at the root stops
                // physics from moving it during the end sequence.
                DestroyObject(graczGlowny.transform.root.GetComponent<Rigidbody>());
            }

            wstepnyUI.SetActive(false);
            mchc.resetujScene();
            Animator g = graczGlowny.GetComponent<Animator>();
            camAnim = Camera.main.GetComponent<Animator>();
            camAnim.Play("anim_camEnd");
            g.Play("bazooka_koniecgry");
        }

        public static void dodajMecha() {
            tmechow.dodajMechaDoPlanszy();
        }

        public static void win() {
            // The level advances only when the loaded mission is the player's current one. With
            // lvl 5, finishing mission 5 stores 6, while replaying mission 3 leaves it at 5.
            if (PlayerPrefs.GetInt("loadedLvl") == PlayerPrefs.GetInt("lvl")) {
                PlayerPrefs.SetInt("lvl", PlayerPrefs.GetInt("lvl") + 1);
            }
            endMission.SetActive(true);
        }
    }
}
