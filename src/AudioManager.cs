/*
 * Central audio hub: Awake stores the instance in the static manager field so any code can call
 * it. Each sound effect is a new copy of the audioObject prefab, which plays its clip and then
 * removes itself. Music runs on the single mainAudio source. The day, night and battle calls only
 * stop that source, and the battle call also clears its clip.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{

    public static AudioManager manager;
    public AudioObject audioObject;

    [Range(0.0f, 1.0f)]
    public float musicVolume = 1;
    public float musicMasterVol = 1;
    public float sfxMasterVol = 1;

    public AudioClip menuMusic;
    public AudioClip victoryMusic;
    public AudioClip failMusic;
    public AudioClip checkpointSfx;
    public AudioClip boxPickupClip;
    public AudioClip[] damaged;
    public AudioClip wheelSkid;
    public AudioClip explode;
    public AudioClip bombDrop;

    //music audio
    public AudioSource mainAudio;
    float timer;

    void Start()
    {

    }

    void Awake()
    {
        manager = this;
    }

    public AudioObject playSfx2D(AudioClip clip)
    {
        // Volume and clip are set on the copy before its Start runs, and Start is where
        // AudioObject reads the clip; a null clip makes the copy destroy itself.
        AudioObject audio = (AudioObject)Instantiate(audioObject);
        audio.source.volume = sfxMasterVol;
        audio.clip = clip;

        return audio;
    }

    public AudioObject playSfx(AudioClip clip, Vector3 pos)
    {
        AudioObject audio = playSfx2D(clip);
        audio.source.volume = sfxMasterVol;
        audio.transform.position = pos;

        return audio;
    }

    public void playDayMusic()
    {
        mainAudio.Stop();
    }

    public void playNightMusic()
    {
        mainAudio.Stop();
    }

    public void playBattleMusic()
    {
        mainAudio.Stop();
        mainAudio.clip = null;
    }

    public void playMenuMusic()
    {
        swapMusic(menuMusic);
    }

    public void playVictoryMusic()
    {
        swapMusic(victoryMusic);
    }

    public void playFailMusic()
    {
        swapMusic(failMusic);
    }

    public void stopMusic()
    {
        mainAudio.Stop();
    }

    /// <summary>
    /// Plays newClip only if it is already the assigned clip (restarting it if stopped) or if no
    /// clip is assigned. With a different clip loaded the call does nothing, so switching tracks
    /// needs a clear first, like the one in playBattleMusic.
    /// </summary>
    void swapMusic(AudioClip newClip)
    {
        if(newClip != null)
        {
            if(newClip == mainAudio.clip)
            {
                if (mainAudio.isPlaying == false)
                    mainAudio.Play();
            }
            else
            {
                if(mainAudio.clip == null)
                {
                    mainAudio.clip = newClip;
                    // Volume is fixed when the track starts, so later changes to musicVolume or
                    // musicMasterVol do not reach a track already playing.
                    mainAudio.volume = musicVolume * musicMasterVol;
                    mainAudio.Play();
                }
            }
        }

    }

    void Update()
    {
       
    }

}
