// Stand-in for Unity's audio: nothing is played; a source keeps its clip, volume, pitch and whether
// it is playing (until the clip's length has passed, unless it loops).
namespace UnityEngine {
	public class AudioClip : Object {
		public float length;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.length = lengthSamples / (float)Mathf.Max(1, frequency);
			return clip;
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool mute;
		public bool playOnAwake = true;
		internal bool playing;
		internal float startedAt;
		// Every clip played once through PlayOneShot, for the tests.
		public int oneShots;

		public bool isPlaying {
			get {
				if(playing && !loop && clip != null && clip.length > 0f && Time.time - startedAt >= clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch))) playing = false;
				return playing;
			}
		}

		public float time {
			get { return playing ? Time.time - startedAt : 0f; }
		}

		void OnEnable() {
			if(playOnAwake && clip != null) Play();
		}

		void OnDisable() {
			playing = false;
		}

		public void Play() {
			playing = true;
			startedAt = Time.time;
		}

		public void Stop() { playing = false; }

		public void Pause() { playing = false; }

		public void PlayOneShot(AudioClip oneShot) { oneShots++; }

		public void PlayOneShot(AudioClip oneShot, float volumeScale) { oneShots++; }
	}
}
