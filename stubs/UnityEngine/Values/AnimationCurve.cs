// Stand-in for UnityEngine.AnimationCurve: keys joined by Hermite segments, clamped before the first and after the last.
using System;

namespace UnityEngine {
	[Serializable]
	public class AnimationCurve {
		// A public field (sorted by time before use), so the engine's copy on Instantiate carries it.
		public Keyframe[] keys;

		public AnimationCurve() { keys = new Keyframe[0]; }

		public AnimationCurve(params Keyframe[] keys) {
			this.keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
			Array.Sort(this.keys, (p, q) => p.time.CompareTo(q.time));
		}

		public int length { get { return keys == null ? 0 : keys.Length; } }

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) {
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}

		public float Evaluate(float time) {
			Keyframe[] k = keys;
			if(k == null || k.Length == 0) return 0f;
			for(int j = 1; j < k.Length; j++) {
				if(k[j].time < k[j - 1].time) { Array.Sort(k, (p, q) => p.time.CompareTo(q.time)); break; }
			}
			if(time <= k[0].time) return k[0].value;
			if(time >= k[k.Length - 1].time) return k[k.Length - 1].value;
			int i = 1;
			while(k[i].time <= time) i++;
			Keyframe a = k[i - 1], b = k[i];
			float dt = b.time - a.time;
			if(dt <= 0f) return b.value;
			if(float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float s = (time - a.time) / dt;
			float s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
				+ (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}
}
