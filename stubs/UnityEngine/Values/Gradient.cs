// Stand-in for UnityEngine.Gradient: colour and alpha keys blended linearly (white by default).
using System;

namespace UnityEngine {
	[Serializable]
	public class Gradient {
		// Public fields (sorted by time before use), so the engine's copy on Instantiate carries them.
		public GradientColorKey[] colorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		/// <summary>
		/// Unlike Unity, whose colorKeys and alphaKeys getters return copies, these fields hand
		/// back the live arrays, so editing an element changes the gradient without calling
		/// SetKeys.
		/// </summary>
		public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) {
			this.colorKeys = (GradientColorKey[])colorKeys.Clone();
			this.alphaKeys = (GradientAlphaKey[])alphaKeys.Clone();
			SortKeys();
		}

		void SortKeys() {
			if(colorKeys != null) Array.Sort(colorKeys, (p, q) => p.time.CompareTo(q.time));
			if(alphaKeys != null) Array.Sort(alphaKeys, (p, q) => p.time.CompareTo(q.time));
		}

		bool Sorted() {
			if(colorKeys != null) for(int i = 1; i < colorKeys.Length; i++) if(colorKeys[i].time < colorKeys[i - 1].time) return false;
			if(alphaKeys != null) for(int i = 1; i < alphaKeys.Length; i++) if(alphaKeys[i].time < alphaKeys[i - 1].time) return false;
			return true;
		}

		public Color Evaluate(float time) {
			if(!Sorted()) SortKeys();
			time = Mathf.Clamp01(time);
			Color c = Color.white;
			GradientColorKey[] ck = colorKeys;
			if(ck != null && ck.Length > 0) {
				int i = 0;
				while(i < ck.Length && ck[i].time <= time) i++;
				if(i == 0) c = ck[0].color;
				else if(i == ck.Length) c = ck[ck.Length - 1].color;
				else {
					GradientColorKey k0 = ck[i - 1], k1 = ck[i];
					float span = k1.time - k0.time;
					c = span > 0f ? Color.Lerp(k0.color, k1.color, (time - k0.time) / span) : k1.color;
				}
			}
			float alpha = 1f;
			GradientAlphaKey[] ak = alphaKeys;
			if(ak != null && ak.Length > 0) {
				int i = 0;
				while(i < ak.Length && ak[i].time <= time) i++;
				if(i == 0) alpha = ak[0].alpha;
				else if(i == ak.Length) alpha = ak[ak.Length - 1].alpha;
				else {
					GradientAlphaKey k0 = ak[i - 1], k1 = ak[i];
					float span = k1.time - k0.time;
					alpha = span > 0f ? Mathf.Lerp(k0.alpha, k1.alpha, (time - k0.time) / span) : k1.alpha;
				}
			}
			c.a = alpha;
			return c;
		}
	}
}
