using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level picker. One sprite per level is laid out along x under swipePane, and dragging moves the
/// pane. On release the pane eases so the selected image returns to the pane's origin.
/// </summary>
public class SwipeManager : MonoBehaviour {

    public Pause script_Pause;
    public Transform swipePane;
    public Transform sourcePrefab;
    public Sprite[] sprites_SwipeImages = new Sprite[0];
    public GameObject gObj_swipePosTop;
    public GameObject gObj_swipePosBottom;

    public Button button_Continue;

    public AudioClip audio_SwipeUp;
    public AudioClip audio_SwipeDown;

    private Vector2 startPos;
    private Vector2 currentPos;
    private float signedTotalMoveDistance = 0f;
    private float timer = 0f, swipeImageOffset, swipeImageCenter, minimum, maximum;
    /// <summary>
    /// Past the first or last image, a drag can pull the pane at most 1 world unit.
    /// </summary>
    private float maxMoveDistance = 1f, moveDistance;
    /// <summary>
    /// Snap time is speed × distance, e.g. 10 units gives 0.3 s.
    /// </summary>
    private float speed = 0.03f;
    private float duration = 1f;
    private float scaleMax = 1f, scaleMin = 0.5f;
    private bool buttonsToggled = true;
    private float swipePosTopY, swipePosBottomY;
    private float totalMoveDistance = 0f;
    /// <summary>
    /// Zero-based image index; levels are one-based. Level 3 is image 2, and selectedLevel is index
    /// + 1.
    /// </summary>
    private int currentImageId = -1;
    private int level;
    private int firstUncompleted;
    private int lastActiveButton;
    private bool startedInArea = false, snapToPage = false, screenWidthOffset = false;
    private Transform[] transform_SwipeImages;

    private Color colour_completedLevel;
    private Color colour_currentLevel;
    private Color colour_lockedLevel;
    private Color colour_changedLevel;

    private bool startedTouch;


