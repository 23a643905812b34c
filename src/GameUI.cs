/*
 * Runs the in-level HUD: the level number and theme colours, the cut, star, mass and box counters
 * with their pop animations, the hint and skip counts, the start and end pointers, and the panel
 * sliding in and out. SetUp prepares a level and Clean resets per-level state, while the
 * SetRequirement methods are called again and again to refresh the counters. In challenge mode the
 * slider, or a two-finger drag in Update, sets scroller.value, and OnScroll turns that value into
 * a camera height of value times map size. The public canPress flag gates the buttons: gestures,
 * opening panels and showing the result clear it, and SetUp, Clean, camera pans and scroll release
 * set it again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameUI : MonoBehaviour,ICleanable {
    #region Field
    [SerializeField]private Text totalSliceText, totalStarText, totalMassText;
    [SerializeField]private Image hintButtonPanel,skipButtonPanel, amountHintImage, amountSkipImage;
    [SerializeField]private Sprite buttonEmptySprite, buttonDefaultSprite,starSprite,boxSprite;
    [SerializeField]private Text hintButtonText, skipButtonText, currentLevelText,sliceModeText,modeNameText;
    public HintPanel_Stuck hintPanel_Stuck;
    public HintPanel hintPanel;
    public SkipPanel skipPanel;
    private Transform _transform;
    [SerializeField] private Transform bottomPanel, sliceTextTransform;
    [SerializeField] private Animator sliceTextAni;
    public ResultPanel result;
    [SerializeField]private GameObject hintAmountPanel, skipAmountPanel;
    public Transform startPosPointer, endPosPointer;
    public Transform wormPos;
    [SerializeField]private Animator wormAni;
    /// <summary>
    /// Counts consecutive retries. Retry shows the worm once the count passes 7, and Back and
    /// ShowResult reset it.
    /// </summary>
    private int retryCount;
    [HideInInspector]
    public int currentCut,maxCut;
    /// <summary>
    /// Target and rest position and scale for the slice counter's enlarge animation. Awake sets
    /// them, and the first Clean sets them again.
    /// </summary>
    private Vector3 toPos,toScale,defPos,defScale;
    [SerializeField] private GameObject skipAndHintHolder,hintHolder;
    [SerializeField] private Slider scroller;
    [SerializeField] private Image[] scrollerImages;
    /// <summary>
    /// Transform of the CameraShake singleton, which SetCamera moves vertically.
    /// </summary>
    private Transform camera;
    private LevelData levelData;
    #endregion

    #region Init
    private void Awake()
    {
        // Replaces any animator assigned in the inspector with the one on wormPos.
        wormAni = wormPos.GetComponent<Animator>();
        toPos = new Vector3(-30.3f, 96.6f, 0);
        toScale = new Vector3(1.5f, 1.5f, 1);
        // The rest values are read from the scene layout, so they must be captured before any
        // animation moves the slice text.
        defPos = sliceTextTransform.localPosition;
        defScale = sliceTextTransform.localScale;
        // CameraShake.Instance must already exist when this Awake runs.
        camera = CameraShake.Instance.transform;
    }
    public void SetUp(LevelData levelData)
    {
        // Clears the pan guard so that a flag left over from an earlier pan cannot drop the
        // challenge pan below.
        isMovingCamera = false;
        this.levelData = levelData;
        if (levelData.mode.Equals(GameMode.challenge))
        {
            isUsingScroller = true;
        }
        else isUsingScroller = false;
        modeNameText.text = Controller.chapterNames[(int)levelData.mode];
        SpriteRenderer endSprite = endPosPointer.GetComponent<SpriteRenderer>();
        // The chapter index is (level - 1) / levels per chapter. With 20 levels per chapter, level
        // 20 gives 0 and level 21 gives 1.
        Color themeColor = Controller.Instance.GetThemeColor((levelData.level - 1) / Controller.GetTotalLevelPerChapter(levelData.mode), levelData.mode);
        startPosPointer.GetComponent<SpriteRenderer>().color = themeColor;
        endSprite.color = themeColor;
        int level = levelData.level;
        currentLevelText.text = string.Empty;
        // Pads the number to three digits with grey leading zeros: level 7 becomes a grey 00
        // followed by 7, level 42 a grey 0 followed by 42, and levels from 100 up get no padding.
        if (level < 10) currentLevelText.text += "<color=#878787>00</color>";
        else if (level < 100) currentLevelText.text += "<color=#878787>0</color>";
        currentLevelText.text += level + string.Empty;
        // This is the default hint position. Challenge mode shifts it right while it hides the
        // combined skip and hint holder.
        hintHolder.transform.localPosition = new Vector3(0, 0);
        if (levelData.mode.Equals(GameMode.challenge))
        {
            scroller.gameObject.SetActive(true);
            scroller.value = 0;
            skipAndHintHolder.SetActive(false);
            hintHolder.transform.localPosition = new Vector3(86.2f, 0);
            // Starts a slow, skippable pan of the slider toward the top of the map. The coroutine
            // first yields on a 0.1 second wait, so SetCamera(0) below runs before the pan starts
            // moving.
            StartCoroutine(MoveCamera(new Vector3(0, GameController.Instance.levelGenerator.selectedLevelMap.mapSize), 0.01f, true));
        }
        else
        {
            scroller.gameObject.SetActive(false);
            skipAndHintHolder.SetActive(true);
        }
        // The badge colours use chapter 0's theme colour for the mode, which overwrites the
        // chapter colour held in themeColor.
        amountSkipImage.color = amountHintImage.color = themeColor = Controller.Instance.GetThemeColor(0, levelData.mode);
        SetCamera(0);
        canPress = true;
    }
   public void SetCamera(float rate)
    {
        // Maps a rate from 0 to 1 to camera height: rate 0.5 on a map of size 20 gives y = 10. The
        // x position is set to 0 each time.
        camera.localPosition = new Vector3(0, rate * GameController.Instance.levelGenerator.selectedLevelMap.mapSize);
    }
    public void SetCamera(Vector3 to)
    {
        StartCoroutine(MoveCamera(to, 0.3f, true));
    }
    /// <summary>
    /// Guards MoveCamera so that only one pan runs. A request made while a pan is running is
    /// dropped, not queued.
    /// </summary>
    bool isMovingCamera;
    private IEnumerator MoveCamera(Vector3 toPos, float speed = 0.3f, bool canSkip = false)
    {
        yield return new WaitForSeconds(0.1f);
        if (isMovingCamera) yield break;
        isMovingCamera = true;
        // The target is a fraction of map size, capped at 1: y = 30 on a map of size 20 gives 1.
        float to = Mathf.Min(toPos.y / GameController.Instance.levelGenerator.selectedLevelMap.mapSize,1);
        // Each frame closes speed times the remaining gap, so speed 0.3 moves 30% of the way per
        // frame and 0.01 moves only 1%. The loop drives scroller.value, not the camera, and ends
        // within 0.01 of the target or, when canSkip is set, on a mouse press.
        while(Mathf.Abs(scroller.value - to) > 0.01f) { 
            scroller.value = Mathf.LerpUnclamped(scroller.value, to, speed);
            if (canSkip && Input.GetMouseButtonDown(0)) break;
            yield return null;
        }
        isMovingCamera = false;
        // Every pan ends by re-enabling presses, including a pan that was skipped.
        canPress = true;
    }

    #endregion
    /// <summary>
    /// Blocks button presses while scrolling, moves the camera to the slider value and shows the
    /// slider images at full opacity at once.
    /// </summary>
    public void OnScroll ()
    {
        canPress = false;
        isScrolling = true;
        SetCamera(scroller.value);
        for (int i = 0; i < scrollerImages.Length; i++) scrollerImages[i].CrossFadeAlpha(1, 0, true);
    }

    public void OnNotScroll ()
    {
        isScrolling = false;
        // Fades the slider images back to 40% opacity over 0.1 seconds, then re-enables presses.
        for (int i = 0; i < scrollerImages.Length; i++) scrollerImages[i].CrossFadeAlpha(0.4f, 0.1f, true);
        canPress = true;
    }
    bool isUsingScroller;
    bool isScrolling;
    private Vector2 GetMidpoint(Touch touch1, Touch touch2)
    {
        return Vector2.Lerp(touch1.position, touch2.position, 0.5f);
    }
    Vector3 firstTouchPos, lastTouchPos;
    float touchTimer;
    private void Update()
    {
        // Two-finger drag scrolling, active only in challenge mode. The phases are read from the
        // first touch only.
        if (isUsingScroller && Input.touchCount == 2)
        {
            Touch touch0 = Input.GetTouch(0);
            Touch touch1 = Input.GetTouch(1);
            
            if(touch0.phase.Equals(TouchPhase.Began))
            {
                touchTimer = 0f;
                canPress = false;
                firstTouchPos = GetMidpoint(touch0, touch1);
            }
            else if (touch0.phase.Equals(TouchPhase.Moved))
            {
                touchTimer = 0f;
                lastTouchPos = GetMidpoint(touch0, touch1);
                // Vertical movement of the two-finger midpoint since the last anchor, scaled down:
                // an upward drag of 200 pixels lowers scroller.value by 0.1.
                float move = (lastTouchPos - firstTouchPos).y;
                scroller.value -= move / 2000;
                // Re-anchors so the next Moved frame measures only new movement.
                firstTouchPos = lastTouchPos;
                canPress = false;
            }
            else if (touch0.phase.Equals(TouchPhase.Stationary))
            {
                touchTimer += Time.deltaTime;
                // After the fingers hold still for more than 0.5 seconds, the anchor is refreshed
                // from the current midpoint.
                if(touchTimer > 0.5f)
                {
                    touchTimer = 0f;
                    firstTouchPos = GetMidpoint(touch0, touch1);
                }
            }
            else if (touch0.phase.Equals(TouchPhase.Ended))
            {
                touchTimer = 0f;
                canPress = true;
            }
            // Lifting the second finger also re-enables presses, whatever the first touch is
            // doing.
            if (touch1.phase.Equals(TouchPhase.Ended)) canPress = true;
        }
    }

    public void UpdatePointer(Vector2 s,Vector2 e)
    {
        // Both pointers are placed at a fixed local z of -5, and only x and y come from the
        // arguments.
        Vector3 start = new Vector3(s.x,s.y, -5);
        Vector3 end = new Vector3(e.x, e.y, -5);
        startPosPointer.localPosition = start;
        endPosPointer.localPosition = end;
    }

    public void UpdateHintAndSkipInfo()
    {
        // The counts come from PrefInfo. A count of zero hides its badge and leaves its text at 0.
        int totalHint = PrefInfo.GetTotalHint();
        int totalSkip = PrefInfo.GetTotalSkip();
        hintButtonText.text = "0";
        skipButtonText.text = "0";
        if(totalHint != 0)
        {
            hintAmountPanel.active = true;
            hintButtonText.text = totalHint + string.Empty;
        }
        else
        {
            hintAmountPanel.active = false;
        }
        if(totalSkip != 0)
        {
            skipAmountPanel.active = true;
            skipButtonText.text = totalSkip + string.Empty;
        }
        else
        {
            skipAmountPanel.active = false;
        }
    }
    /// <summary>
    /// Warnings since the last message. Every third MaxWarning opens the message panel and resets
    /// this to 0, and Clean also resets it.
    /// </summary>
    private int countWarning;
    public void MaxWarning()
    {
        countWarning++;
        StartCoroutine(Poppop(sliceModeText.transform));
        CameraShake.Instance.Shake(0.05f, 0.08f);
        if (countWarning >= 3)
        {
            countWarning = 0;
            Controller.Instance.messagePanel.SetUp(string.Empty,string.Empty,"...");
            // Uses the cut values stored by the most recent slice-limited SetRequirement call.
            Controller.Instance.messagePanel.MaxSliceTUt(currentCut, maxCut);
            Controller.Instance.messagePanel.Active();
        }
    }
    /// <summary>
    /// Lets the enlarge animation run once per level. Hide and ShowResult clear this flag.
    /// </summary>
    bool didShowMaxSlice;
    public void ShowMaxSlice()
    {
        if (didShowMaxSlice) return;
        didShowMaxSlice = true;
        StartCoroutine(ShowingMaxSlice());
    }

    private IEnumerator ShowingMaxSlice()
    {
        yield return new WaitForSeconds(0.5f);
        // Grows the slice counter toward 1.5 times its size and toward toPos, closing 30% of the
        // gap per frame, until its x scale is within 0.02 of 1.5. The loops test only the x scale.
        while(sliceTextTransform.localScale.x < toScale.x-0.02f)
        {
            sliceTextTransform.localScale = Vector3.Lerp(sliceTextTransform.localScale, toScale, 0.3f);
            sliceTextTransform.localPosition = Vector3.Lerp(sliceTextTransform.localPosition, toPos, 0.3f);
            yield return null;
        }
        // Holds the enlarged state for one second of frame time.
        float timer = 1;
        while(timer > 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        // Shrinks back at 40% per frame, then snaps exactly to the rest values, because lerping
        // alone only approaches them.
        while (sliceTextTransform.localScale.x > defScale.x+0.02f)
        {
            sliceTextTransform.localScale = Vector3.Lerp(sliceTextTransform.localScale, defScale, 0.4f);
            sliceTextTransform.localPosition = Vector3.Lerp(sliceTextTransform.localPosition, defPos, 0.4f);
            yield return null;
        }
        sliceTextTransform.localPosition = defPos;
        sliceTextTransform.localScale = defScale;
    }
    /// <summary>
    /// With isSliceLimit set, the label changes to the limit wording and the cut values are stored
    /// for MaxWarning. The label turns red and pops when currentCut reaches totalCut.
    /// </summary>
    public void SetRequirement_Mode1(int currentCut,int totalCut, int currentStar, int totalStar,bool isSliceLimit = false)
    {
        if(isSliceLimit)
        {
            this.currentCut = currentCut;
            maxCut = totalCut;
            sliceModeText.text = "最大值";
            if(currentCut == totalCut)
            {
                sliceModeText.color = Color.red;
                StartCoroutine(Poppop(sliceModeText.transform));
            }
            else
            {
                // Neutral grey, 192/255 per channel, which is about 0.75.
                sliceModeText.color = new Color(192.0f / 255, 192.0f / 255, 192.0f / 255);
            }
        }
        else
        {
            sliceModeText.text = "切割次数";
            sliceModeText.color = new Color(192.0f / 255, 192.0f / 255, 192.0f / 255);
        }
        // At the start of a level, with no cuts yet and more than one cut allowed, the slice
        // counter is enlarged once.
        if (totalCut > 1 && currentCut == 0)
        {
            ShowMaxSlice();
        }
        totalStarText.gameObject.active = true;
        totalSliceText.gameObject.active = true;
        totalMassText.gameObject.active = false;
        // The old text is compared with the new value before it is overwritten, so a counter pops
        // only when its value changes.
        if (!totalStarText.text.Equals(currentStar + "/" + totalStar)) StartCoroutine(Poppop(totalStarText.transform));
        if (!totalSliceText.text.Equals(currentCut + "/" + totalCut))
        {
            // Snaps the slice counter to its rest position and scale before the pop, so the pop
            // grows from the rest scale.
            sliceTextTransform.localPosition = defPos;
            sliceTextTransform.localScale = defScale;
            StartCoroutine(Poppop(totalSliceText.transform));
        }
        totalSliceText.text = currentCut + "/" + totalCut;
        totalStarText.text = currentStar + "/" + totalStar;
    }

    /// <summary>
    /// Same cut handling as SetRequirement_Mode1, but the second counter shows mass next to a box
    /// icon instead of stars.
    /// </summary>
    public void SetRequirement_Mode2(int currentCut,int totalCut,float currentMass,int totalMass, BlockType type, bool isSliceLimit = false)
    {
        if (isSliceLimit)
        {
            this.currentCut = currentCut;
            maxCut = totalCut;
            sliceModeText.text = "最大值";
            if (currentCut == totalCut)
            {
                sliceModeText.color = Color.red;
                StartCoroutine(Poppop(sliceModeText.transform));
            }
            else
            {
                sliceModeText.color = new Color(192.0f / 255, 192.0f / 255, 192.0f / 255);
            }
        }
        else
        {
            sliceModeText.text = "切割次数";
            sliceModeText.color = new Color(192.0f / 255, 192.0f / 255, 192.0f / 255);
        }
        if (totalCut > 1 && currentCut == 0)
        {
            ShowMaxSlice();
        }
        totalStarText.gameObject.active = false;
        totalSliceText.gameObject.active = true;
        totalMassText.gameObject.active = true;
        // Mass is truncated for display, not rounded: 7.9 out of 10 shows 7/10.
        if (!totalMassText.text.Equals((int)currentMass + "/" + totalMass)) StartCoroutine(Poppop(totalMassText.transform));
        if (!totalSliceText.text.Equals(currentCut + "/" + totalCut))
        {
            sliceTextTransform.localPosition = defPos;
            sliceTextTransform.localScale = defScale;
            StartCoroutine(Poppop(totalSliceText.transform));
        }
        totalSliceText.text = currentCut + "/" + totalCut;
        totalMassText.text = (int)currentMass + "/" + totalMass;
            totalMassText.GetComponentInChildren<Image>().sprite = boxSprite;
        
        // A block type with enum value n takes its colour from themeMaterials[n - 1].
        // BlockType.None falls back to a theme colour instead.
        if (!type.Equals(BlockType.None))
        {
            totalMassText.GetComponentInChildren<Image>().color = Controller.Instance.themeMaterials[(int)type - 1].color;
        }
        else
        {
            // Normal mode uses the chapter colour worked out from the level number. Other modes
            // use the mode's single theme colour.
            if (GameController.Instance.selectedLevelData.mode.Equals(GameMode.normal))
            {
                totalMassText.GetComponentInChildren<Image>().color = Controller.Instance.GetThemeColor((GameController.Instance.selectedLevelData.level-1) / Controller.GetTotalLevelPerChapter(GameMode.normal), GameController.Instance.selectedLevelData.mode);
            }
            else totalMassText.GetComponentInChildren<Image>().color = Controller.Instance.GetThemeColor(GameController.Instance.selectedLevelData.mode);
        }
    }

    /// <summary>
    /// Shared by every Poppop call: while any element is popping, pop requests for all the others
    /// are dropped.
    /// </summary>
    bool isPopping;
    private IEnumerator Poppop(Transform obj)
    {
        if (isPopping) yield break;
        isPopping = true;
        Vector3 defScale = obj.localScale;
        // Grows x and y by 0.2 over the starting scale, so 1 becomes 1.2. Each frame halves the
        // gap until it is within 0.01, then the element shrinks back the same way.
        Vector3 toScale = defScale + new Vector3(0.2f, 0.2f);
        while (obj.localScale.x < toScale.x - 0.01f)
        {
            obj.localScale = Vector3.Lerp(obj.localScale, toScale, 0.5f);
            yield return null;
        }
        obj.localScale = toScale;
        while (obj.localScale.x > defScale.x + 0.01f) 
        {
            obj.localScale = Vector3.Lerp(obj.localScale, defScale, 0.5f);
            yield return null;
        }
        obj.localScale = defScale;
        isPopping = false;
    }
    /// <summary>
    /// Box-and-zone variant with the same cut handling. It shows currentBox/totalZone next to a
    /// star icon whose colour depends on the mode and the chapter theme.
    /// </summary>
    public void SetRequirement_Mode3(int currentCut, int totalCut, int currentBox,int totalZone,bool isSliceLimit = false)
    {
        if (isSliceLimit)
        {
            sliceModeText.text = "最大值";
            this.currentCut = currentCut;
            maxCut = totalCut;
            if (currentCut == totalCut)
            {
                sliceModeText.color = Color.red;
                StartCoroutine(Poppop(sliceModeText.transform));
            }
            else
            {
                sliceModeText.color = new Color(192.0f / 255, 192.0f / 255, 192.0f / 255);
            }
        }
        else
        {
            sliceModeText.text = "切割次数";
            sliceModeText.color = new Color(192.0f / 255, 192.0f / 255, 192.0f / 255);
        }
        if (totalCut > 1 && currentCut == 0)
        {
            ShowMaxSlice();
        }
        totalStarText.gameObject.active = false;
        totalSliceText.gameObject.active = true;
        totalMassText.gameObject.active = true;
        if (!totalMassText.text.Equals(currentBox + "/" + totalZone)) StartCoroutine(Poppop(totalMassText.transform));
        if (!totalSliceText.text.Equals(currentCut + "/" + totalCut))
        {
            sliceTextTransform.localPosition = defPos;
            sliceTextTransform.localScale = defScale;
            StartCoroutine(Poppop(totalSliceText.transform));
        }
        totalSliceText.text = currentCut + "/" + totalCut;
        totalMassText.text = currentBox + "/" + totalZone;
        Image iconStar = totalMassText.GetComponentInChildren<Image>();
        iconStar.sprite = starSprite;
        LevelData levelData = GameController.Instance.selectedLevelData;
        if (!levelData.mode.Equals(GameMode.halloween))
        {
            // Uses the chapter index (level - 1) / levels per chapter directly as a themeMaterials
            // index. A theme named Ocean gets a light cream icon and any other theme gets black,
            // while halloween mode always gets cream.
            int chapter = (levelData.level - 1) / Controller.GetTotalLevelPerChapter(levelData.mode);
            if (Controller.Instance.themeMaterials[chapter].name.Equals("Ocean"))
            {
                iconStar.color = new Color(255.0f / 255, 231.0f / 255, 211.0f / 255);
            }
            else
            {
                iconStar.color = Color.black;
            }
        }
        else
        {
            iconStar.color = new Color(255.0f / 255, 231.0f / 255, 211.0f / 255);
        }
    }
    /// <summary>
    /// Starts the slide-out only when the object is active, because Unity cannot start a coroutine
    /// on an inactive object. The per-level enlarge flag is cleared only in that same case.
    /// </summary>
    public void Hide()
    {
        // Caches the transform on first use, so Hide and Show work no matter which runs first.
        if (_transform == null) _transform = transform;
        if (this.gameObject.active)
        {
            StartCoroutine(HideUI());
            didShowMaxSlice = false;
        }
    }
    public void Show()
    {
        // Activates the object first so that the ShowUI coroutine can start.
        Active();
        if (_transform == null) _transform = transform;
        if (this.gameObject.active) StartCoroutine(ShowUI());
    }
    private IEnumerator HideUI()
    {
        Vector2 from = new Vector2(0,0);
        Vector2 to = new Vector2(550, 0);
        // Lerps toward x = 550 but stops once x reaches 500. Aiming past 500 lets the loop end,
        // because a lerp straight to 500 would only approach it. From x = 0 at 30% per frame this
        // takes 7 frames: 165, 280.5, 361.4, 418, 457.6, 485.3, 504.7.
        while (_transform.localPosition.x < from.x + 500)
        {
            _transform.localPosition = Vector3.Lerp(_transform.localPosition, to, 0.3f);
            yield return null;
        }
        _transform.localPosition = new Vector3(from.x + 500, from.y);
        // Deactivates after snapping to x = 500, so the next Show has to run Active first.
        Deactive();
    }
    private IEnumerator ShowUI()
    {
        // Mirror of HideUI: jumps to x = 500, lerps toward -50, stops once x is 0 or less, then
        // snaps to 0.
        Vector2 from = new Vector2(500, 0);
        Vector2 to = new Vector2(-50, 0);
        _transform.localPosition = from;
        while (_transform.localPosition.x > to.x + 50)
        {
            _transform.localPosition = Vector3.Lerp(_transform.localPosition, to, 0.3f);
            yield return null;
        }
        _transform.localPosition = new Vector3(to.x + 50, to.y);
    }
    public void Active()
    {
        gameObject.SetActive(true);
    }
    public void Deactive()
    {
        gameObject.SetActive(false);
    }
    public void Back()
    {
        // Ignored while presses are blocked. Otherwise it resets the retry streak, hides the worm
        // and closes the level.
        if (!canPress) return;
        retryCount = 0;
        wormPos.gameObject.active = false;
        GameController.Instance.Close();
    }
    
    public void Retry()
    {
        if (!canPress) return;
        retryCount++;
        GameController.Instance.Retry();
        // The eighth consecutive retry, when the count is above 7, shows the worm if it is hidden
        // and restarts the count. While the worm is shown, the count keeps rising.
        if(retryCount > 7 && !wormPos.gameObject.active)
        {
            wormPos.gameObject.active = true;
            retryCount = 0;
        }
    }
    /// <summary>
    /// Press gate for Back, Retry and the hint and skip panels. Within this class, gestures,
    /// OnScroll, opening a panel and ShowResult clear it, and SetUp, Clean, MoveCamera, OnNotScroll
    /// and touch release set it again.
    /// </summary>
    public bool canPress = true;
    public void ShowHintPanel()
    {
        if (!canPress) return;
        FireBaseManager.Instance.LogPressHint();
        // Once the panel opens, the other gated buttons are blocked.
        canPress = false;
        hintPanel.Active();
    }

    public void ShowSkipPanel()
    {
        if (!canPress) return;
        FireBaseManager.Instance.LogPressSkip();
        canPress = false;
        skipPanel.Active();
    }

    public void Hint()
    {
        // The counts on screen are refreshed only when HintManager reports that the hint was used.
        if(HintManager.Instance.UseHint(GameController.Instance.levelGenerator.selectedLevelMap))
        {
            UpdateHintAndSkipInfo();
        }
    }

    public void HintStuck()
    {
        hintPanel_Stuck.Active();
    }

    public void Skip()
    {
        if (HintManager.Instance.UseSkip(GameController.Instance.levelGenerator.selectedLevelMap))
        {
            UpdateHintAndSkipInfo();
        }
    }

    public void GetMoreSkip()
    {
        MasterControl.Instance.BuySkip();
    }

    public void GetMoreHint()
    {
        MasterControl.Instance.BuyHint();
    }

    public void ShowResult(int level,int totalStar)
    {
        // Blocks presses, ends the retry streak, hides the worm and re-arms the enlarge animation
        // before the delayed result.
        canPress = false;
        retryCount = 0;
        wormPos.gameObject.active = false;
        didShowMaxSlice = false;
        StartCoroutine(WaitShowResult(level,totalStar));
    }
    public void StopWaitForResult()
    {
        stopWaiting = true;
        // Invoke finds ResetStop by name, so renaming that method breaks the reset without any
        // compile error. The flag clears after 0.1 seconds, so a stop request cannot cancel a
        // later result wait.
        Invoke("ResetStop", 0.1f);
    }

    private void ResetStop()
    {
        stopWaiting = false;
    }
    bool stopWaiting;
    bool isInitSliceText;
    private IEnumerator WaitShowResult(int level, int totalStar)
    {
        // Counts down 0.7 seconds of frame time and checks each frame for a stop request. A stop
        // consumes the flag and skips the result panel.
        float timer = 0.7f;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            if (stopWaiting) { stopWaiting = false; yield break; }
            yield return null;
        }
        result.Active();
        result.SetUp(level, totalStar);
    }

    public void Clean()
    {
        // Resets per-level state: presses, the warning count, the hint and skip counts, the hidden
        // pointers and the slice counter at rest.
        canPress = true;
        countWarning = 0;
        UpdateHintAndSkipInfo();
        // On the first Clean the slice text rest values are captured again, using the same targets
        // Awake sets.
        if(!isInitSliceText)
        {
            isInitSliceText = true;
            toPos = new Vector3(-30.3f, 96.6f, 0);
            toScale = new Vector3(1.5f, 1.5f, 1);
            defPos = sliceTextTransform.localPosition;
            defScale = sliceTextTransform.localScale;
        }
        startPosPointer.gameObject.active = false;
        endPosPointer.gameObject.active = false;
        sliceTextTransform.localPosition = defPos;
        sliceTextTransform.localScale = defScale;
        // With ads in use the bottom panel sits at y = 125, otherwise at y = 75.
        if(PrefInfo.IsUsingAd())
        {
            bottomPanel.localPosition = new Vector3(31, 125);
        }
        else
        {
            bottomPanel.localPosition = new Vector3(31, 75);
        }
    }
}
