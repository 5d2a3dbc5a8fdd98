// Stand-in for UnityEngine.LayerMask: a bit mask of the 32 layers, with the game's layer names.
using System;

namespace UnityEngine {
	[Serializable]
	public struct LayerMask {
		public static string[] layerNames = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Landing", "", "EnemyBullet", "Player", "Enemy", "", "", "",
			"", "", "", "", "", "", "", "",
			"", "", "", "", "", "", "", ""
		};

		int m_Mask;

		public int value {
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask mask; mask.m_Mask = intVal; return mask; }

		public static int NameToLayer(string layerName) {
			if(string.IsNullOrEmpty(layerName)) return -1;
			for(int i = 0; i < layerNames.Length; i++) {
				if(layerNames[i] == layerName) return i;
			}
			return -1;
		}

		public static string LayerToName(int layer) {
			if(layer < 0 || layer >= layerNames.Length) return "";
			return layerNames[layer] ?? "";
		}

		public static int GetMask(params string[] layerNames) {
			int mask = 0;
			// A null array gives 0 here, unlike Unity, which throws ArgumentNullException.
			if(layerNames == null) return 0;
			foreach(string name in layerNames) {
				int layer = NameToLayer(name);
				if(layer != -1) mask |= 1 << layer;
			}
			return mask;
		}
	}
}
