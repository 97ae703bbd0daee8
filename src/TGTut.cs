/*
 * Tutorial hint. Start sets the localized START_TUT text and starts a looping DOTween sequence
 * that animates the left finger and then the right, briefly showing each side's arrow one sorting
 * order behind the player body. EndAnimate hides both arrows but leaves playingSeq running, so a
 * later loop shows them again unless the sequence is stopped.
 */
using UnityEngine;
using UnityEngine.UI;
using Lean;
using DG.Tweening;

public class TGTut : MonoBehaviour {

	public Sprite[] fingerSprites;
	public Image fingerLeft;
	public Image fingerRight;
	public Text tutWordsText;

	public Transform playerArrowLeft;
	public Transform playerArrowRight;

	// Use this for initialization
	void Start () {
		tutWordsText.text = LeanLocalization.GetTranslationText("START_TUT");
		Animate();
	}

	public Sequence playingSeq;

	/// <summary>
	/// One cycle is six 0.3s intervals plus a final 0.8s, 2.6s in total.
	/// </summary>
	void Animate() {
		Sequence seq = DOTween.Sequence();
		seq.AppendCallback(()=>{
			fingerLeft.sprite = fingerSprites[0];
		});
		seq.AppendInterval(0.3f);
		seq.AppendCallback(()=>{
			fingerLeft.sprite = fingerSprites[1];
		});
		seq.AppendInterval(0.3f);
		seq.AppendCallback(()=>{
			fingerLeft.sprite = fingerSprites[2];
			// The order is read when the callback fires, so it follows the player's current depth.
			playerArrowLeft.GetComponent<SpriteRenderer>().sortingOrder = TGGameController.GetInstance().player.body.sortingOrder - 1;
			playerArrowLeft.gameObject.SetActive(true);
		});
		seq.AppendInterval(0.3f);
		seq.AppendCallback(()=>{
			fingerLeft.sprite = fingerSprites[0];
			playerArrowLeft.gameObject.SetActive(false);
		});

		seq.AppendInterval(0.3f);
		seq.AppendCallback(()=>{
			fingerRight.sprite = fingerSprites[1];
		});
		seq.AppendInterval(0.3f);
		seq.AppendCallback(()=>{
			fingerRight.sprite = fingerSprites[2];
			playerArrowRight.GetComponent<SpriteRenderer>().sortingOrder = TGGameController.GetInstance().player.body.sortingOrder - 1;
			playerArrowRight.gameObject.SetActive(true);
		});
		seq.AppendInterval(0.3f);
		seq.AppendCallback(()=>{
			fingerRight.sprite = fingerSprites[0];
			playerArrowRight.gameObject.SetActive(false);
		});

		seq.AppendInterval(0.8f);
		
		// -1 repeats the sequence forever.
		seq.SetLoops(-1);

		// Kept public in playingSeq; nothing in this class stops it.
		playingSeq = seq;
	}

	public void EndAnimate() {
		playerArrowRight.gameObject.SetActive(false);
		playerArrowLeft.gameObject.SetActive(false);
	}
	// Update is called once per frame
	void Update () {
	
	}
}
