using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// An animal on the path. It hops to a neighbouring tile every targetMoveDuration seconds, never
/// more than tontDis tiles from where it appeared, and is caught when the hero lands on its tile
/// during a run. Its sorting is the hero's (TGPlayer.Update).
/// </summary>
public class TGMonster : TGPlayer {

	public int mIndex;
	public int mmIndex;
	public float targetMoveDuration = 0.8f;
	public int tontDis = 6;

	private Vector3 homePos;

	public void ShowAtPos (Vector3 p) {
		isoObject.Position = p;
		homePos = p;
		body.color = new Color(1, 1, 1, 0);
		body.DOFade(1, 0.3f);
		StartCoroutine(Live());
	}

	/// <summary>
	/// Sets the body on its shadow, which holds the variant's offset.
	/// </summary>
	public void UpdateMonsterBodyPos () {
		Vector3 pos = shadow.transform.localPosition;
		pos.z = 0;
		body.transform.localPosition = pos;
	}

	IEnumerator Live () {
		float timer = 0;
		while (true) {
			yield return null;
			TGGameController game = TGGameController.GetInstance();
			Vector3 hero = game.player.targetPos;
			if (game.isGaming && game.player.canMove && Mathf.Abs(hero.x - isoObject.Position.x) + Mathf.Abs(hero.y - isoObject.Position.y) < 1) {
				game.GetScoreMeatAtPos(transform.position);
				Destroy(gameObject);
				yield break;
			}
			timer += Time.deltaTime;
			if (timer >= targetMoveDuration) {
				timer = 0;
				Hop(game);
			}
		}
	}

	/// <summary>
	/// Hops to a random tile next to this one that stays within tontDis of home.
	/// </summary>
	void Hop (TGGameController game) {
		Vector3 here = TGUtility.IntlizeVector(isoObject.Position);
		Vector3[] steps = { Vector3.right, Vector3.left, Vector3.up, Vector3.down };
		int first = Random.Range(0, steps.Length);
		for (int i = 0; i < steps.Length; i++) {
			Vector3 next = here + steps[(first + i) % steps.Length];
			if (game.map.FindTileAt(next) != null && TGUtility.ManhatonRoundedDistanceWith(next, homePos) <= tontDis) {
				next.z = isoObject.Position.z;
				body.transform.localScale = new Vector3(next.x > here.x || next.y < here.y ? -1 : 1, 1, 1);
				DOTween.To(() => isoObject.Position, x => isoObject.Position = x, next, 0.2f).SetEase(Ease.Linear);
				game.cam.PlayClip(game.cam.animalJumpClip);
				return;
			}
		}
	}
}
