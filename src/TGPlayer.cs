/*
 * Controls a player character on an isometric grid, with DOTween driving its motion: stepping to a
 * tile, falling off the map into a grave, respawning, and swapping the body material for a
 * water-drop mask. Each frame, Update turns the object's distance from the controller player's
 * target position into a sorting depth for the body and shadow sprites. MoveToPos and
 * MoveToPosAndDie start coroutines that first wait for the tween stored in moveTween to finish.
 * The death path clears canMove and ends in GameOver, leaving lastPos as the respawn point. Only
 * IEPlayerRelife sets canMove back to true.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class TGPlayer : MonoBehaviour
{
	/// <summary>
	/// Filled in Awake from this object's IsoObject; every move, fall and depth change below goes
	/// through its Position and Depth.
	/// </summary>
	public IsoObject isoObject;
	/// <summary>
	/// Holds only the tween from the latest IEMovePos step, so the next step or death can wait for
	/// it to finish.
	/// </summary>
	Tween moveTween;
    /// <summary>
    /// Respawn point: IEMovePosAndDie sets it to where the player stood before the fatal move, and
    /// IEPlayerRelife drops the player back onto it.
    /// </summary>
    public Vector3 lastPos;
    public Vector3 targetPos;
    /// <summary>
    /// Awake fills this from the IsoObject on the same object, so that component must be present
    /// before any other method runs.
    /// </summary>
    public Vector3 targetAvailabePos;

    public SpriteRenderer body;
    public SpriteRenderer shadow;
    public Transform hpOutGravePrefab;
    public Transform moveOutGravePrefab;
    public Transform moveOutGraveDustPrefab;
    public Transform stepDustPrefab;

    /// <summary>
    /// Height in local units of the small hop the body makes at the start of each move.
    /// </summary>
    public bool canMove = true;
    public bool isDropingToDown;
    public int playerIndex;

    float jumpY = 0.2f;

    public Transform dropStencilInstance;

	// Use this for initialization
	void Awake ()
	{
		isoObject = GetComponent<IsoObject> ();
	}
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
		// Depth is recomputed only while this object's sprite overlaps the camera view grown by 10
		// world units on every side; off screen, the last Depth is kept but is still copied to the
		// sprites.
		Bounds b = ROHelper.ViewPortInCamWorldBounds (null);
		Vector2 p = new Vector2(TGGameController.GetInstance().player.targetPos.x  - 30, TGGameController.GetInstance().player.targetPos.y - 30);

		Rect newBounds = new Rect ();
		newBounds.min = new Vector2(b.min.x - 10,b.min.y - 10);
		newBounds.max = new Vector2(b.max.x + 10,b.max.y + 10);

		SpriteRenderer s = GetComponent<SpriteRenderer> ();
		if (newBounds.Overlaps (new Rect () {
			min = new Vector2 (s.bounds.min.x, s.bounds.min.y),
			max = new Vector2 (s.bounds.max.x, s.bounds.max.y)
		})) {

			// The origin for the depth score is the controller player's target shifted by 30 in x
			// and y, with a further 10 taken from y; the coordinates are truncated to ints first.
			int dx = (int)isoObject.Position.x - (int)p.x;
			int dy = (int)isoObject.Position.y - (int)p.y - 10;

			// The squared distance is negated when either delta is negative. Example: dx = 3, dy =
			// 4 gives b1 = 25; dx = 0, dy = -2 gives b1 = -4.
			int b1 = dx * dx + dy * dy;

			if (dx < 0 || dy < 0) {
				b1 = -b1;
			}

			int z = (int)(isoObject.Position.z);
			// Any object that also carries a TGMonster is sorted as if it stood at height 1,
			// whatever its real z.
			if (GetComponent<TGMonster>())
			{
				z = 1;
			}
			// While falling, the height bonus is dropped so the body sorts below ground tiles.
			// Example: b1 = 25 gives -55 when falling, and 976 at z = 1 otherwise.
			if (isDropingToDown) {
				isoObject.Depth = -b1 - 30;
			} else {
				isoObject.Depth = -b1 + 1000 * z + 1;
			}


		}
			
		body.sortingOrder = isoObject.Depth;
	    // The shadow always stays one order below the body.
	    shadow.sortingOrder = isoObject.Depth - 1;
    }

    //====================================================
    //游戏结束死亡死亡
    //====================================================
    public void MoveToPos(Vector3 v, float speed = 8.0f)
    {
        // Ignored while a death or respawn holds canMove false.
        if (canMove == false)
            return;
        
        StartCoroutine(IEMovePos(v, speed));
    }

    public void MoveToPosAndDie(Vector3 v, float speed = 8.0f)
    {
        if (canMove == false)
            return;
        
        // Cleared before the coroutine starts, so MoveToPos and repeated calls do nothing until
        // IEPlayerRelife sets it back to true.
        canMove = false;
        StartCoroutine(IEMovePosAndDie(v, speed));
    }
  

    IEnumerator IEMovePosAndDie(Vector3 v, float speed)
    {
        // Waits for the step tween to finish before taking over, checking at the end of each
        // frame.
        while (moveTween != null && moveTween.IsPlaying())
        {
            yield return new WaitForEndOfFrame();
        }

        //暂停游戏 上坠
        TGGameController.GetInstance().canPause = false;
        ROHelper.PlayClipAtPoint(TGGameController.GetInstance().cam.failClip, transform.position, 0.3f);

        // Faces the body toward the target: a rightward move mirrors the sprite and shifts the
        // body to +0.18 in x, otherwise it sits at -0.18.
        if (v.x > isoObject.Position.x)
        {
            body.transform.localScale = new Vector3(-1, 1, 1);
            body.transform.localPosition = new Vector3(0.18f, -0.15f, 0);
            
        }
        else
        {
            body.transform.localScale = new Vector3(1, 1, 1);
            body.transform.localPosition = new Vector3(-0.18f, -0.15f, 0);
            
        }

        Sequence seq = DOTween.Sequence();

        // DOLocalMoveY sets an absolute local y, so the body goes up to jumpY and then down to
        // -jumpY rather than back to its start.
        seq.Append(body.transform.DOLocalMoveY(jumpY, 0.1f));
        seq.Append(body.transform.DOLocalMoveY(-jumpY, 0.05f));

                 

        canMove = false;
        Vector3 original = isoObject.Position;


		float dis = Vector3.Distance (isoObject.Position, v);
        // Travel time keeps the speed constant; for example, a distance of 4 at the default speed
        // of 8 takes 0.5 seconds.
        float time = dis / speed;
        // The depth before the fall is saved so the grave's child sprite can later be drawn at the
        // player's old order.
        int playerOrder = isoObject.Depth;
        
        yield return DOTween.To(() => {return isoObject.Position;}, x => {isoObject.Position = x;}, v, time).SetEase( Ease.Linear).WaitForCompletion();

        Vector3 dropPos = v;
        dropPos.z -= 5;

        body.DOFade(0, 0.3f).SetEase(Ease.InCirc);

        isoObject.autoDepth = false;

        // With autoDepth off, the player is placed one depth below the controller's lastTile and
        // moved to the FrontBlocks layer. The isDropingToDown flag then makes Update use its
        // falling formula.
        isoObject.Depth =  TGGameController.GetInstance().lastTile.GetComponent<IsoObject>().Depth - 1;

        body.sortingLayerName = "FrontBlocks";
        isDropingToDown = true;

        // Sinks 5 units in z over 0.6 seconds while the body fades out.
        yield return DOTween.To(() => {return isoObject.Position;}, x => {isoObject.Position = x;}, dropPos, 0.6f).SetEase( Ease.InSine).WaitForCompletion();

        //move out grave
        Transform outGrave = Instantiate(moveOutGravePrefab);
        outGrave.parent = transform.parent;

        SpriteRenderer sr = outGrave.GetComponent<SpriteRenderer>();
        sr.sortingLayerName = body.sortingLayerName;
        sr.sortingOrder = body.sortingOrder;

        // The grave's screen position starts 1.5 units above the projected drop point and fades in
        // from transparent. Its iso position then bounces 4.3 units up in z over 0.6 seconds.
        Vector3 graveStartPos = isoObject.isoProjection(dropPos);
        graveStartPos.y += 1.5f;

        outGrave.position = graveStartPos;
        sr.color = new Color(1, 1, 1, 0); 
        sr.DOFade(1, 0.3f);



        IsoObject outGraveIso = outGrave.GetComponent<IsoObject>();
        outGraveIso.Position = dropPos;
        Vector3 graveEndIsoPos = dropPos;
        graveEndIsoPos.z += 4.3f;

        Sequence ses = DOTween.Sequence();

        // The tomb sound plays 0.3 seconds after the grave appears, from a separate sequence that
        // this coroutine does not wait for.
        ses.AppendInterval(0.3f);
        ses.AppendCallback(delegate {
            ROHelper.PlayClipAtPoint (TGGameController.GetInstance ().cam.tombClip, transform.position, 1);
        });
        DOTween.To(() => {return outGraveIso.Position;}, x => { outGraveIso.Position = x;}, graveEndIsoPos, 0.6f).SetEase(Ease.OutBounce);               
 

        Sequence seq2 = DOTween.Sequence();

        // After 0.4 seconds the grave's first child is shown, sorted at the player's depth from
        // before the fall.
        seq2.AppendInterval(0.4f);
        seq2.AppendCallback(delegate {
            outGraveIso.transform.GetChild(0).gameObject.SetActive(true);
            outGraveIso.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = playerOrder;
        });

        // The grave is recorded on the game controller as its lastGrave.
        TGGameController.GetInstance().lastGrave = outGrave;


        //move out grave dust
        yield return new WaitForSeconds(0.3f);

        Transform dust = Instantiate (moveOutGraveDustPrefab);
        Vector3 dustPos = outGrave.position;
        dustPos.y += 0.5f;
        dust.position = dustPos;


        //hp和弹坑同时到达底部
        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(0.6f);

        // About 1.4 seconds after the grave appears, the respawn point is set to the position
        // before the fatal move, and then the game ends.
        lastPos = original;

        TGGameController.GetInstance ().GameOver ();
    }

	//====================================================
  	//复活 重生
  	//====================================================
	public void PlayerRelife ()
	{
		// Called after a death to bring the player back onto the board.
		StartCoroutine (IEPlayerRelife ());
    }

    IEnumerator IEPlayerRelife ()
    {

        // Undoes the layer and falling flag that the death path set, so Update goes back to the
        // normal depth formula.
        body.sortingLayerName = "Default";
        isDropingToDown = false;

        // If the tile at the respawn point no longer exists, the respawn point becomes the
        // reachable tile nearest to the player's current position, which after a death is the
        // sunken drop point.
        if (TGGameController.GetInstance().map.FindTileAt(lastPos) == null)
        {

            List<Tile> tiles = TGGameController.GetInstance().map.GetAllCanReachTilesFromMap();
            float nearestDistance = int.MaxValue;
            Transform nearest = null;
            foreach (Tile t in tiles)
            {
                float dis = Vector3.Distance(t.GetComponent<IsoObject>().Position, isoObject.Position);
                if (dis < nearestDistance)
                {
                    nearest = t.transform;
                    nearestDistance = dis;
                }
            }
            lastPos = nearest.GetComponent<IsoObject>().Position;
        }

		// Respawn height is forced to 1. The player starts 20 units above it and bounces down over
		// 0.6 seconds.
		lastPos.z = 1;

		Vector3 overPos = lastPos;
		overPos.z += 20;
        isoObject.Position = overPos;


		// Updated before landing so the depth origin in Update already follows the new spot.
		targetPos = lastPos;

		yield return DOTween.To(() => {return isoObject.Position;}, x => {isoObject.Position = x;}, lastPos, 0.6f).SetEase(Ease.OutBounce).WaitForCompletion();

        ROHelper.PlayClipAtPoint(TGGameController.GetInstance().cam.jumpClip, Camera.main.transform.position, 1);

		// Movement is allowed again only once the landing tween has completed.
		canMove = true;
    }	




    /// <summary>
    /// One grid step: face the target, hop and squash the body, drop a dust puff, then tween the
    /// iso position linearly at the given speed.
    /// </summary>
    public IEnumerator IEMovePos(Vector3 v, float speed)
    {  
        while (moveTween != null && moveTween.IsPlaying())
        {
            yield return new WaitForEndOfFrame();
        }

        if (v.x > isoObject.Position.x)
        {
            body.transform.localScale = new Vector3(-1, 1, 1);

        }
        else
        {
            body.transform.localScale = new Vector3(1, 1, 1);
        }

        // Resets the body to the character's offset for the new facing, so the hop below starts
        // from and returns to that offset.
        UpdateBodyPos();

        Sequence seq = DOTween.Sequence();

        Vector3 ps = body.transform.localPosition;

        Vector3 psUp = ps;
        psUp.y += jumpY;

        seq.Append(body.transform.DOLocalMove(psUp, 0.1f));
        seq.Append(body.transform.DOLocalMove(new Vector3(ps.x, ps.y, ps.z), 0.05f));

        Sequence seq2 = DOTween.Sequence();
        // Runs at the same time as the hop: stretches the body to 1.2 in y, then restores it over
        // the same 0.1 and 0.05 seconds.
        seq2.Append(body.transform.DOScaleY(1.2f, 0.1f));
        seq2.Append(body.transform.DOScaleY(1.0f, 0.05f));

        float dis = Vector3.Distance(isoObject.Position, v);
        float time = dis / speed;

        Transform dust = Instantiate(stepDustPrefab);
        Vector3 dustPos = transform.position;
        dustPos.y -= 0.3f;
        dust.position = dustPos;

        // Stored in moveTween so the next move or death waits for it; the coroutine does not wait
        // itself.
        moveTween = DOTween.To(() => {return isoObject.Position;}, x => {isoObject.Position = x;}, v, time).SetEase( Ease.Linear);

        // Posted right after the tween starts, not when the step lands.
        NotificationCenter.DefaultCenter.PostNotification(this, "playerPositionChangedAndStillAlive");
    }
       

    public void UpdateBodyPos() {

        // Offsets come from the selected character's entry in the logic manager's charInfos,
        // indexed by playerIndex.
        TGCharacterInfo info = TGLogicManager.Instance.charInfos[playerIndex];

        Vector3 pos = info.bodyOffset;


        // When the body is mirrored, the x offset is made positive; for example (-0.18, -0.15, 0)
        // becomes (0.18, -0.15, 0). Otherwise the offset is used as stored.
        if (body.transform.localScale.x < 0)
        {
            pos.x = Mathf.Abs(pos.x);
            body.transform.localPosition = pos;
        }
        else
        {
            body.transform.localPosition = pos;
        }

    }

    public void CreateDropIntoWaterMask() {
        Vector3 position = transform.position;
        position.x += 0.1f;
        position.y += 0.13f;
        // The stencil is placed 0.1 right of and 0.13 above the player. The body then switches to
        // the controller's drop material.
        dropStencilInstance = (Instantiate( TGGameController.GetInstance().heroDropStencilPrefab, position, Quaternion.identity) as Transform);

        body.material = TGGameController.GetInstance().heroDropMat;
    }

    /// <summary>
    /// Requires an earlier CreateDropIntoWaterMask, since it destroys the stencil made there and
    /// then clears the field.
    /// </summary>
    public void DismissDropIntoWaterMask() {
        body.material = TGGameController.GetInstance().defaultSpriteMat;
        Destroy(dropStencilInstance.gameObject);
        dropStencilInstance = null;
    }
}
