/*
 * Checks the shared helpers against a simulated engine: a max-heap, scene singletons, isometric
 * projection, rounding and move rules, map tile lookups, and notifications. Facts that create
 * GameObjects first set up the engine with Program.Start or Scene. Engine.Step runs between a
 * scene load or Destroy and the asserts that depend on it.
 */
using System;
using ProD;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The shared classes and the rules the game's own classes keep.</summary>
public class SharedCodeTests
{
	[Fact]
	public void HeapPopsLargestFirstThrowsWhenEmptyAndClears()
	{
		var heap = new Heap<int>();
		// The 9 is pushed twice, so the pops show that equal items are both kept, in descending
		// order.
		foreach (int i in new[] { 5, 1, 9, 3, 7, 9 }) heap.Push(i);
		Assert.True(heap.Contains(7));
		Assert.False(heap.Contains(4));
		Assert.Equal(new[] { 9, 9, 7, 5, 3, 1 }, new[] { heap.Pop(), heap.Pop(), heap.Pop(), heap.Pop(), heap.Pop(), heap.Pop() });
		Assert.Throws<IndexOutOfRangeException>(() => heap.Pop());
		heap.Push(2);
		// After Clear, Contains and Pop must behave as they do on a new heap.
		heap.Clear();
		Assert.False(heap.Contains(2));
		Assert.Throws<IndexOutOfRangeException>(() => heap.Pop());
	}

	class Board : Singleton<Board> { }

	[Fact]
	public void SingletonFindsTheSceneInstanceOrLogsItsAbsence()
	{
		Program.Start(SystemLanguage.English, 1);
		// With no Board in the scene, Instance returns null and writes a message to the captured
		// output.
		Assert.Contains("is needed in the scene", Output(() => Assert.Null(Board.Instance)));
		Board board = new GameObject("Board").AddComponent<Board>();
		Assert.Same(board, Board.Instance);
	}

	[Fact]
	public void APersistentSingletonReadBeforeItsAwakeKeepsItsObject()
	{
		Program.Start(SystemLanguage.English, 1);
		RONativeBridge early = null;
		// Instance is read right after AddComponent, before Step would run the component's Awake.
		Engine.RegisterScene("early", () => { new GameObject("RONativeBridge").AddComponent<RONativeBridge>(); early = RONativeBridge.Instance; });
		Engine.LoadScene("early");
		Engine.Step();
		// Assert.True uses Unity's bool conversion, so it fails if the early object was destroyed.
		Assert.True(early);
		Assert.Same(early, RONativeBridge.Instance);
	}

	[Fact]
	public void IsometricProjectsAndNamesDirections()
	{
		Vector2 p = Isometric.isoProjection(new Vector3(2, 1, 2));
		Assert.Equal(0.93f, p.x, 3);
		Assert.Equal(3.77f, p.y, 3);
		Assert.Equal(Vector3.right, Isometric.vectorToIsoDirection(IsoDirection.North));
		Assert.Equal(Vector3.down, Isometric.vectorToIsoDirection(IsoDirection.East));
		Assert.Equal(Vector3.back, Isometric.vectorToIsoDirection(IsoDirection.Down));
		Program.Start(SystemLanguage.English, 1);
		var tile = new GameObject("Simple").AddComponent<TGSimpleTileObject>();
		tile.Position = new Vector3(3, 1, 1);
		Assert.Equal(new Vector3(2, 3, 0), tile.transform.position);
	}

	[Fact]
	public void UtilityRoundsMeasuresAndAllowsOnlyForwardMoves()
	{
		// 1.6, 3.5 and -0.2 become 2, 4 and 0.
		Assert.Equal(new Vector3(2, 4, 0), TGUtility.IntlizeVector(new Vector3(1.6f, 3.5f, -0.2f)));
		Assert.True(TGUtility.CanPlayerMoveTo(new Vector3(20, 20), new Vector3(20, 25)));
		Assert.False(TGUtility.CanPlayerMoveTo(new Vector3(20, 20), new Vector3(21, 19)));
		// The distance is |23-20| + |16-20| = 3 + 4 = 7.
		Assert.Equal(7, TGUtility.ManhatonRoundedDistanceWith(new Vector2(20, 20), new Vector2(23, 16)));
	}

	[Fact]
	public void MapFindsTilesByRoundedPositionAndListsTheReachableOnes()
	{
		Scene("game");
		Wait(0.5f);
		Hop();
		Hop();
		TGMapController map = Game.map;
		Vector3 hero = Game.player.targetPos;
		// The offset (0.3, -0.4, 5) still finds the hero's tile, so the lookup rounds x and y and
		// ignores z.
		Assert.NotNull(map.FindTileAt(hero + new Vector3(0.3f, -0.4f, 5)));
		Assert.Null(map.FindTileAt(hero + new Vector3(-1, 1)));
		Assert.Null(map.FindTileAt(new Vector3(19, 20)));
		var reachable = map.GetAllCanReachTilesFromMap();
		Assert.NotEmpty(reachable);
		Assert.All(reachable, t => Assert.True(TGUtility.CanPlayerMoveTo(Game.player.lastPos, t.GetComponent<IsoObject>().Position)));
		// Fewer reachable tiles than map children means the list is filtered, not the whole map.
		Assert.True(reachable.Count < map.transform.childCount);
		Vector2 spot = map.PickAVLocationToGenerateEnemy(5, 10);
		Assert.NotNull(map.FindTileAt(spot));
		Assert.True(TGUtility.ManhatonRoundedDistanceWith(spot, hero) >= 5);
	}

	class Listener : MonoBehaviour
	{
		public int heard;
		/// <summary>
		/// ping is private, so heard counts only deliveries made by name through the notification
		/// center.
		/// </summary>
		void ping() { heard++; }
	}

	[Fact]
	public void NotificationReachesEachLiveObserverOnce()
	{
		Program.Start(SystemLanguage.English, 1);
		var a = new GameObject("A").AddComponent<Listener>();
		var b = new GameObject("B").AddComponent<Listener>();
		NotificationCenter.DefaultCenter.AddObserver(a, "ping");
		// a is registered twice to check that a duplicate registration still delivers only once.
		NotificationCenter.DefaultCenter.AddObserver(a, "ping");
		NotificationCenter.DefaultCenter.AddObserver(b, "ping");
		// b is destroyed and the engine stepped before posting, so the dead observer must be
		// skipped.
		UnityEngine.Object.Destroy(b.gameObject);
		Engine.Step();
		NotificationCenter.DefaultCenter.PostNotification(a, "ping");
		Assert.Equal(1, a.heard);
		Assert.Equal(0, b.heard);
	}
}
