// Stand-in for UnityEngine.ParticleSystem (Unity 4 members): keeps its settings and counts what it
// emits; nothing is drawn.
namespace UnityEngine {
	public class ParticleSystem : Component {
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float playbackSpeed = 1f;
		public float startRotation;
		public float startSize = 1f;
		public float startSpeed = 5f;
		public float startLifetime = 5f;
		public Color startColor = Color.white;
		public bool loop = true;
		public bool playOnAwake = true;
		internal bool playing;
		// Particles emitted by Emit, for the tests.
		public int emitted;

		public bool isPlaying { get { return playing; } }

		void OnEnable() {
			if(playOnAwake) playing = true;
		}

		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Pause() { playing = false; }
		public void Clear() { }
		public void Emit(int count) { emitted += count; }
	}
}