    public void Awake()
    {
        // Alpha 160 of 255 keeps the button about 63% opaque in every state.
        colour_currentLevel = new Color32(255, 165, 0, 160);
        colour_lockedLevel = new Color32(255, 0, 0, 160);
        colour_completedLevel = new Color32(128, 219, 128, 160);
        colour_changedLevel = new Color32(56, 192, 237, 160);

        // Image spacing is one screen width in world units when screenWidthOffset is set.
        // Otherwise it is 1.2 × the first sprite's width, e.g. 2 units gives 2.4; this needs at
        // least one sprite.
        if (screenWidthOffset)
        {
            swipeImageOffset = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width,0,0)).x;
        }
        else {
            swipeImageOffset = (sprites_SwipeImages[0].bounds.size.x) * 1.2f;
        }
        // World x of the screen's left edge. FadeImages measures each image's distance as a
        // fraction of it.
        swipeImageCenter = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).x;
        // Placement uses swipeImageOffset and fading uses swipeImageCenter, so both must be set
        // before this call.
        SetUpSwipeImages();
        swipePosTopY = gObj_swipePosTop.transform.position.y;
        swipePosBottomY = gObj_swipePosBottom.transform.position.y;
    }

    /// <summary>
    /// On first activation OnEnable has already run. This runs it again after every Awake in the
    /// scene, re-reading the GameSession values.
    /// </summary>
    private void Start()
    {
        OnEnable();
    }

    private void OnEnable()
    {
        startedTouch = false;
        level = GameSession.Instance.currentLevel;
        firstUncompleted = GameSession.Instance.GetFirstUncompleted();
        // After a settings change the picker opens on the first uncompleted level instead of the
        // current one.
        if (PlayerPrefs.GetInt("ChangesMade") > 0)
        {
            level = firstUncompleted;
        }

        // A level past the end shows the last image, e.g. with 30 levels, level 31 shows image 29.
        if ((level - 1) >= GameSession.Instance.levelCount)
        {
            currentImageId = GameSession.Instance.levelCount - 1;
        }
        else {
            currentImageId = level - 1;
        }
        SetContinueButton();
        // Starting from 0 means OnSwipeEnded plays the up sound whenever the opening image is not
        // the first.
        lastActiveButton = 0;
        OnSwipeEnded();
    }

    /// <summary>
    /// Colours the continue button for the selected image. firstUncompleted is one-based, so image
    /// firstUncompleted - 1 is the current level. With firstUncompleted 5: images 0–3 are
    /// completed, 4 is current, 5 and above are locked.
    /// </summary>
    private void SetContinueButton()
    {
        if (currentImageId < firstUncompleted - 1)// Done is still flagged as 1 higher than actual level
        {
            button_Continue.image.color = colour_completedLevel;
        }
        else if (currentImageId > (firstUncompleted - 1)) // completed so actual level is 1 less than current pane
        {
            button_Continue.image.color = colour_lockedLevel;
        }
        else if (PlayerPrefs.GetInt("ChangesMade") > 0)
        {
            button_Continue.image.color = colour_changedLevel;
        }
        else {
            button_Continue.image.color = colour_currentLevel;
        }
    }

    protected void Update()
    {
        // With no images the picker ignores input entirely.
        if (transform_SwipeImages.Length > 0)
        {
            // If a snap back is queued up - do that
            if (snapToPage) DoSnapBack();

            // parse any touch start to remove multi-touch issue        
            if (Input.touchCount > 0)
            {
                // Only the first touch is tracked; other fingers are ignored.
                Touch touch = Input.GetTouch(0);

                if (touch.phase == TouchPhase.Began)
                {
                    Vector2 touchPos = Camera.main.ScreenToWorldPoint(touch.position);
                    if (touchPos.y < swipePosTopY && touchPos.y > swipePosBottomY)
                    {
                        startedInArea = true;
                    }
                    else {
                        startedInArea = false;
                    }
                    OnTouchBegan(touch.position);
                }
                else if (touch.phase == TouchPhase.Moved && startedInArea)
                {
                    OnTouchMoved(touch.position);
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    OnTouchEnded(touch.position);
                }
            }
            
        }
    }

    private void SetUpSwipeImages()
    {

        int imageCount = sprites_SwipeImages.Length;
        transform_SwipeImages = new Transform[imageCount];

        for (int i = 0; i < imageCount; i++)
        {
            // Image i starts at x = i × offset, e.g. image 3 at 7.2 with spacing 2.4. Setting the
            // parent afterwards keeps that world position.
            transform_SwipeImages[i] = Instantiate(sourcePrefab, new Vector3(swipeImageOffset * i, 5.5f, -0.1f), Quaternion.identity) as Transform;
            transform_SwipeImages[i].parent = swipePane;

            var spriteRenderer = transform_SwipeImages[i].gameObject.GetComponent<SpriteRenderer>();
            spriteRenderer.sprite = sprites_SwipeImages[i];
            spriteRenderer.sortingLayerName = "HUD";
            spriteRenderer.sortingOrder = 1;
        }

        FadeImages();
    }

    private void DoSnapBack()
    {
        // The parameter t describes the interpolation amount -> Range between minimum (start) and maximum (end)

        timer += (Time.deltaTime / duration);
        // Lerp clamps t to 0–1, so the pane stops at maximum after about duration seconds. A zero
        // duration gives an infinite step and lands on the first frame.
        swipePane.position = new Vector3(Mathf.Lerp(minimum, maximum, timer), swipePane.position.y, swipePane.position.z);
        FadeImages();
        if (timer >= 1f)
        {
            timer = 0;
            snapToPage = false;
        }
    }

    private void FadeImages()
    {
        // Scale and fade images based on their position from center

        for (int i = 0; i < transform_SwipeImages.Length; i++)
        {
            float imageX = transform_SwipeImages[i].position.x;

            if (RendererExtensions.IsVisibleFrom(transform_SwipeImages[i].renderer.bounds, Camera.main))
            {
                // Alpha is 1 at x 0 and falls to 0 at the left-edge distance. With the edge at -4
                // and the image at x 1: f 0.25, alpha 0.75, scale 0.75. Scale never goes below
                // 0.5.
                float f = Mathf.Abs(imageX / swipeImageCenter);// Using full dimensions of screen
                float alpha = 1f - f;
            
                // used for scaling
                float val = Mathf.Clamp(alpha, scaleMin, scaleMax);

                transform_SwipeImages[i].localScale = new Vector3(val, val, 1f);
                // z is set to minus the scale, so larger images sit nearer the camera.
                transform_SwipeImages[i].localPosition = new Vector3(transform_SwipeImages[i].localPosition.x, transform_SwipeImages[i].localPosition.y, -val);
                OnFadeValueDidChange(transform_SwipeImages[i].GetComponent<SpriteRenderer>(), i, alpha);
            }
        }
    }

    /// <summary>
    /// Alpha of 0.5 or less shows as 0.2 and 0.8 or more as 1; values between are kept. An image
    /// reaching 0.8 becomes the selection only after a touch has begun, but the button and
    /// selectedLevel are refreshed either way.
    /// </summary>
    public void OnFadeValueDidChange(SpriteRenderer button, int buttonIndex, float alpha)
    {
        if (alpha <= 0.5f)
        {
            alpha = 0.2f;
        }
        else if (alpha >= 0.8f)
        {
            alpha = 1f;
            if (buttonIndex != currentImageId)
            {
                // touch began sets this true
                if (startedTouch)
                {
                    currentImageId = buttonIndex;
                }
                SetContinueButton();
                script_Pause.selectedLevel = currentImageId + 1;
            }
        }

        Color tempColor = button.color;

        button.color = new Color(tempColor.r, tempColor.g, tempColor.b, alpha);
    }

    protected void OnTouchBegan(Vector2 position)
    {
        // start pos is set from swipemanager update
        // update record of first p
        startedTouch = true;
        startPos = Camera.main.ScreenToWorldPoint(position);
        currentPos = startPos;
    }

    /// <summary>
    /// moveDistance is the finger's world-x change since the last frame, positive when moving left.
    /// The pane moves by its negative, so it follows the finger.
    /// </summary>
    protected void OnTouchMoved(Vector2 position)
    {
        // if this is the first time swipe has moved, disable all buttons
        if (moveDistance != 0) ToggleButtonColliders(false);

        // current pos holds starting point or last calculated point of last move to "now" pos of moving

        moveDistance = currentPos.x - Camera.main.ScreenToWorldPoint(position).x;

        // Recorded for direction calc on touch end
        totalMoveDistance += Mathf.Abs(moveDistance);
        // The signed total drives the end stops and is cleared when the touch ends.
        signedTotalMoveDistance += moveDistance;

        // Hard stop against the first image
        if (currentImageId == 0 && moveDistance < 0f)
        {
            // Example: total -0.9 and a move of -0.3 gives -1.2. The total is clamped to -1 and
            // the whole frame's move is dropped.
            if (signedTotalMoveDistance <= -maxMoveDistance)
            {
                signedTotalMoveDistance = -maxMoveDistance;
                moveDistance = 0f;
            }
        }

        // Hard stop against the last image
        if (currentImageId == transform_SwipeImages.Length - 1 && moveDistance > 0f)
        {
            totalMoveDistance += Mathf.Abs(moveDistance);
            if (signedTotalMoveDistance > maxMoveDistance)
            {
                signedTotalMoveDistance = maxMoveDistance;
                moveDistance = 0f;
            }
        }

        swipePane.Translate(-moveDistance, 0f, 0f);
        // Next frame's delta is measured from this frame's finger position.
        currentPos = Camera.main.ScreenToWorldPoint(position);

        FadeImages();
    }

    protected void OnTouchEnded(Vector2 position)
    {
        signedTotalMoveDistance = 0f;
        totalMoveDistance = 0f;

        Vector2 touchPos = Camera.main.ScreenToWorldPoint(position);
        RaycastHit2D hit = Physics2D.Raycast(touchPos, Vector2.zero);

        if (hit)
        {
            // correctly detects if a swipeable image is touched
            // if so, does the same as touchEnded
            for (int i = 0; i < transform_SwipeImages.Length; i++)
            {
                // A release over an image selects it. A release over anything else, or over
                // nothing, cancels the swipe and snaps back to the current selection.
                if (hit.collider.gameObject.transform == transform_SwipeImages[i])
                {
                    currentImageId = i;
                }
            }
        }
        OnSwipeEnded();

        // Colliders are re-enabled on every release, tap or drag.
        ToggleButtonColliders(true);
    }

    /// <summary>
    /// Plays a direction sound when the selection changed, then queues a snap from the pane's
    /// current x to minus the selected image's local x. Example: image 3 at 7.2 from x 0 gives 7.2
    /// units and about 0.22 s. currentImageId must be a valid index.
    /// </summary>
    protected void OnSwipeEnded()
    {
        // set next minimum to the position it currently is, and flag to snapback
        if (lastActiveButton < currentImageId)
        {
            audio.clip = audio_SwipeUp;
            audio.Play();
        }
        else if (lastActiveButton > currentImageId)
        {
            audio.clip = audio_SwipeDown;
            audio.Play();
        }
        minimum = swipePane.position.x;
        maximum = -transform_SwipeImages[currentImageId].localPosition.x;

        // Snap back to closest screen = quickest move - less distance = faster snap
        float f = System.Math.Abs(maximum - minimum);
        duration = speed * f;

        snapToPage = true;

        // check if selected button is the same as last selected button
        // Used for modifying button bool values and menu display
        if (lastActiveButton != currentImageId)
        {
            lastActiveButton = currentImageId;
        }

    }

    /// <summary>
    /// Fetches child colliders only when the state flips; repeat calls with the same state do
    /// nothing. Colliders on inactive children are not found and keep their state.
    /// </summary>
    private void ToggleButtonColliders(bool toggle)
    {
        if (buttonsToggled != toggle)
        {
            BoxCollider2D[] c = GetComponentsInChildren<BoxCollider2D>();
            foreach (BoxCollider2D b in c)
            {
                b.enabled = toggle;
            }

            buttonsToggled = toggle;
        }
    }

}
