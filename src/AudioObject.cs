/*
 * One-shot sound holder: Start plays the assigned clip and destroys the object after the clip's
 * length, or destroys it at once if no clip was set.
 */
using UnityEngine;

public class AudioObject : MonoBehaviour {

    public AudioClip clip;
    public AudioSource source;

    void Start () {
        if (clip == null)
        {
            Destroy(gameObject);
        }
        else
        {
            source.clip = clip;
            source.Play();

            Destroy(gameObject, clip.length);
        }
	}

    void Update()
    {

    }
}
