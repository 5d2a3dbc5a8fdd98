/*
 * Each unpaused frame rolls the flame by a random angle. While the plane is enabled and
 * controllable, it also scales the flame by 1.5 times speed over top air speed plus small noise,
 * clamped to 1–2.5.
 */
using UnityEngine;

public class JetFlame : MonoBehaviour {

    public Aircraft plane;

    void Start()
    {

    }

    void Update()
    {
        if (Main.instance.gameHandler.isPaused == true)
            return;

        //rotate
        transform.Rotate(Vector3.forward * Random.value * 360.0f);

        if(plane.enableControl == true && plane.enabled == true)
            transform.localScale = Vector3.one * Mathf.Clamp(1.5f * plane.speed/plane.topAirSpeed + Random.value * 0.1f, 1.0f, 2.5f);
    }
}
