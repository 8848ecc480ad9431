/*
 * Scrolls this object's main texture every frame by elapsed time times per-axis speeds, so the
 * surface appears to flow.
 */
using UnityEngine;

public class WaterFlow : MonoBehaviour
{
    public float m_SpeedU = 0.1f;
    public float m_SpeedV = -0.1f;

    void Update()
    {
        float x = Time.time * m_SpeedU;
        float y = Time.time * m_SpeedV;

        if (GetComponent<Renderer>())
        {
            GetComponent<Renderer>().material.mainTextureOffset = new Vector2(x, y);
        }
    }
}
