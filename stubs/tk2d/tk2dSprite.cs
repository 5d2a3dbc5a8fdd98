// Stand-in for the 2D Toolkit sprite: keeps the sprite id and colour; nothing is drawn. Sprite names
// map to ids through one shared table: a name not seen before gets the next free id from 1000.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSprite : MonoBehaviour {
	static Dictionary<string, int> idsByName = new Dictionary<string, int>();
	static Dictionary<int, string> namesById = new Dictionary<int, string>();

	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;

	public int spriteId {
		get { return _spriteId; }
		set { _spriteId = value; }
	}

	public Color color {
		get { return _color; }
		set { _color = value; }
	}

	// The name the shown sprite was set by, or null when it was only set by id.
	public string spriteName {
		get {
			string name;
			return namesById.TryGetValue(_spriteId, out name) ? name : null;
		}
	}

	public void SetSprite(int newSpriteId) {
		_spriteId = newSpriteId;
	}

	public void SetSprite(string name) {
		_spriteId = GetSpriteIdByName(name);
	}

	public static int GetSpriteIdByName(string name) {
		int id;
		if(!idsByName.TryGetValue(name, out id)) {
			id = 1000 + idsByName.Count;
			idsByName[name] = id;
			namesById[id] = name;
		}
		return id;
	}
}
