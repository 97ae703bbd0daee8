/*
 * Runs one play session of an isometric hopping game. Taps become hops onto map tiles, and a meter
 * (targetCurrentValue, shown by hpSlider) drains every frame and is refilled by hops and pickups.
 * Update drives the loop: it drains the meter, switches fever mode on and off, sinks the tiles
 * furthest behind the player on a timer tied to the meter, and spawns monsters up to a cap. A
 * death by an empty meter, a sunk tile or a hop off the map ends in ShowRelifeMenu. From there,
 * coins or the free Relife path run a countdown into LetsRelife, and cancelling stores the best
 * score and reloads the scene. Coins, scores and settings persist in PlayerPrefs, and other
 * objects reach this controller through the static instance that Awake sets.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TorsaVo;

/// <summary>
/// Only one controller is expected per scene. Awake overwrites the static instance, so the last one
/// to wake is the one GetInstance returns.
/// </summary>
public class TGGameController : MonoBehaviour
{
    public TGPlayer player;
    public TGMapController map;
    public Slider hpSlider;
    private float targetMaxValue = 100f;
    /// <summary>
    /// Meter level on a 0 to targetMaxValue scale. Start and every new run reset it to half. Each
    /// hop adds pushValue, and Update subtracts lastPerSecond per second outside fever. Hops clamp
    /// it to targetMaxValue, and Update floors it at 0.
    /// </summary>
    private float targetCurrentValue = 50f;
    /// <summary>
    /// Set by the score tier table in PlayerMoveTo, and also added by GetScoreMeatAtPos, so meat
    /// pickups grow with difficulty too.
    /// </summary>
    private float pushValue = 5f;
    /// <summary>
    /// This starting value only lasts until the first hop picks a tier. Update subtracts it, scaled
    /// by deltaTime, while the player can move and fever is off.
    /// </summary>
    private float lastPerSecond = 10f;
    public Text scoreText;
    public TGGameCam cam;
    public Camera uiCam;
    public Transform uiTransform;
    public ROWindowsHelper windowsHelper;
    public Transform gameOverLayer;
    public Transform replayWindow;
    public Text gameOverText;
    public Transform monsterPrefab;
    /// <summary>
    /// Meter as a 0..1 fraction, recomputed each frame. hpSlider eases toward it rather than
    /// jumping.
    /// </summary>
    private float showingHpValue = 0.5f;
    public Transform uiObjLayer;
    public Transform miscTiles;
    public int currentScore;
    public bool isGaming;
    public bool gameStarted;
    /// <summary>
    /// Seconds since the last monster spawn. Update resets it to 0 only when a monster is actually
    /// spawned.
    /// </summary>
    public float currentTimerToGenerateMonsters;
    /// <summary>
    /// Spawn interval. It starts at 4 s, TurnOnFeverMode lowers it to 0.5 s, and TurnOffFeverMode
    /// sets it to 2 s.
    /// </summary>
    public float targetTimeToGenerateMonsters = 4f;
    /// <summary>
    /// Current cap on live monsters. Fever swaps in feverMonstersNumber and the end of fever
    /// restores normalMonstersNumber. CreateMonsterAtPosVitural also rewrites both at one step
    /// tier.
    /// </summary>
    private int targetMonstersNumber = 2;
    private int normalMonstersNumber = 2;
    private int feverMonstersNumber = 6;
    [HideInInspector]
    public Vector2 uiScreenSize = new Vector2(1242f, 2280f);
    /// <summary>
    /// Seconds since the last tile drop. UpdateDroping compares it with targetTimeToDropTiles,
    /// which it recomputes every frame from the meter.
    /// </summary>
    public float currentTimeToDropTiles;
    public float targetTimeToDropTiles = 2f;
    public Transform scoreMeatPrefab;
    public Transform scoreCoinPrefab;
    public Transform gameUIMeat;
    public Transform gameUICoin;
    public Text gameUITopScoreText;
    public Transform homeLayer;
    public Transform gameUILayer;
    public Transform inGameUILayer;
    public Transform shopLayer;
    public Transform settingsLayer;
    public Transform aboutusLayer;
    public Transform pauseLayer;
    public bool canPause = true;
    public Transform replayMenu;
    public Transform itemLayer;
    public Text homeScoreHintText;
    public Text homeScoreText;
    public Text homeTopText;
    public ScrollRectSnap shopScrollRect;
    public Transform shopSingleCharacterPrefab;
    private static TGGameController instance;
    /// <summary>
    /// The tile that sank under a standing player. It is left under map so RelifeFromDeadBlock can
    /// raise it back to deadBlockPos. LetsRelife uses null here to choose the plain revive path.
    /// </summary>
    public Transform deadBlock;
    public Vector3 deadBlockPos;
    public Transform blockDisappearPrefab;
    public Transform heroDropStencilPrefab;
    public Material heroDropMat;
    public Material defaultSpriteMat;
    /// <summary>
    /// Transform of the last tile the player hopped onto successfully.
    /// </summary>
    public Transform lastTile;
    public Transform wavePrefab;
    public Font chineseFont;
    public Sprite[] charFronts;
    public Sprite[] charBacks;
    public MonsterTypeClass[] monsterSpritesClasses;
    /// <summary>
    /// Successful hops in this scene. It picks the monster tier in CreateMonsterAtPosVitural and is
    /// never reset by a revive, only by reloading the scene.
    /// </summary>
    private int stepCount;
    private int deadTimes;
    public Transform countDownPrefab;
    /// <summary>
    /// Cost of the next paid revive. The buy check compares against this value and
    /// PrepareCountDownAndRelife then doubles it. So the first revive costs 2 coins, the second 4,
    /// the third 8, and a free Relife also doubles it.
    /// </summary>
    private int coinsToRevive = 2;
    /// <summary>
    /// Set to "start" when the relife menu opens and cleared when a countdown begins. Both the buy
    /// and free revive handlers act only in the "start" state, so repeated taps start one countdown
    /// at most.
    /// </summary>
    private string relifeState = string.Empty;
    private Sequence relifeSeq;
    public Image bgImage;
    //Fever Mode
    public bool isOnFeverMode;
    public Text feverLabel;
    public float feverModeTime = 5f;
    /// <summary>
    /// Seconds spent in the current fever. TurnOnFeverMode zeroes it and Update advances it until
    /// it reaches feverModeTime.
    /// </summary>
    public float feverModeCurrentTime;
    public Transform feverFire;
    /// <summary>
    /// How long the meter has stayed at 93% or more without a break. At 0.7 s Update starts fever
    /// and zeroes it, and any frame below 93% also zeroes it.
    /// </summary>
    private float maxContinueTimeDuration;
    public AudioSource musicSource;
    public Transform tileWhiteTapTransform;
    public Transform tileFireTapTransform;
    public Image blackLayer;
    public Transform lastGrave;
    public Transform tutLayer;
    public Transform smokesTransform;
    public Button weiboButton;
    public Button aboutUsCloseButton;
    public Text scoreNewLabel;

    //Recording
    public bool hasShownVideo = false;
    public Image recordingButton;
    public Sprite recordingStateSprite_ON;
    public Sprite recordingStateSprite_OFF;
    public Button recordFileButton;
    /// <summary>
    /// Coins granted by RewardCoins and shown in its message.
    /// </summary>
    private int coinsToReward = 2;

    public Transform coinsShop;
    /// <summary>
    /// Ensures StartButtonTapped starts recording only on the first start in this scene. A reload
    /// resets it; a revive does not.
    /// </summary>
    public bool hasStarted = false;

    public Sprite cn_logo;
    public Sprite tr_logo;
    public Transform shopPrefab;
    /// <summary>
    /// Returns the controller stored by Awake, or null before any Awake has run.
    /// </summary>
    public static TGGameController GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Steps one cell along iso y from player.targetPos, not from the player's current position. A
    /// tap made during a hop therefore chains from where that hop lands.
    /// </summary>
    public void LeftButtonTapped()
    {
        Vector3 p = TGUtility.IntlizeVector(player.targetPos);
        p.y += 1f;
        PlayerMoveTo(p);
    }

    public void UpdateRecording()
    {
        // The native bridge answers whether the OS is below iOS 9, and the button is hidden when
        // it says "yes".
        if (RONativeBridge.Instance.CallFromUnity("systemVersionBelowIOS9", string.Empty) == "yes")
        {
            recordingButton.gameObject.SetActive(false);
        }

        // The sprite mirrors the recording flag stored in TGLogicManager.
        if (TGLogicManager.Instance.GetRecording())
        {
            recordingButton.sprite = recordingStateSprite_ON;
        }
        else
        {
            recordingButton.sprite = recordingStateSprite_OFF;
        }
        recordingButton.gameObject.SetActive(false);
    }

    public void RecordButtonTapped()
    {
        // Flips the stored recording flag, then redraws the button so the sprite matches the new
        // state.
        TGLogicManager.Instance.SetRecording(!TGLogicManager.Instance.GetRecording());
        UpdateRecording();
    }

    public void ShowRecordButtonTapped()
    {
        
        // Asks the native side to play the last recording. Only the exact reply "ERROR" shows the
        // localized failure popup; any other reply is ignored here.
        string result = RONativeBridge.Instance.CallFromUnity("PlayRecording", string.Empty);
        if (result == "ERROR")
        {
            ROWindowsHelper.getInstance().PopConfirmWindow(string.Empty, Lean.LeanLocalization.GetTranslationText("REPLAY_ERROR"), false, null);
        }
    }

    public void UpdateGetCoinsButton()
    {
    }
    public IEnumerator IEUpdateHomeGetCoinsButton()
    {
        yield break;
    }
    public void UpdateHomeGetCoinsButton()
    {
    }

    /// <summary>
    /// Leaves the home screen and shows the in-game UI. The home layer fades to alpha 0 over 0.3 s
    /// and is then deactivated, while the in-game layer fades to alpha 1. It is called both by the
    /// start button and by PlayerMoveTo on the first hop of a run, including the first hop after a
    /// revive.
    /// </summary>
    public void StartButtonTapped()
    {
        UnityHelper.Unity_BannerAD();
        gameStartTapped = true;

        StopCoroutine(IEUpdateHomeGetCoinsButton());
        CanvasGroup homeLayerCanvaGroup = homeLayer.GetComponent<CanvasGroup>();
        DOTween.To(() => { return homeLayerCanvaGroup.alpha; }, x => homeLayerCanvaGroup.alpha = x, 0f, 0.3f).OnComplete(() =>
        {
            homeLayerCanvaGroup.gameObject.SetActive(false);
        });
        inGameUILayer.gameObject.SetActive(true);
        CanvasGroup inGameUILayerCanvaGroup = inGameUILayer.GetComponent<CanvasGroup>();
        DOTween.To(() => { return inGameUILayerCanvaGroup.alpha; }, x => inGameUILayerCanvaGroup.alpha = x, 1f, 0.3f).OnComplete(() =>
        {

        });

        // Recording starts at most once per scene. LetsRelife restarts it separately after a
        // revive.
        if (!hasStarted)
        {
            if (TGLogicManager.Instance.GetRecording())
            {
                StartCoroutine(IEStartRecord());
            }
            hasStarted = true;
        }

        // TUT_SHOWN at 0 means the tutorial has never been shown, or HowToPlayTapped has reset it.
        // The layer fades in from alpha 0 and the flag is stored so it does not show again.
        if (PlayerPrefs.GetInt("TUT_SHOWN", 0) == 0)
        {
            tutLayer.gameObject.SetActive(true);
            CanvasGroup tutLayerCanvaGroup = tutLayer.GetComponent<CanvasGroup>();
            tutLayerCanvaGroup.alpha = 0;
            DOTween.To(() => { return tutLayerCanvaGroup.alpha; }, x => tutLayerCanvaGroup.alpha = x, 1f, 0.3f);
            PlayerPrefs.SetInt("TUT_SHOWN", 1);
        }
        ZSwitch.Instance.showAd_Banner();
    }

    /// <summary>
    /// Starts native recording, then shows a loading window for 2.5 s of scaled time. Literal
    /// backslash-n sequences in the localized text are turned into real line breaks first.
    /// </summary>
    public IEnumerator IEStartRecord()
    {
        RONativeBridge.Instance.CallFromUnity("StartRecording", string.Empty);
        string k = Lean.LeanLocalization.GetTranslationText("Start to Record");
        k = k.Replace("\\n", "\n");
        Transform loading = ROWindowsHelper.getInstance().PopLoadingWindow(k);
        yield return new WaitForSeconds(2.5f);
        ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerNoAnimation(loading, false);
    }

    /// <summary>
    /// Fades the tutorial out over 0.3 s. Only when the fade completes does it kill the tutorial's
    /// animation sequence, end it and deactivate the layer.
    /// </summary>
    public void TutLayerTapped()
    {
        CanvasGroup tutLayerCanvaGroup = tutLayer.GetComponent<CanvasGroup>();
        DOTween.To(() => { return tutLayerCanvaGroup.alpha; }, x => tutLayerCanvaGroup.alpha = x, 0f, 0.3f).OnComplete(() =>
        {
            tutLayer.GetComponent<TGTut>().playingSeq.Kill();
            tutLayer.GetComponent<TGTut>().EndAnimate();
            tutLayer.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Core hop handler. When a tile exists at pos, the player hops, the meter gains pushValue and
    /// the difficulty tier is updated. When there is no tile, the player jumps off the map and
    /// dies. It also starts the run on the first hop.
    /// </summary>
    public void PlayerMoveTo(Vector3 pos)
    {
        var tile = map.FindTileAt(pos);
        // While the player is locked (dying, in a menu, or being revived) taps do nothing. The
        // tile lookup above still runs.
        if (!player.canMove)
        {
            return;
        }
        if (tile != null)
        {
            // White tap marker, parented to the tile and sorted at the tile's depth. It fades in
            // over 0.3 s while a sequence waits 0.2 s, fades it out over 1.5 s and destroys it.
            Transform tap = Instantiate(tileWhiteTapTransform);
            tap.GetComponent<SpriteRenderer>().sortingOrder = tile.GetComponent<IsoObject>().Depth;
            tap.parent = tile.transform;
            tap.localPosition = new Vector3(0, 0.34f, 0);
            tap.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
            tap.GetComponent<SpriteRenderer>().DOFade(1f, 0.3f);
            Sequence s = DOTween.Sequence();
            s.AppendInterval(0.2f);
            s.Append(tap.GetComponent<SpriteRenderer>().DOFade(0f, 1.5f));
            s.AppendCallback(() => { Destroy(tap.gameObject); });

            // Fever adds a flame marker on top. It rises to local y 1 over 4 s after a 0.3 s
            // delay, and its sequence fades it out over 3 s and then destroys it.
            if (isOnFeverMode)
            {
                Transform tap2 = Instantiate(tileFireTapTransform);
                tap2.GetComponent<SpriteRenderer>().sortingOrder = tile.GetComponent<IsoObject>().Depth;
                tap2.parent = tile.transform;
                tap2.localPosition = new Vector3(0, 0.34f, 0);
                tap2.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
                tap2.GetComponent<SpriteRenderer>().DOFade(1f, 0.1f);
                tap2.DOLocalMoveY(1f, 4f).SetDelay(0.3f);
                Sequence s2 = DOTween.Sequence();
                s2.AppendInterval(0.2f);
                s2.Append(tap2.GetComponent<SpriteRenderer>().DOFade(0f, 3f));
                s2.AppendCallback(() => { Destroy(tap2.gameObject); });
                // A hop toward larger iso x mirrors the flame horizontally, so it faces the way
                // the player moved.
                if (tile.GetComponent<IsoObject>().Position.x > player.isoObject.Position.x)
                {
                    tap2.localScale = new Vector3(-1f, 1f, 1f);
                }
            }
            ROHelper.PlayClipAtPoint(cam.jumpClip, transform.position, 1f);
            player.MoveToPos(pos, 8f);
            // The push uses the tier set by the previous hop, because the tier table below runs
            // afterward. Example: with pushValue 10 and the meter at 95, this hop adds 10 and the
            // clamp caps it at 100.
            targetCurrentValue += pushValue;
            targetCurrentValue = Mathf.Min(targetCurrentValue, targetMaxValue);
            stepCount++;

            // Difficulty tiers by score. The drain rate and the push per step both grow, but the
            // drain grows faster. Score 0–2 gives 20/s drain and 5 per hop. Score 20–24 gives 36/s
            // and 11 per hop. From score 85 on, the last tier reached (70/s, 20 per hop) stays in
            // effect.
            if (currentScore < 3)
            {
                lastPerSecond = 20f;
                pushValue = 5f;
            }
            else if (currentScore < 20)
            {
                lastPerSecond = 35f;
                pushValue = 10f;
            }
            else if (currentScore < 25)
            {
                lastPerSecond = 36f;
                pushValue = 11f;
            }
            else if (currentScore < 30)
            {
                lastPerSecond = 39f;
                pushValue = 12f;
            }
            else if (currentScore < 35)
            {
                lastPerSecond = 42f;
                pushValue = 13f;
            }
            else if (currentScore < 40)
            {
                lastPerSecond = 45f;
                pushValue = 14f;
            }
            else if (currentScore < 45)
            {
                lastPerSecond = 47f;
                pushValue = 15f;
            }
            else if (currentScore < 50)
            {
                lastPerSecond = 50f;
                pushValue = 16f;
            }
            else if (currentScore < 55)
            {
                lastPerSecond = 53f;
                pushValue = 17f;
            }
            else if (currentScore < 60)
            {
                lastPerSecond = 55f;
                pushValue = 18f;
            }
            else if (currentScore < 65)
            {
                lastPerSecond = 57f;
                pushValue = 19f;
            }
            else if (currentScore < 70)
            {
                lastPerSecond = 60f;
                pushValue = 20f;
            }
            else if (currentScore < 75)
            {
                lastPerSecond = 63f;
                pushValue = 20f;
            }
            else if (currentScore < 80)
            {
                lastPerSecond = 65f;
                pushValue = 20f;
            }
            else if (currentScore < 85)
            {
                lastPerSecond = 70f;
                pushValue = 20f;
            }

            targetCurrentValue = Mathf.Min(targetCurrentValue, targetMaxValue);
            // targetAvailabePos is the last cell known to hold a tile. GetFurhestTilesFromMap
            // measures from it, so sinking stays anchored to solid ground.
            player.lastPos = player.isoObject.Position;
            player.targetAvailabePos = pos;
            player.targetPos = pos;
            lastTile = tile.transform;
        }
        else
        {
            // No tile at pos: the hop leaves the map. Fever is ended, the player runs its
            // fall-and-die move, the music pauses and the shadow is hidden.
            player.targetPos = pos;
            StartCoroutine(TurnOffFeverMode());
            player.MoveToPosAndDie(pos, 8f);
            musicSource.Pause();
            player.shadow.color = new Color(0, 0, 0, 0f);
        }
        // gameStarted is false before the first hop and again after LetsRelife. The first hop
        // therefore switches on isGaming, shows the in-game UI and resets the meter to half, which
        // replaces that hop's push.
        if (!gameStarted)
        {
            isGaming = true;
            StartButtonTapped();
            targetCurrentValue = targetMaxValue / 2f;
            gameStarted = true;
        }
    }

    public void UpdateSmokeParticles()
    {
    }

    /// <summary>
    /// Writes the score label. While the run beats the stored best, the top label shows the current
    /// score in red, pops to 1.1 scale and blinks its alpha for 4 yoyo loops. The stored best
    /// itself is only written by RelifeCancelButtonTapped.
    /// </summary>
    public void UpdateScore()
    {
        scoreText.text = currentScore + string.Empty;
        if (PlayerPrefs.GetInt(TGLogicManager.USER_BEST, 0) < currentScore)
        {
            gameUITopScoreText.text = Lean.LeanLocalization.GetTranslationText("BEST") + " " + currentScore;
            gameUITopScoreText.color = new Color(239f / 255f, 67f / 255f, 67f / 255f, 1f);
            // Kills the label's previous tweens so back-to-back scores restart the effect cleanly.
            gameUITopScoreText.DOKill();
            gameUITopScoreText.transform.localScale = Vector3.one;
            gameUITopScoreText.transform.DOScale(1.1f, 0.2f).SetEase(Ease.OutBack);
            gameUITopScoreText.DOFade(0.6f, 0.4f).SetLoops(4, LoopType.Yoyo);
        }
    }

    /// <summary>
    /// Same as LeftButtonTapped, but the step is along iso x.
    /// </summary>
    public void RightButtonTapped()
    {
        Vector3 p = TGUtility.IntlizeVector(player.targetPos);
        p.x += 1f;
        PlayerMoveTo(p);
    }

    public void GameOver()
    {
        StartCoroutine(IEGameOver());
    }

    /// <summary>
    /// Locks the player, hides the shadow, stops camera follow and clears isGaming at once, which
    /// stops Update's drain, drop and spawn work. It then waits 1 s before opening the relife menu.
    /// </summary>
    IEnumerator IEGameOver()
    {
        player.canMove = false;
        player.shadow.color = new Color(0, 0, 0, 0f);
        cam.enabled = false;
        isGaming = false;
        yield return new WaitForSeconds(1f);
        ShowRelifeMenu();
        deadTimes++;
    }


    public void RecordFailed(string s)
    {
        // Marks that recording failed. ShowRelifeMenu reads this flag.
        TGLogicManager.Instance.hasRecordFailed = true;
    }

    /// <summary>
    /// Marks that a recording file exists and pops the replay button in from zero scale with a
    /// bounce.
    /// </summary>
    public void RefreshRecordHasFile(string s)
    {
        TGLogicManager.Instance.hasRecordFile = true;
        recordFileButton.gameObject.SetActive(true);
        recordFileButton.transform.localScale = Vector3.zero;
        recordFileButton.transform.DOScale(1f, 0.2f).SetEase(Ease.OutBounce);
    }

    /// <summary>
    /// Scene setup. The order matters: the meter is set to half before play, the player is placed
    /// at iso (20, 20, 1) with targetPos matching, and the camera jumps to the player's x and y
    /// while keeping its own z.
    /// </summary>
    void Start()
    {
        UpdateRecording();
        TGLogicManager.Instance.UpadteLanguage();
        if (TGLogicManager.Instance.hasPlayedThisEnter)
        {
            TGLogicManager.Instance.AttemptToShowFullAd();
            TGLogicManager.Instance.TryShowBanner();
        }
        TGLogicManager.Instance.TryHideBanner();
        TGLogicManager.Instance.hasRecordFailed = false;

        // Stored so ShowRelifeMenu can slide its menu in from this height.
        uiScreenSize = uiTransform.GetComponent<RectTransform>().sizeDelta * uiTransform.transform.localScale.x;
        musicSource = GetComponent<AudioSource>();
        // Music ignores AudioListener.volume, so the sound toggle in UpdateSoundAndMusic does not
        // mute music, which has its own volume.
        musicSource.ignoreListenerVolume = true;
        Application.targetFrameRate = 60;
        targetCurrentValue = targetMaxValue / 2f;
        player.isoObject.Position = new Vector3(20f, 20f, 1);
        player.targetPos = player.isoObject.Position;
        Vector3 p = player.transform.position;
        p.z = cam.transform.position.z;
        cam.transform.position = p;
        gameUITopScoreText.text = Lean.LeanLocalization.GetTranslationText("BEST") + " " + PlayerPrefs.GetInt(TGLogicManager.USER_BEST);
        UpdateHomeTextes();
        NotificationCenter.DefaultCenter.PostNotification(this, "coinsChanged");
        UpdateSoundAndMusic();
        UpdateCharacter();
        // bGetGold and unLockGetGoldTime are static and Time.time keeps counting across scene
        // loads, so the lock survives a reload. The pending Invoke belonged to the destroyed
        // controller, so the lock is re-armed here. Example: locked at time 100 (unlock at 160)
        // and reloaded at 130 gives LockGetGold(30).
        if (!bGetGold)
        {
            LockGetGold(unLockGetGoldTime - Time.time);
        }

        TGObjectReplacer replacer = GetComponent<TGObjectReplacer>();
        // Swaps the background for the same index in the themed list as the current sprite has in
        // replacer.original. The current sprite must appear in original, and the lists must line
        // up by index.
        if (map.currentObjectType == "green")
        {
            bgImage.sprite = replacer.green[replacer.original.IndexOf(bgImage.sprite)];
        }
        else if (map.currentObjectType == "purple")
        {
            bgImage.sprite = replacer.purple[replacer.original.IndexOf(bgImage.sprite)];
        }

        StartCoroutine(IEStartAnimation());

        // The first monster is spawned after a 0.1 s tween delay, whatever isGaming is. Later
        // spawns come from Update.
        Sequence s = DOTween.Sequence();
        s.AppendInterval(0.1f);
        s.AppendCallback(() =>
    {
        Vector2 tar = map.PickAVLocationToGenerateEnemy(5f, 10);
        TGMonster monster = CreateMonsterAtPosVitural(new Vector3(tar.x, tar.y, 0.7f));
        monsters.Add(monster);
    });

        ZSwitch.Instance.InitData();
    }
    /// <summary>
    /// Intro: the black layer goes fully opaque, then after 0.5 s the logo is swapped for Chinese
    /// or Traditional. After another 0.5 s the black layer fades out over 0.3 s and is deactivated.
    /// GameObject.Find needs the exact UI/HomeLayer/logoscene path to exist.
    /// </summary>
    public IEnumerator IEStartAnimation()
    {
        Color c = new Color(0, 0, 0, 1f);
        blackLayer.color = c;
        yield return new WaitForSeconds(0.5f);
        Transform logoscene = GameObject.Find("UI/HomeLayer/logoscene").transform;
        if (TGLogicManager.language == "Chinese")
        {
            logoscene.GetChild(0).GetComponent<Image>().sprite = cn_logo;
            logoscene.GetChild(0).GetComponent<Image>().SetNativeSize();
        }
        else if (TGLogicManager.language == "Traditional")
        {
            logoscene.GetChild(0).GetComponent<Image>().sprite = tr_logo;
            logoscene.GetChild(0).GetComponent<Image>().SetNativeSize();
        }

        yield return new WaitForSeconds(0.5f);
        yield return blackLayer.DOFade(0f, 0.3f).WaitForCompletion();
        blackLayer.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each toggle counts as off only when its PlayerPrefs value is exactly 1, and missing keys
    /// default to on. Sound drives AudioListener.volume, and music drives musicSource.volume (0.4
    /// or 0).
    /// </summary>
    public void UpdateSoundAndMusic()
    {
        int soundoff = PlayerPrefs.GetInt(TGLogicManager.USER_SOUND_OFF, 0);
        if (soundoff != 1)
        {
            AudioListener.volume = 2f;
        }
        else
        {
            AudioListener.volume = 0f;
        }
        soundoff = PlayerPrefs.GetInt(TGLogicManager.USER_MUSIC_OFF, 0);
        if (soundoff != 1)
        {
            musicSource.volume = 0.4f;
        }
        else
        {
            musicSource.volume = 0f;
        }
    }

    /// <summary>
    /// On the first home visit of the app session, or right after a new best, the screen shows only
    /// the best score, moved to fixed heights. Otherwise it shows the last score, with the best on
    /// the top line. Setting hasPlayedThisEnter here makes later reloads take the last-score
    /// branch.
    /// </summary>
    void UpdateHomeTextes()
    {
        if (!TGLogicManager.Instance.hasPlayedThisEnter || TGLogicManager.Instance.isNewBest)
        {
            TGLogicManager.Instance.hasPlayedThisEnter = true;
            homeScoreHintText.text = Lean.LeanLocalization.GetTranslationText("BEST");
            homeScoreText.text = PlayerPrefs.GetInt(TGLogicManager.USER_BEST) + string.Empty;
            homeTopText.gameObject.SetActive(false);
            Vector2 p = homeScoreHintText.GetComponent<RectTransform>().anchoredPosition;
            homeScoreHintText.GetComponent<RectTransform>().anchoredPosition = new Vector2(p.x, 194);
            p = homeScoreText.GetComponent<RectTransform>().anchoredPosition;
            homeScoreText.GetComponent<RectTransform>().anchoredPosition = new Vector2(p.x, -6);
            // New best: the first two children of the score text are placed to either side of the
            // number using its preferredWidth. Example: a width of 200 puts child 0 at x -241 and
            // child 1 at x 216.
            if (TGLogicManager.Instance.isNewBest)
            {
                TGLogicManager.Instance.isNewBest = false;
                scoreNewLabel.gameObject.SetActive(true);
                float maxx = homeScoreText.preferredWidth;
                int count = homeScoreText.transform.childCount;
                for (int i = 0; i < count; i++)
                {
                    homeScoreText.transform.GetChild(i).gameObject.SetActive(true);
                    if (i == 0)
                    {
                        homeScoreText.transform.GetChild(i).transform.localPosition = new Vector3(-141 - maxx / 2, -17, 0f);
                    }
                    if (i == 1)
                    {
                        homeScoreText.transform.GetChild(i).transform.localPosition = new Vector3(116 + maxx / 2, -17, 0f);
                    }
                }
            }
        }
        else
        {
            homeScoreHintText.text = Lean.LeanLocalization.GetTranslationText("SCORE");
            homeScoreText.text = TGLogicManager.Instance.lastScore + string.Empty;
            homeTopText.text = Lean.LeanLocalization.GetTranslationText("BEST") + " " + PlayerPrefs.GetInt(TGLogicManager.USER_BEST) + string.Empty;
        }
    }
    /// <summary>
    /// Live monsters. Destroyed ones become null to Unity and Update removes them before counting.
    /// </summary>
    public List<TGMonster> monsters = new List<TGMonster>();
    void Update()
    {
        // Gameplay runs only while isGaming is set. The warning blink and slider easing below run
        // every frame regardless.
        if (isGaming)
        {
            if (!isOnFeverMode)
            {
                // Fever starts after the meter holds 93 or more (of 100) for 0.7 s in a row,
                // counted across frames.
                if (targetCurrentValue >= targetMaxValue * 0.93f)
                {
                    maxContinueTimeDuration += Time.deltaTime;
                    if (maxContinueTimeDuration >= 0.7f)
                    {
                        maxContinueTimeDuration = 0f;
                        StartCoroutine(TurnOnFeverMode());
                    }
                }
            }
            if (targetCurrentValue < targetMaxValue * 0.93f)
            {
                maxContinueTimeDuration = 0f;
            }

            if (isOnFeverMode)
            {
                feverModeCurrentTime += Time.deltaTime;
                // Fever ends after feverModeTime seconds, or at once if the player is locked by
                // death.
                if (feverModeCurrentTime >= feverModeTime || !player.canMove)
                {
                    StartCoroutine(TurnOffFeverMode());
                }
            }

            // The meter drains only outside fever and while the player can move, so it holds still
            // during fever and death animations. Example: at 35/s and 60 fps each frame removes
            // about 0.58.
            if (!isOnFeverMode && player.canMove)
            {
                targetCurrentValue -= lastPerSecond * Time.deltaTime;
            }

            targetCurrentValue = Mathf.Max(0f, targetCurrentValue);
            // At zero, PlayerHpOutDie clears isGaming before its first yield, so this branch does
            // not start it again on the next frame.
            if (targetCurrentValue <= 0f)
            {
                StartCoroutine(PlayerHpOutDie());
                StartCoroutine(TurnOffFeverMode());
            }
            targetCurrentValue = Mathf.Max(targetCurrentValue, 0f);

            // Tile sinking runs on its own timer, which gets shorter as the meter falls.
            UpdateDroping();
            currentTimerToGenerateMonsters += Time.deltaTime;
            monsters.RemoveAll(x => { return x == null; });
            // A spawn is due when no monsters are left or the interval has passed, but it happens
            // only below the cap and while the player can move. The timer keeps running while at
            // the cap, so a spawn follows as soon as a slot frees.
            if (monsters.Count == 0 || currentTimerToGenerateMonsters >= targetTimeToGenerateMonsters)
            {
                if (monsters.Count < targetMonstersNumber && player.canMove)
                {
                    currentTimerToGenerateMonsters = 0;
                    Vector2 tar = map.PickAVLocationToGenerateEnemy(5f, 10);
                    TGMonster monster = CreateMonsterAtPosVitural(new Vector3(tar.x, tar.y, 0.7f));
                    monsters.Add(monster);
                }
            }
        }
        // Low meter warning: below 30% but above about 0, the fill pulses toward red in an endless
        // yoyo loop. It starts once, guarded by IsTweening, and any other state kills it and
        // restores white.
        if (player.canMove && targetCurrentValue < targetMaxValue * 0.3f && targetCurrentValue > 0.0004f)
        {
            if (!DOTween.IsTweening(hpSlider.fillRect.GetComponent<Image>()))
            {
                hpSlider.fillRect.GetComponent<Image>().DOColor(new Color(255f / 255f, 100f / 255f, 100f / 255f, 1f), 0.3f).SetLoops(-1, LoopType.Yoyo);
            }
        }
        else
        {
            if (DOTween.IsTweening(hpSlider.fillRect.GetComponent<Image>()))
            {
                hpSlider.fillRect.GetComponent<Image>().DOKill();
                hpSlider.fillRect.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
            }
        }
        UpdateSmokeParticles();
        // A fraction near 0 hides the fill entirely, and otherwise its alpha is forced back to 1
        // without touching the warning color.
        showingHpValue = Mathf.Min(Mathf.Max(targetCurrentValue / targetMaxValue, 0f), 1f);
        if (showingHpValue <= 0.0004f)
        {
            hpSlider.fillRect.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
            hpSlider.fillRect.GetComponent<Image>().DOKill();
        }
        else
        {
            Color c = hpSlider.fillRect.GetComponent<Image>().color;
            c.a = 1;
            hpSlider.fillRect.GetComponent<Image>().color = c;
        }
        // Eases the slider by deltaTime times 8 of the remaining gap per frame, about 13% at 60
        // fps.
        hpSlider.value = Mathf.Lerp(hpSlider.value, showingHpValue, Time.deltaTime * 8f);
    }

    /// <summary>
    /// Death by empty meter. It blocks pausing, pauses music, shakes the slider, locks the player
    /// and stops the run. A grave drops with a bounce from 3 units above the player's projected
    /// cell to 0.3 below it, and dust appears 0.1 s later. The player is squashed flat, its body is
    /// hidden, and the relife menu opens 0.6 s after that.
    /// </summary>
    public IEnumerator PlayerHpOutDie()
    {
        GetInstance().canPause = false;
        musicSource.Pause();
        hpSlider.transform.DOPunchScale(new Vector3(1.3f, 1.3f, 1f), 0.9f, 3, 1f);
        hpSlider.transform.FindChild("Background").GetComponent<Image>().DOColor(new Color(1f, 0.3f, 0.3f, 1f), 0.8f).From();
        ROHelper.PlayClipAtPoint(GetInstance().cam.failClip, transform.position, 0.3f);
        player.canMove = false;
        player.shadow.color = new Color(0, 0, 0, 0f);
        // lastPos is set to targetPos, the cell the player was on or heading to.
        player.lastPos = player.targetPos;
        cam.enabled = false;
        isGaming = false;
        Transform grave = Instantiate(player.hpOutGravePrefab);
        var playerIsoPos = TGUtility.IntlizeVector(player.isoObject.Position);
        Vector3 graveStartPos = player.isoObject.isoProjection(playerIsoPos);
        Vector3 graveEndPos = graveStartPos;
        graveStartPos.y += 3f;
        graveEndPos.y -= 0.3f;
        grave.position = graveStartPos;
        grave.DOMove(graveEndPos, 0.4f).SetEase(Ease.OutBounce);
        Sequence ses = DOTween.Sequence();
        ses.AppendInterval(0.15f);
        ses.AppendCallback(() =>
        {
            ROHelper.PlayClipAtPoint(GetInstance().cam.tombClip, transform.position, 1f);
        });
        // Kept so LetsRelife can fade this grave away after a revive.
        lastGrave = grave;
        yield return new WaitForSeconds(0.1f);
        Transform dust = Instantiate(player.moveOutGraveDustPrefab);
        Vector3 dustPos = graveEndPos;
        dustPos.y -= 0.3f;
        dust.position = dustPos;
        Vector3 playerOriginalScale = player.transform.localScale;
        yield return player.transform.DOScaleY(0f, 0.2f).WaitForCompletion();
        player.body.color = new Color(1, 1, 1, 0f);
        yield return new WaitForSeconds(0.6f);
        ShowRelifeMenu();
        deadTimes++;
        // The scale is restored only after the menu shows. The body stays at alpha 0 until
        // LetsRelife fades it back in.
        player.transform.localScale = playerOriginalScale;
    }

    /// <summary>
    /// The flag is set at once so Update stops draining immediately. The cap, spawn rate and label
    /// wait 0.4 s, and the check below skips them if fever has already ended.
    /// </summary>
    public IEnumerator TurnOnFeverMode()
    {
        feverModeCurrentTime = 0f;
        isOnFeverMode = true;
        feverFire.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.4f);
        if (isOnFeverMode)
        {
            targetMonstersNumber = feverMonstersNumber;
            targetTimeToGenerateMonsters = 0.5f;
            feverLabel.gameObject.SetActive(true);
            feverLabel.transform.DOShakeRotation(0.8f, 30f, 5, 30f).SetLoops(-1).SetEase(Ease.Linear);
            feverLabel.transform.localScale = new Vector3(0f, 1f, 1f);
            feverLabel.transform.DOScale(new Vector3(1.4f, 1.4f, 1f), 0.5f).SetEase(Ease.OutElastic);
            yield return new WaitForSeconds(0.4f);
            // The fever hint is shown once ever, tracked by its own PlayerPrefs flag.
            if (PlayerPrefs.GetInt(TGLogicManager.USER_SHOWN_TUT_FEVER, 0) == 0)
            {
                PlayerPrefs.SetInt(TGLogicManager.USER_SHOWN_TUT_FEVER, 1);
                HintFeverMode();
            }
        }
    }

    /// <summary>
    /// Freezes gameplay with timeScale 0 until the popup's callback sets it back to 1.
    /// </summary>
    public void HintFeverMode()
    {
        Time.timeScale = 0f;
        ROWindowsHelper.getInstance().PopConfirmWindowFever(string.Empty, Lean.LeanLocalization.GetTranslationText("IN FEVER MODE, MORE ANIMALS WILL APPEAR!"), false, (s) =>
        {
            Time.timeScale = 1f;
        });

    }

    /// <summary>
    /// Does nothing unless fever is on. After 0.1 s, if fever has not restarted, it restores the
    /// normal cap and a 2 s spawn interval. When the label's shrink completes, the meter is set to
    /// 80%, which is below the 93% fever threshold.
    /// </summary>
    public IEnumerator TurnOffFeverMode()
    {
        if (isOnFeverMode)
        {
            isOnFeverMode = false;
            feverFire.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.1f);
            if (!isOnFeverMode)
            {
                targetMonstersNumber = normalMonstersNumber;
                targetTimeToGenerateMonsters = 2f;
                feverLabel.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
                feverLabel.transform.DOScale(new Vector3(0f, 1f, 1f), 0.3f).SetEase(Ease.InElastic).OnComplete(() =>
                {
                    targetCurrentValue = targetMaxValue * 0.8f;
                    feverLabel.gameObject.SetActive(false);
                });
            }
        }
    }
    /// <summary>
    /// The drop interval is 0.1 + 1.9 × meter fraction, with the fraction floored at 0.1. A full
    /// meter gives 2.0 s, half gives 1.05 s, and 10% or less gives 0.29 s, so a low meter sinks
    /// tiles faster.
    /// </summary>
    private void UpdateDroping()
    {
        float lastValue = targetCurrentValue / targetMaxValue;
        lastValue = Mathf.Max(lastValue, 0.1f);
        targetTimeToDropTiles = 0.1f + (1.9f * lastValue);
        currentTimeToDropTiles += Time.deltaTime;
        if (currentTimeToDropTiles >= targetTimeToDropTiles)
        {
            currentTimeToDropTiles = 0f;
            DropFurthestTiles();
        }
    }

    /// <summary>
    /// Finds the tiles furthest behind the player. The reference point is 50 cells back on both
    /// axes from targetAvailabePos. Tiles count only if they lie behind the anchor on x or y, or
    /// sit on the anchor cell itself. The tiles nearest that reference are returned, ties included.
    /// </summary>
    private List<Transform> GetFurhestTilesFromMap()
    {
        int count = map.transform.childCount;
        Vector3 found = TGUtility.IntlizeVector(player.targetAvailabePos);
        Vector3 lastPos = found;
        lastPos.y -= 50f;
        lastPos.x -= 50;
        List<Transform> candidates = new List<Transform>();
        int biggestDistance = int.MaxValue;
        for (int i = 0; i < count; i++)
        {
            Transform c = map.transform.GetChild(i);
            IsoObject iso = c.GetComponent<IsoObject>();
            Vector3 cPos = TGUtility.IntlizeVector(iso.Position);
            if (found.x > cPos.x || found.y > cPos.y || (found.x == cPos.x && found.y == cPos.y))
            {
                int dis = TGUtility.ManhatonRoundedDistanceWith(lastPos, cPos);
                // Every measure is floored at 84, so all candidates measuring 84 or less tie at
                // the minimum and sink together. For example, tiles measuring 80 and 84 both count
                // as 84.
                dis = Mathf.Max(84, dis);
                // biggestDistance actually holds the smallest floored measure seen so far. A
                // smaller one restarts the list, and an equal one joins it. An empty map returns
                // an empty list.
                if (dis < biggestDistance)
                {
                    candidates.Clear();
                    candidates.Add(c);
                    biggestDistance = dis;
                }
                else if (dis == biggestDistance)
                {
                    candidates.Add(c);
                }
            }
        }
        print("tar dis is " + biggestDistance);
        return candidates;
    }

    /// <summary>
    /// Destroys tiles under miscTiles that have fallen more than 8 world units below the bottom of
    /// the camera view bounds. They are gathered in one pass and destroyed in a second.
    /// </summary>
    public void CleanUselessMiscTilesFromMap()
    {
        List<Transform> delList = new List<Transform>();
        int mCount = miscTiles.childCount;
        Bounds mapWorldBounds = ROHelper.ViewPortInCamWorldBounds(null);
        for (int i = 0; i < mCount; i++)
        {
            Transform m = miscTiles.GetChild(i);
            // Only children that carry both an IsoObject and a Tile are considered.
            if (m.GetComponent<IsoObject>() != null && m.GetComponent<Tile>() != null)
            {
                IsoObject mIso = m.GetComponent<IsoObject>();
                if (mIso.transform.position.y < mapWorldBounds.min.y - 8f)
                {
                    delList.Add(mIso.transform);
                }
            }
        }
        for (int i = 0; i < delList.Count; i++)
        {
            Transform m = delList[i];
            Destroy(m.gameObject);
        }
    }

    /// <summary>
    /// Sinks each candidate tile to iso z -6 over 0.5 s and fades it, along with any coin on it,
    /// over 0.6 s. Monsters within distance 1 fade out and are destroyed.
    /// </summary>
    private void DropFurthestTiles()
    {
        List<Transform> candidates = GetFurhestTilesFromMap();
        Bounds mapWorldBounds = ROHelper.ViewPortInCamWorldBounds(null);
        Vector3 playerPos = TGUtility.IntlizeVector(player.isoObject.Position);
        for (int i = 0; i < candidates.Count; i++)
        {
            Transform t = candidates[i];
            IsoObject tileIso = t.GetComponent<IsoObject>();
            Vector3 targetPos = TGUtility.IntlizeVector(tileIso.Position);
            targetPos.z = -6f;
            DOTween.To(() => { return tileIso.Position; }, x => tileIso.Position = x, targetPos, 0.5f).SetEase(Ease.InSine);
            foreach (var m in monsters)
            {
                Vector3 mPos = TGUtility.IntlizeVector(m.isoObject.Position);
                if (TGUtility.ManhatonRoundedDistanceWith(mPos, tileIso.Position) <= 1)
                {
                    SpriteRenderer[] renderers = m.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var monsterRenderer in renderers)
                    {
                        monsterRenderer.DOFade(0f, 0.6f).OnComplete(() =>
                        {
                            Destroy(m.gameObject);
                        });
                    }
                }
            }

            if (tileIso.GetComponentInChildren<TGCoin>())
            {
                tileIso.GetComponentInChildren<TGCoin>().GetComponent<SpriteRenderer>().DOFade(0f, 0.6f);
            }
            tileIso.GetComponent<TGTile>().spriteRenderer.DOFade(0f, 0.6f);
            

            // When the sinking tile is the player's cell and the player can still move, the player
            // sinks with it to z -5 and the game ends. continue leaves this tile under map,
            // unhidden, so a revive can raise it. GameOver clears isGaming at once, so no further
            // drop pass runs.
            if (tileIso.Position.x == playerPos.x)
            {
                if (tileIso.Position.y == playerPos.y && player.canMove )
                {
                    deadBlock = t;
                    deadBlockPos = tileIso.Position;
                    targetPos.z += 1;
                    player.canMove = false;
                    player.body.DOFade(0f, 0.3f);
                    DOTween.To(() => { return player.isoObject.Position; }, x => player.isoObject.Position = x, targetPos, 0.6f).SetEase(Ease.InSine).OnComplete(() =>
                    {
                    });
                    GetInstance().GameOver();
                    continue;
                }
            }

            // Reparenting to miscTiles removes the tile from map's children, so the next search no
            // longer sees it.
            t.parent = miscTiles;
            t.GetComponent<SpriteRenderer>().enabled = false;
        }
        CleanUselessMiscTilesFromMap();
    }

    /// <summary>
    /// Runs before any Start, so the instance and the map's back reference exist before other
    /// scripts' Start methods call GetInstance.
    /// </summary>
    void Awake()
    {
        instance = this;
        map.game = this;
    }

    /// <summary>
    /// The meter rises at pickup time, but the score rises only when the icon lands, 0.6 s later.
    /// The world point is turned into a viewport point by the game camera, then into a world point
    /// by the UI camera, so the icon appears over the pickup.
    /// </summary>
    public void GetScoreMeatAtPos(Vector3 pos, int multipler = 1)
    {
        targetCurrentValue += pushValue;
        Transform meat = Instantiate(scoreMeatPrefab);
        meat.localScale = Vector3.zero;
        meat.parent = uiObjLayer;
        Vector3 uiPos = cam.GetComponent<Camera>().WorldToViewportPoint(pos);
        uiPos = uiCam.ViewportToWorldPoint(uiPos);
        meat.position = uiPos;
        Sequence s1 = DOTween.Sequence();
        s1.Append(meat.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack));
        s1.Append(meat.DOMove(gameUIMeat.position, 0.3f));
        s1.AppendCallback(() =>
        {
            currentScore++;
            UpdateScore();
            Destroy(meat.gameObject);
        });
    }

    /// <summary>
    /// Same flight as the meat, ending at the coin icon. The coin is added on landing, not at
    /// pickup.
    /// </summary>
    public void GetCoinAtPos(Vector3 pos)
    {
        Transform coin = Instantiate(scoreCoinPrefab);
        coin.localScale = Vector3.zero;
        coin.parent = uiObjLayer;
        Vector3 uiPos = cam.GetComponent<Camera>().WorldToViewportPoint(pos);
        uiPos = uiCam.ViewportToWorldPoint(uiPos);
        coin.position = uiPos;
        Sequence s1 = DOTween.Sequence();
        s1.Append(coin.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack));
        s1.Append(coin.DOMove(gameUICoin.position, 0.3f));
        s1.AppendCallback(() =>
        {
            AddCoin(1);
            Destroy(coin.gameObject);
        });
    }

    /// <summary>
    /// Read, add and write on the stored coin total. The coinsChanged notification lets listeners
    /// refresh their coin displays.
    /// </summary>
    public void AddCoin(int num)
    {
        int k = PlayerPrefs.GetInt(TGLogicManager.USER_COINS, 0);
        k += num;
        PlayerPrefs.SetInt(TGLogicManager.USER_COINS, k);
        NotificationCenter.DefaultCenter.PostNotification(this, "coinsChanged");
    }

    /// <summary>
    /// Revive on a sunk tile. The tile is re-enabled and faded in while it rises back to
    /// deadBlockPos, and the player rides up to z 1 on it. Control returns only when the player's
    /// 0.6 s tween completes. deadBlock is then cleared so a later death takes the right path.
    /// </summary>
    IEnumerator RelifeFromDeadBlock()
    {
        player.body.DOFade(1f, 0.3f);
        windowsHelper.DismissMenuAndLayBlackLayerWithAnimation(replayWindow, false);
        cam.enabled = true;
        IsoObject deadBlockIso = deadBlock.GetComponent<IsoObject>();
        deadBlockIso.GetComponent<SpriteRenderer>().enabled = true;
        deadBlockIso.GetComponent<SpriteRenderer>().DOFade(1f, 0.2f);
        DOTween.To(() => { return deadBlockIso.Position; }, x => deadBlockIso.Position = x, deadBlockPos, 0.6f).SetEase(Ease.OutSine);
        Vector3 playerPos = deadBlockPos;
        playerPos.z = 1f;
        player.body.GetComponent<SpriteRenderer>().enabled = true;
        player.body.GetComponent<SpriteRenderer>().DOFade(1f, 0.2f);
        yield return DOTween.To(() =>
        {
            return player.isoObject.Position;
        }, x => player.isoObject.Position = x, playerPos, 0.6f).SetEase(Ease.OutSine).WaitForCompletion();
        ROHelper.PlayClipAtPoint(TGGameController.GetInstance().cam.jumpClip, transform.position, 1f);
        player.canMove = true;
        deadBlock = null;
    }

    /// <summary>
    /// Restores a run after the countdown. The grave fades, recording restarts if enabled, pausing
    /// and music resume and the drop timers reset. The meter returns to half, and gameStarted is
    /// cleared so the next hop re-runs the start path.
    /// </summary>
    public void LetsRelife()
    {
        if (lastGrave != null)
        {
            lastGrave.GetComponent<SpriteRenderer>().DOFade(0f, 0.4f);
            // A grave with exactly one child has that child hidden; graves with any other child
            // count are only faded.
            if (lastGrave.childCount == 1)
            {
                lastGrave.GetChild(0).gameObject.SetActive(false);
            }
        }

        if (TGLogicManager.Instance.GetRecording())
        {
            StartCoroutine(IEStartRecord());
        }

        player.isoObject.autoDepth = true;
        canPause = true;
        musicSource.Play();
        player.shadow.color = new Color(0, 0, 0, 0.5f);
        gameStarted = false;
        targetTimeToDropTiles = 2f;
        currentTimeToDropTiles = 0f;
        targetCurrentValue = targetMaxValue / 2f;
        // A death on a sunk tile is revived by raising the tile. Any other death uses the player's
        // own PlayerRelife.
        if (deadBlock != null)
        {
            StartCoroutine(RelifeFromDeadBlock());
        }
        else
        {
            player.body.DOFade(1f, 0.3f);
            windowsHelper.DismissMenuAndLayBlackLayerWithAnimation(replayWindow, false);
            cam.enabled = true;
            player.PlayerRelife();
        }
    }

    /// <summary>
    /// Giving up: the score is kept as lastScore for the home screen. If it beats the best, the
    /// best is stored and isNewBest is set, and UpdateHomeTextes reads that flag after the reload.
    /// </summary>
    public void RelifeCancelButtonTapped()
    {
        TGLogicManager.Instance.lastScore = currentScore;
        if (PlayerPrefs.GetInt(TGLogicManager.USER_BEST) < currentScore)
        {
            PlayerPrefs.SetInt(TGLogicManager.USER_BEST, currentScore);
            TGLogicManager.Instance.isNewBest = true;
        }
        StartCoroutine(IEReload());
    }

    /// <summary>
    /// Covers the screen with the black layer, waits 0.5 s and reloads the "game" scene. Every
    /// non-static field is reset by the reload.
    /// </summary>
    public IEnumerator IEReload()
    {
        ROWindowsHelper.getInstance().ShowBlackLayer(uiTransform, 90, true);
        yield return new WaitForSeconds(0.5f);
        Application.LoadLevel("game");
    }

    /// <summary>
    /// Ends native recording if it is enabled. hasRecordFile becomes true only when recording is
    /// enabled and the native side replies "OK" to CanPlayRecording.
    /// </summary>
    public void RefreshRecord()
    {
        if (TGLogicManager.Instance.GetRecording())
        {
            RONativeBridge.Instance.CallFromUnity("EndRecording", string.Empty);
        }

        if (TGLogicManager.Instance.GetRecording() && RONativeBridge.Instance.CallFromUnity("CanPlayRecording", string.Empty) == "OK")
        {
            TGLogicManager.Instance.hasRecordFile = true;
        }
        else
        {
            TGLogicManager.Instance.hasRecordFile = false;
        }
    }

    /// <summary>
    /// Spawns a monster, parented to this controller, whose tier depends on stepCount. Example: 100
    /// steps gives tier 3, with a 0.5 s move duration and tontDis 9. monsterSpritesClasses needs at
    /// least 11 entries, because tier 10 is its highest index.
    /// </summary>
    public TGMonster CreateMonsterAtPosVitural(Vector3 p)
    {
        Transform monster = Instantiate(monsterPrefab);
        monster.GetComponent<TGMonster>().ShowAtPos(p);
        monster.transform.parent = transform;
        int mi = 0;
        if (stepCount < 30)
        {
            mi = 1;
        }
        else if (stepCount < 80)
        {
            mi = 2;
        }
        else if (stepCount < 140)
        {
            mi = 3;
        }
        else if (stepCount < 200)
        {
            mi = 4;
        }
        else if (stepCount < 240)
        {
            mi = 5;
        }
        else if (stepCount < 390)
        {
            mi = 6;
            // This tier also sets the normal cap to 3 and the current cap to 7, even outside
            // fever. The next end of fever sets the current cap to 3.
            normalMonstersNumber = 3;
            targetMonstersNumber = 7;
        }
        else if (stepCount < 460)
        {
            mi = 7;
        }
        else if (stepCount < 560)
        {
            mi = 8;
        }
        else if (stepCount < 660)
        {
            mi = 9;
        }
        else if (stepCount < 880)
        {
            mi = 10;
        }
        else if (stepCount < 1100)
        {
            mi = 10;
        }
        else if (stepCount < 1300)
        {
            mi = 10;
        }
        else
        {
            mi = 10;
        }

        // The sprite, shadow offset and scale lists for a tier are used as parallel lists and must
        // be the same length. variant is drawn from the sprite list's count.
        var sprites = monsterSpritesClasses[mi].prefabs;
        var shadowOffsets = monsterSpritesClasses[mi].shadowOffsets;
        var scales = monsterSpritesClasses[mi].scales;
        int variant = UnityEngine.Random.Range(0, sprites.Count);
        monster.GetComponent<TGMonster>().body.sprite = sprites[variant];
        monster.GetComponent<TGMonster>().shadow.transform.localPosition = shadowOffsets[variant];
        monster.GetComponent<TGMonster>().shadow.transform.localScale = new Vector3(scales[variant], scales[variant], 1f);
        monster.GetComponent<TGMonster>().mIndex = mi;
        monster.GetComponent<TGMonster>().mmIndex = variant;
        monster.GetComponent<TGMonster>().UpdateMonsterBodyPos();

        // Higher tiers get shorter move durations, from 0.8 s down to 0.22 s. tontDis rises to 11
        // and then drops back to 7 from tier 8 on.
        if (mi == 0)
        {
            monster.GetComponent<TGMonster>().targetMoveDuration = 0.8f;
            monster.GetComponent<TGMonster>().tontDis = 6;
        }
        else if (mi == 1)
        {

            monster.GetComponent<TGMonster>().targetMoveDuration = 0.7f;
            monster.GetComponent<TGMonster>().tontDis = 7;
        }
        else if (mi == 2)
        {
            monster.GetComponent<TGMonster>().targetMoveDuration = 0.6f;
            monster.GetComponent<TGMonster>().tontDis = 8;
        }
        else if (mi == 3)
        {
            monster.GetComponent<TGMonster>().targetMoveDuration = 0.5f;
            monster.GetComponent<TGMonster>().tontDis = 9;
        }
        else if (mi == 4)
        {
            monster.GetComponent<TGMonster>().targetMoveDuration = 0.5f;
            monster.GetComponent<TGMonster>().tontDis = 10;
        }
        else if (mi == 5)
        {
            monster.GetComponent<TGMonster>().targetMoveDuration = 0.4f;
            monster.GetComponent<TGMonster>().tontDis = 11;
        }
        else if (mi == 6)
        {
            monster.GetComponent<TGMonster>().targetMoveDuration = 0.3f;
            monster.GetComponent<TGMonster>().tontDis = 11;
        }
        else if (mi == 7)
        {
            monster.GetComponent<TGMonster>().targetMoveDuration = 0.3f;
            monster.GetComponent<TGMonster>().tontDis = 11;
        }
        else if (mi == 8)
        {
            monster.GetComponent<TGMonster>().targetMoveDuration = 0.25f;
            monster.GetComponent<TGMonster>().tontDis = 7;
        }
        else if (mi == 9)
        {
            monster.GetComponent<TGMonster>().targetMoveDuration = 0.25f;
            monster.GetComponent<TGMonster>().tontDis = 7;
        }
        else
        {
            monster.GetComponent<TGMonster>().targetMoveDuration = 0.22f;
            monster.GetComponent<TGMonster>().tontDis = 7;
        }
        return monster.GetComponent<TGMonster>();
    }

    /// <summary>
    /// The shop cards are built on every open, and ShopCloseButtonTapped destroys them, so they do
    /// not pile up.
    /// </summary>
    public void ShopButtonTapped()
    {
        isInShop = true;
        TGLogicManager.Instance.TryShowBanner();
        SetupCharactersInShop();
        windowsHelper.ShowMenuAndLayBlackLayerNoAnimation(shopLayer, 30);
        ZSwitch.Instance.showAd_Banner();
    }

    /// <summary>
    /// Clears both tutorial flags so the tutorial plays again on the next start. The localized help
    /// text has literal backslash-n sequences turned into line breaks and is shown left-aligned.
    /// </summary>
    public void HowToPlayTapped()
    {
        PlayerPrefs.SetInt(TGLogicManager.USER_SHOWN_TUT, 0);
        PlayerPrefs.SetInt("TUT_SHOWN", 0);
        string l = Lean.LeanLocalization.GetTranslationText("HOWTOPLAY");
        l = l.Replace("\\n", "\n");
        ROWindowsHelper.getInstance().PopConfirmWindow(Lean.LeanLocalization.GetTranslationText("HOW TO PLAY"), l, false, null, 50, TextAnchor.MiddleLeft);
    }

    /// <summary>
    /// Lays the cards out left to right from x 600 with 317 between them, and sizes the content to
    /// 317 × count + 900. Example: 5 characters put cards from x 600 to 1868 in a content width of
    /// 2485. Card 0 is always unlocked, and locked cards are drawn black.
    /// </summary>
    public void SetupCharactersInShop()
    {
        Vector2 pos = new Vector2(600f, 15f);
        for (int i = 0; i < TGLogicManager.Instance.charInfos.Count; i++)
        {
            TGCharacterInfo tci = TGLogicManager.Instance.charInfos[i];
            Transform card = Instantiate(shopSingleCharacterPrefab);
            card.parent = shopScrollRect.scroll.content;
            card.GetComponent<RectTransform>().anchoredPosition = pos;
            card.GetComponent<Image>().sprite = charFronts[tci._imageIndex];
            card.GetComponent<Image>().SetNativeSize();
            bool unlocked = false;
            if (PlayerPrefs.GetInt(TGLogicManager.USER_UNLOCK_CHARACTER_AT_INDEX + i, 0) == 1 || i == 0)
            {
                unlocked = true;
            }
            if (!unlocked)
            {
                card.GetComponent<Image>().color = new Color(0f, 0f, 0f, 1f);
            }
            pos.x += 317;
            card.localScale = Vector3.one;
        }
        Vector2 size = shopScrollRect.scroll.content.GetComponent<RectTransform>().sizeDelta;
        size.x = 317 * (TGLogicManager.Instance.charInfos.Count) + 900;
        shopScrollRect.scroll.content.GetComponent<RectTransform>().sizeDelta = size;
    }

    /// <summary>
    /// The stored selection index must be valid for charBacks. It defaults to 0.
    /// </summary>
    public void UpdateCharacter()
    {
        int selected = PlayerPrefs.GetInt(TGLogicManager.USER_SELECTED_CHARACTER_INDEX, 0);
        player.body.GetComponent<SpriteRenderer>().sprite = charBacks[selected];
        player.playerIndex = selected;
        player.UpdateBodyPos();
    }



    /// <summary>
    /// Destroys every child of the shop content, including the cards that SetupCharactersInShop
    /// added.
    /// </summary>
    public void ShopCloseButtonTapped()
    {
        isInShop = false;
        for (int i = 0; i < shopScrollRect.scroll.content.childCount; i++)
        {
            Transform card = shopScrollRect.scroll.content.GetChild(i);
            Destroy(card.gameObject);
        }
        TGLogicManager.Instance.TryHideBanner();
        UpdateHomeGetCoinsButton();
        windowsHelper.DismissMenuAndLayBlackLayerNoAnimation(shopLayer, false);
        ZSwitch.Instance.endShow_Banner();
    }

    /// <summary>
    /// Sets the item id before refreshing the item layer, so the layer reads the new id. Sort order
    /// 31 places it above the shop's 30.
    /// </summary>
    public void ShowBuyItem(int id)
    {
        AlvaraShop.Instance.ItemID = id;
        if (TGItemLayer.Instance)
        {
            TGItemLayer.Instance.ShowUpdate();
        }
        windowsHelper.ShowMenuAndLayBlackLayerNoAnimation(itemLayer, 31);
    }

    public void ItemCloseButtonTapped()
    {
        windowsHelper.DismissMenuAndLayBlackLayerNoAnimation(itemLayer, false);
    }

    public void SettingButtonTapped()
    {
        windowsHelper.ShowMenuAndLayBlackLayerWithAnimation(settingsLayer, 30, false);
    }
    public Transform ConvertLayer;
    public void ConvertButtonTapped()
    {
        windowsHelper.ShowMenuAndLayBlackLayerNoAnimation(ConvertLayer, 30);
    }

    public void SettingButtonCloseTapped()
    {
        windowsHelper.DismissMenuAndLayBlackLayerWithAnimation(settingsLayer, false);
    }

    /// <summary>
    /// In Chinese the weibo button is shown and the close button sits lower to make room for it.
    /// </summary>
    public void AboutUsButtonTapped()
    {
        if (Lean.LeanLocalization.GetInstance().CurrentLanguage == "Chinese")
        {
            weiboButton.gameObject.SetActive(true);
            aboutUsCloseButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -423f);
        }
        else
        {
            weiboButton.gameObject.SetActive(false);
            aboutUsCloseButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -245f);
        }
        windowsHelper.ShowMenuAndLayBlackLayerWithAnimation(aboutusLayer, 30, false);
    }

    public void AboutUsButtonCloseTapped()
    {
        windowsHelper.DismissMenuAndLayBlackLayerWithAnimation(aboutusLayer, false);
    }

    public void PauseButtonTapped()
    {
        // Range(1, 5) returns 1 to 4, so k > 3 shows the ad one time in four. The roll happens
        // even when pausing is blocked.
        int k = UnityEngine.Random.Range(1,5);
        if(k>3){
           UnityHelper.Unity_PopAD();       
        }
        // canPause is false from a meter death until LetsRelife. Pausing sets timeScale to 0,
        // which the close handler undoes.
        if (canPause)
        {
            Time.timeScale = 0f;
            windowsHelper.ShowMenuAndLayBlackLayerWithAnimation(pauseLayer, 30, true);
        }
    }

    public void PauseButtonCloseTapped()
    {
        Time.timeScale = 1f;
        windowsHelper.DismissMenuAndLayBlackLayerWithAnimation(pauseLayer, false, true);
    }

    public void GameCenterButtonButtonTapped()
    {
    }

    public void SharButtonTapped()
    {
    }

    public void SharScoreTapped()
    {
    }

    public void FacebookButtonTapped()
    {
        Application.OpenURL("https://www.facebook.com/examplepublisher");
    }

    public void TwitterButtonTapped()
    {
        Application.OpenURL("https://twitter.com/exampledeveloper");
    }

    public void WeiboButtonTapped()
    {
        Application.OpenURL("http://weibo.com/0000000000");
    }

    public void RewardCoins()
    {
        // Adds coinsToReward coins and fills that count into the localized message.
        AddCoin(coinsToReward);
        ROWindowsHelper.getInstance().PopConfirmWindowBuyDone(Lean.LeanLocalization.GetTranslationText("CONGRATS!"), string.Format(Lean.LeanLocalization.GetTranslationText("WOW! You get {0} coins!"), coinsToReward), false, null);

    }

    public void RateButtonTapped()
    {
    }

    public void HomeButtonTapped()
    {
       
        Application.LoadLevel("homeBuilding");
    }

    /// <summary>
    /// Restores timeScale in case the game is paused, ends the recording and reloads the scene.
    /// Unlike RelifeCancelButtonTapped, it does not store lastScore or a new best.
    /// </summary>
    public void ReplayButtonTapped()
    {

        Time.timeScale = 1f;
        RefreshRecord();
        StartCoroutine(IEReload());
    }

    /// <summary>
    /// Starts the revive. relifeState is cleared so further taps are ignored, and the cost doubles
    /// for the next revive. The sequence slides the menu down one screen height, dismisses it, pops
    /// in the countdown, then shows "2" and "1" with punches and fades out. About 3.1 s later it
    /// calls LetsRelife and destroys the countdown.
    /// </summary>
    public void PrepareCountDownAndRelife()
    {
        relifeState = string.Empty;
        coinsToRevive *= 2;
        Sequence countdownSeq = DOTween.Sequence();
        Transform countdown = Instantiate(countDownPrefab);
        countdown.localPosition = new Vector2(0f, 0f);
        Text cText = countdown.GetComponent<Text>();
        // The countdown is parented next to gameUILayer, so it stays visible once the replay menu
        // is dismissed.
        countdown.parent = gameUILayer.parent;
        countdown.localScale = new Vector3(0f, 0f, 0f);
        countdownSeq.Append(replayMenu.DOMoveY(-Screen.height, 0.2f).SetRelative(true));
        countdownSeq.AppendCallback(() =>
        {
            ROWindowsHelper.getInstance().DismissMenuAndLayBlackLayerWithAnimation(replayMenu, false, false);
        });
        countdownSeq.Append(countdown.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.OutBack));
        countdownSeq.AppendInterval(0.5f);
        countdownSeq.Append(countdown.DOPunchScale(new Vector3(1f, 1f, 0f), 0.3f, 4, .5f));
        countdownSeq.AppendCallback(() =>
        {
            cText.text = "2";
        });
        countdownSeq.AppendInterval(0.5f);
        countdownSeq.Append(countdown.DOPunchScale(new Vector3(1f, 1f, 0f), 0.3f, 4, .5f));
        countdownSeq.AppendCallback(() =>
        {
            cText.text = "1";
        });
        countdownSeq.AppendInterval(0.5f);

        countdownSeq.Append(cText.DOFade(0f, 0.3f));

        countdownSeq.AppendCallback(() =>
        {
            LetsRelife();
            Destroy(countdown.gameObject);
        });
    }

    /// <summary>
    /// Opens the revive menu. It ends the recording, shows the current revive cost, places the
    /// buttons, fills in the score and best, and sets relifeState to "start" so revive taps are
    /// accepted. The print lines only log the recording state.
    /// </summary>
    public void ShowRelifeMenu()
    {
        RefreshRecord();
        recordFileButton.gameObject.SetActive(false);
        if (!TGLogicManager.Instance.hasRecordFile)
        {
            print("no recording file because !TGLogicManager.Instance.hasRecordFile");
        }
        if (TGLogicManager.Instance.hasRecordFailed)
        {
            print("TGLogicManager.Instance.hasRecordFailed");
        }
        if (RONativeBridge.Instance.CallFromUnity("CheckHasRecordingFile", string.Empty) == "no")
        {
            print("CheckHasRecordingFile");
        }

        ROWindowsHelper.getInstance().ShowMenuAndLayBlackLayerWithAnimation(replayMenu, 10, false);
        Text c = replayMenu.FindChild("buyButton/Text").GetComponent<Text>();
        c.text = coinsToRevive + string.Empty;
        Transform buyButton = replayMenu.FindChild("buyButton");
        Transform relifeButton = replayMenu.FindChild("relifeButton");
        Transform rate = replayMenu.FindChild("rateButton");
        Transform share = replayMenu.FindChild("shareButton");
        buyButton.localPosition = new Vector3(-210f, -102f);
        relifeButton.localPosition = new Vector3(210f, -102f);
        // On wider screens, such as 1536×2048 with a ratio of 0.75, the rate and share buttons
        // shrink to 0.8 and spread to x ±275.
        if ((float)Screen.width / Screen.height > 0.65f)
        {
            rate.localScale = new Vector3(0.8f, 0.8f, 1f);
            share.localScale = new Vector3(0.8f, 0.8f, 1f);
            Vector2 pos = rate.GetComponent<RectTransform>().anchoredPosition;
            share.GetComponent<RectTransform>().anchoredPosition = new Vector2(-275f, pos.y);
            rate.GetComponent<RectTransform>().anchoredPosition = new Vector2(275f, pos.y);
        }
        Transform countDown = replayMenu.Find("countDown");
        relifeState = "start";
        Text t = countDown.GetComponent<Text>();
        t.text = "3";
        // SetUpdate(true) runs this sequence on unscaled time, so the menu slides in even while
        // timeScale is 0.
        Sequence seq = DOTween.Sequence().SetUpdate(true);
        replayMenu.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
        t.transform.localScale = new Vector3(1f, 1f, 1f);

        Text sl = replayMenu.FindChild("blackOverlay/scorePanel/score").GetComponent<Text>();
        sl.text = currentScore + string.Empty;
        Text p = replayMenu.FindChild("blackOverlay/scorePanel/top").GetComponent<Text>();

        // Same new-best layout as the home screen. The stored best is not written until the run is
        // given up.
        if (PlayerPrefs.GetInt(TGLogicManager.USER_BEST, 0) < currentScore)
        {
            p.text = Lean.LeanLocalization.GetTranslationText("BEST") + " " + currentScore;
            float maxx = sl.preferredWidth;
            int count = sl.transform.childCount;
            for (int i = 0; i < count; i++)
            {
                sl.transform.GetChild(i).gameObject.SetActive(true);
                if (i == 0)
                {
                    sl.transform.GetChild(i).transform.localPosition = new Vector3(-141 - maxx / 2, -17, 0f);
                }
                if (i == 1)
                {
                    sl.transform.GetChild(i).transform.localPosition = new Vector3(116 + maxx / 2, -17, 0f);
                }
            }
        }
        else
        {
            p.text = Lean.LeanLocalization.GetTranslationText("BEST") + " " + PlayerPrefs.GetInt(TGLogicManager.USER_BEST, 0);
        }
        seq.Append(replayMenu.DOMoveY(-Screen.height, 0.2f).SetRelative(true));
        // From() tweens the menu from uiScreenSize.y to its current height, with an OutBack
        // overshoot.
        seq.Append(replayMenu.GetComponent<RectTransform>().DOMoveY(uiScreenSize.y, 0.4f).From().SetEase(Ease.OutBack));

        ZSwitch.Instance.gameOver();
    }

    public void RelifeMenuTappedVideoAndGo()
    {
    }

    /// <summary>
    /// Spends coinsToRevive if the player has enough. Otherwise it offers the coin shop. Any
    /// running relife sequence is killed first. Once the countdown has begun, a tap does nothing.
    /// </summary>
    public void RelifeMenuTappedBuyAndGo()
    {
        if (relifeState != "start")
        {
            return;
        }
        // coins needed to relife
        if (relifeSeq != null)
        {
            relifeSeq.Kill();
            relifeSeq = null;
        }

        Transform countDown = replayMenu.Find("countDown");
        Text t = countDown.GetComponent<Text>();
        // The countdown label shrinks away as soon as a buy tap is accepted, whether or not the
        // coins suffice.
        t.transform.DOScale(0f, 0.2f).SetEase(Ease.InBack);
        bool blocked = false;
        int cns = PlayerPrefs.GetInt(TGLogicManager.USER_COINS, 0);
        if (cns >= coinsToRevive || blocked)
        {
            if (!blocked)
            {
                // Deducts the current cost before PrepareCountDownAndRelife doubles it for next
                // time.
                PlayerPrefs.SetInt(TGLogicManager.USER_COINS, cns - coinsToRevive);
                NotificationCenter.DefaultCenter.PostNotification(this, "coinsChanged");
            }
            PrepareCountDownAndRelife();
        }
        else
        {
            // Not enough coins: if the popup is confirmed, the coin shop opens at sort order 80,
            // above the relife menu.
            ROWindowsHelper.getInstance().PopConfirmWindowNoCoins(string.Empty, Lean.LeanLocalization.GetTranslationText("COINS_NOT_ENOUGH"), true, (s) =>
            {
                if (s)
                {
                    GetInstance().windowsHelper.ShowMenuAndLayBlackLayerNoAnimation(GetInstance().coinsShop, 80);
                }
            });
        }
    }
    public void PopRelifShop()
    {
         UnityHelper.Unity_PlayVideoAD("2");
       

    }

    /// <summary>
    /// Revive without spending coins. It is accepted only while the menu is in the "start" state,
    /// and it doubles the cost just as a paid revive does.
    /// </summary>
    public void Relife()
    {
        if (relifeState == "start")
        {
            PrepareCountDownAndRelife();
        }
    }
    /// <summary>
    /// Waits 30 one-second steps of scaled time and has no other effect.
    /// </summary>
    private IEnumerator PrepareRelifeFallback()
    {
        float counter = 0f;
        while (counter < 30f)
        {
            counter++;
            yield return new WaitForSeconds(1f);
        }
    }
    #region 官网屎面

    public void FBButtonTapped()
    {
        Application.OpenURL("https://www.facebook.com/examplepublisher/?ref=bookmarks&business_id=0000000000000000");
    }
    public void ShareButtonTapped()
    {
        Application.OpenURL("https://www.facebook.com/examplepublisher/?ref=bookmarks&business_id=0000000000000000");
    }

    public void GetCoinsButtonTapped()
    {
        UnityHelper.Unity_PlayVideoAD("1");
    }
#endregion
    private bool gameStartTapped = false;
    private bool isInShop = false;

    static bool bGetGold = true;
    static float unLockGetGoldTime;
    /// <summary>
    /// Dimmed to dark gray while the gift is locked and restored to white by UnLockGetGold.
    /// </summary>
    public GameObject GoldGiftButton;

    /// <summary>
    /// Free coin gift. Range(1, 3) gives 1 or 2, so the reward is 5 or 10 coins. It then locks for
    /// 60 seconds. The lock flag and its end are static, so a scene reload locks for what is left.
    /// </summary>
    public void GoldGiftButtonClick()
    {
        if (bGetGold)
        {
            Logger.LogError("--------------GoldGiftButtonClick():获取金币");
            int iCoins = PlayerPrefs.GetInt(TGLogicManager.USER_COINS, 0);
            int earn = UnityEngine.Random.Range(1,3);
            int ResultCoins = earn*5;
            PlayerPrefs.SetInt(TGLogicManager.USER_COINS, iCoins + ResultCoins);
            NotificationCenter.DefaultCenter.PostNotification(this, "coinsChanged");

            // The message language comes first from the native bridge reporting "cn", then from a
            // Traditional Chinese system language, and otherwise English.
            if (RONativeBridge.Instance.CallFromUnity("systemLanguage", string.Empty) == "cn")
            {
                ROWindowsHelper.getInstance().PopConfirmWindowBuyItem("恭喜", "获得" + ResultCoins.ToString() + "金币", false, null);
            }
            else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                ROWindowsHelper.getInstance().PopConfirmWindowBuyItem("恭喜", "獲得" + ResultCoins.ToString() + "金幣", false, null);
            }
            else 
            {
                ROWindowsHelper.getInstance().PopConfirmWindowBuyItem("Congratulations", "Get" + ResultCoins.ToString() + "Coins", false, null);
            }
            GetInstance().LockGetGold();
        }
        else
        {
            // While locked, a tap only shows a tip and keeps the button dimmed.
            if (RONativeBridge.Instance.CallFromUnity("systemLanguage", string.Empty) == "cn")
            {
                ROWindowsHelper.getInstance().PopConfirmWindowBuyItem("提示", "观看视频，可获得礼包", false, null);
            }
            else if (Application.systemLanguage == SystemLanguage.ChineseTraditional)
            {
                ROWindowsHelper.getInstance().PopConfirmWindowBuyItem("提示", "觀看視頻，可獲得禮包", false, null);
            }
            else 
            {
                ROWindowsHelper.getInstance().PopConfirmWindowBuyItem("Tips", "Get Gift For Free", false, null);
            }
           GoldGiftButton.GetComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f, 1f);	
        }
    }

    /// <summary>
    /// Dims the button and schedules UnLockGetGold by name after delay seconds. Invoke uses the
    /// method name as a string, so renaming UnLockGetGold would stop the unlock.
    /// </summary>
    public void LockGetGold(float delay = 60)
    {
        bGetGold = false;
        unLockGetGoldTime = Time.time + delay;
        GoldGiftButton.GetComponent<Image>().color = new Color(0.2f, 0.2f, 0.2f, 1f);
        Invoke("UnLockGetGold", delay);
    }

    /// <summary>
    /// Ends the lock started by LockGetGold, restoring the button to full white and allowing the
    /// next gift.
    /// </summary>
    public void UnLockGetGold()
    {
        GoldGiftButton.GetComponent<Image>().color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 1f);	
        bGetGold = true;
    }
    /// <summary>
    /// Per-tier monster look, indexed by tier in monsterSpritesClasses. Serializable so it can be
    /// edited in the Inspector.
    /// </summary>
    [Serializable]
    public class MonsterTypeClass
    {
        public List<Sprite> prefabs;
        public List<Vector2> shadowOffsets;
        public List<float> scales;
    }
}
