using System.Collections;
using UnityEngine;

public class waitForIABMenager : MonoBehaviour
{
    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return new WaitUntil(() => IAS_Manager.Instance);
        GetComponent<IAS_HandlerCanvas>().enabled = true;
    }
}
