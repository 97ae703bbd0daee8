/*
 * Coin pickup. During play it is collected when the player's target is within Manhattan distance
 * below 1 of its followed iso position: it plays the coin clip, tells the controller and destroys
 * itself. Each frame it also sorts just above its iso depth.
 */
using UnityEngine;

public class TGCoin : MonoBehaviour {

	public IsoObject followIso;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {


		if(TGGameController.GetInstance().isGaming) {
			
			// With the coin at (3,4), a target at (3,4.5) gives 0.5 and is collected, while (4,4)
			// gives 1 and is not.
			float dist = Mathf.Abs(followIso.Position.x - TGGameController.GetInstance().player.targetPos.x) 
				+ Mathf.Abs(followIso.Position.y - TGGameController.GetInstance().player.targetPos.y);
			
			if(dist < 1) {
				ROHelper.PlayClipAtPoint(TGGameController.GetInstance().cam.coinClip, transform.position, 1.0f);
				TGGameController.GetInstance().GetCoinAtPos(transform.position);
				GameObject.Destroy(this.gameObject);
			}
		}
		// The +1 draws the coin over objects at the same depth.
		transform.GetComponent<SpriteRenderer>().sortingOrder = followIso.Depth + 1;

	}
	

}
