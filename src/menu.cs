/*
 * Menu behaviour whose Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class menu : MonoBehaviour {

    void Start () {
    }

    void Update () {
    }
}
