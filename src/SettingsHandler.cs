using UnityEngine;

// Settings screen: inverted pitch, sound effects and music on or off, each kept in PlayerPrefs and
// applied again when the game starts.
public class SettingsHandler : MonoBehaviour {

	public tk2dTextMesh invertText;
	public tk2dTextMesh sfxText;
	public tk2dTextMesh musicText;

	private const string onText = "ON";
	private const string offText = "OFF";

	private bool invertOn;
	private bool sfxOn = true;
	private bool musicOn = true;

	void Awake () {
		loadSettings();
		applySettings();
	}

	void Start () {
		// AudioManager may wake after this object, so the volumes are applied once more here.
		applySettings();
		updateScreen();
	}

	public void init(){
		gameObject.SetActive(true);
		readSettings();
		updateScreen();
	}

	public void toggleInvert(){
		Aircraft.INVERT = (Aircraft.INVERT < 0) ? 1f : -1f;
		invertOn = Aircraft.INVERT < 0;
		PlayerPrefs.SetInt("invertControls", invertOn ? 1 : 0);
		updateScreen();
	}

	public void toggleSfx(){
		readSettings();
		sfxOn = !sfxOn;
		applySettings();
		PlayerPrefs.SetInt("sfxOn", sfxOn ? 1 : 0);
		updateScreen();
	}

	public void toggleMusic(){
		readSettings();
		musicOn = !musicOn;
		applySettings();
		PlayerPrefs.SetInt("musicOn", musicOn ? 1 : 0);
		updateScreen();
	}

	void loadSettings(){
		invertOn = PlayerPrefs.GetInt("invertControls", 0) == 1;
		sfxOn = PlayerPrefs.GetInt("sfxOn", 1) == 1;
		musicOn = PlayerPrefs.GetInt("musicOn", 1) == 1;
	}

	// Takes the settings from the values in use, so the screen shows what the game really does.
	void readSettings(){
		invertOn = Aircraft.INVERT < 0;
		if(AudioManager.manager != null){
			sfxOn = AudioManager.manager.sfxMasterVol > 0;
			musicOn = AudioManager.manager.musicMasterVol > 0;
		}
	}

	void applySettings(){
		Aircraft.INVERT = invertOn ? -1f : 1f;
		AudioManager audio = AudioManager.manager;
		if(audio != null){
			audio.sfxMasterVol = sfxOn ? 1f : 0f;
			audio.musicMasterVol = musicOn ? 1f : 0f;
			// The music already playing follows at once, as swapMusic sets it for a new track.
			if(audio.mainAudio != null){
				audio.mainAudio.volume = audio.musicVolume * audio.musicMasterVol;
			}
		}
	}

	void updateScreen(){
		if(invertText != null){
			invertText.text = invertOn ? onText : offText;
		}
		if(sfxText != null){
			sfxText.text = sfxOn ? onText : offText;
		}
		if(musicText != null){
			musicText.text = musicOn ? onText : offText;
		}
	}
}
