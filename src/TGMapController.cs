using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The path of tiles the hero hops on. It starts under the hero at (20, 20), each next tile one
/// step +x or +y at random, keeps growing ahead as the hero hops and puts coins on some tiles.
/// Its children are the tiles.
/// </summary>
public class TGMapController : MonoBehaviour {

	public TGGameController game;
	public Transform tilePrefab;
	public Transform coinPrefab;
	/// <summary>
	/// The theme: "original", "green" or "purple". The background and the tiles take it.
	/// </summary>
	public string currentObjectType = "original";
	public int tilesAhead = 20;
	public float coinChance = 0.15f;

	private Vector3 pathEnd = new Vector3(20, 20, 0);
	private int tileCount;

	void Awake () {
		string[] types = { "original", "green", "purple" };
		currentObjectType = types[Random.Range(0, types.Length)];
	}

	// Use this for initialization
	void Start () {
		NotificationCenter.DefaultCenter.AddObserver(this, "playerPositionChangedAndStillAlive");
		// The hero starts on the first tile.
		game.lastTile = AddTile(pathEnd);
		GrowPath(pathEnd);
	}

	void playerPositionChangedAndStillAlive () {
		GrowPath(game.player.targetPos);
	}

	/// <summary>
	/// Lays tiles until the path's end is tilesAhead steps from the hero at from.
	/// </summary>
	void GrowPath (Vector3 from) {
		while (TGUtility.ManhatonRoundedDistanceWith(pathEnd, TGUtility.IntlizeVector(from)) < tilesAhead) {
			if (Random.Range(0, 2) == 0) {
				pathEnd.x += 1;
			}
			else {
				pathEnd.y += 1;
			}
			AddTile(pathEnd);
		}
	}

	Transform AddTile (Vector3 pos) {
		Transform tile = Instantiate(tilePrefab);
		tile.parent = transform;
		tile.GetComponent<IsoObject>().Position = pos;
		SpriteRenderer sr = tile.GetComponent<SpriteRenderer>();
		TGObjectReplacer replacer = game.GetComponent<TGObjectReplacer>();
		int index = replacer.original.IndexOf(sr.sprite);
		if (index >= 0 && currentObjectType == "green") {
			sr.sprite = replacer.green[index];
		}
		else if (index >= 0 && currentObjectType == "purple") {
			sr.sprite = replacer.purple[index];
		}
		// The first tiles stay free, so the run starts without a coin underfoot.
		if (tileCount++ > 3 && Random.Range(0f, 1f) < coinChance) {
			Transform coin = Instantiate(coinPrefab);
			coin.parent = tile;
			coin.localPosition = new Vector3(0, 0.4f, 0);
			coin.GetComponent<TGCoin>().followIso = tile.GetComponent<IsoObject>();
		}
		return tile;
	}

	/// <summary>
	/// The tile at pos's rounded x and y, or null.
	/// </summary>
	public Tile FindTileAt (Vector3 pos) {
		Vector3 p = TGUtility.IntlizeVector(pos);
		for (int i = 0; i < transform.childCount; i++) {
			Tile tile = transform.GetChild(i).GetComponent<Tile>();
			Vector3 t = TGUtility.IntlizeVector(tile.GetComponent<IsoObject>().Position);
			if (t.x == p.x && t.y == p.y) {
				return tile;
			}
		}
		return null;
	}

	/// <summary>
	/// The tiles the hero can still reach from where it last stood.
	/// </summary>
	public List<Tile> GetAllCanReachTilesFromMap () {
		List<Tile> tiles = new List<Tile>();
		for (int i = 0; i < transform.childCount; i++) {
			Tile tile = transform.GetChild(i).GetComponent<Tile>();
			if (TGUtility.CanPlayerMoveTo(game.player.lastPos, tile.GetComponent<IsoObject>().Position)) {
				tiles.Add(tile);
			}
		}
		return tiles;
	}

	/// <summary>
	/// A tile about distance steps ahead of the hero that no animal stands on, trying up to tries
	/// tiles; the last one tried when none is free.
	/// </summary>
	public Vector2 PickAVLocationToGenerateEnemy (float distance, int tries) {
		Vector3 from = TGUtility.IntlizeVector(game.player.targetPos);
		List<Vector3> ahead = new List<Vector3>();
		for (int i = 0; i < transform.childCount; i++) {
			Vector3 p = transform.GetChild(i).GetComponent<IsoObject>().Position;
			if (TGUtility.CanPlayerMoveTo(from, p) && TGUtility.ManhatonRoundedDistanceWith(from, p) >= distance) {
				ahead.Add(p);
			}
		}
		Vector3 picked = pathEnd;
		for (int i = 0; i < tries && ahead.Count > 0; i++) {
			picked = ahead[Random.Range(0, Mathf.Min(ahead.Count, 4))];
			bool taken = false;
			foreach (TGMonster m in game.monsters) {
				if (m != null && TGUtility.ManhatonRoundedDistanceWith(m.isoObject.Position, picked) < 1) {
					taken = true;
				}
			}
			if (!taken) {
				break;
			}
		}
		return picked;
	}
}
