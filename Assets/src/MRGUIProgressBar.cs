/*
 * Draws a world-space fuel bar with a distance counter, and runs a speed-up sequence driven by how
 * full the bar is. The constructor builds the canvas, the filler and frame images, the looping
 * overlay animation and the distance text. Each Update call refreshes or slides the text, then
 * advances a string-keyed state machine in UpdateBar. That machine reads logicProgressBar.coef and
 * value, switches the overlay's animation states, and tells the session when speed-up starts, when
 * it ends and when the game finishes. animDelay is the one countdown shared by every timed state.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Exposes the class to Lua scripts through SLua's generated bindings.
/// </summary>
[SLua.CustomLuaClass]
public class MRGUIProgressBar
{
    private MRSettings settings;
    private MRGui gui;
    private MRLogicProgressBar logicProgressBar;
    private LevelFactory levelFactory;
    private MRGameManager gameManager;

    private MRGUIElement progressBarBack;
    private Image fuelBarFiller;
    private TextMesh distanceText;
    private CustomEntityComponent progressBarAnim;
    private RectTransform rectTransform;
    private SwfWrapper animWrapper;

    /// <summary>
    /// Seconds left before the current animated state may advance. UpdateAnimState counts it down,
    /// and each transition that needs a wait reloads it.
    /// </summary>
    private float animDelay;
    /// <summary>
    /// Current bar state: normal, fadeIn, loop, fadeOut or done. UpdateBar compares it as a plain
    /// string, so any other value matches no case and leaves the bar idle.
    /// </summary>
    public string pbState = "normal";
    /// <summary>
    /// True while the distance text slides back into place after being reset to 0.0.
    /// </summary>
    private bool moveDistanceText;
    /// <summary>
    /// Position of the text when the slide began, before the 500-unit shift.
    /// </summary>
    private Vector3 movePos;
    /// <summary>
    /// Resting position of the distance text. It is computed once in CreateDistanceCounter and used
    /// as the slide target.
    /// </summary>
    private Vector3 textPos;

    public MRGUIProgressBar(MRGameManager gameManager)
    {
        this.gameManager = gameManager;
        this.levelFactory = gameManager.levelFactory;
        this.settings = gameManager.settings;
        this.gui = gameManager.gui;
        this.logicProgressBar = gameManager.logicProgressBar;

        // Root object holding a world-space canvas. The fixed 611 x 91.5 size and the -470 y
        // offset place it relative to the game manager's transform.
        GameObject go = new GameObject("ProgressBar");
        go.transform.parent = gameManager.gameObject.transform;
        RectTransform rect = go.AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(611f, 91.5f);
        rect.anchorMin = new Vector2(0f, 0f);
        rect.anchorMax = new Vector2(1f, 1f);
        rect.localPosition = new Vector3(0, -470, -100);
        rect.localScale = Vector3.one;
        rect.pivot = new Vector2(0.5f, 0.5f);

        var onlyCanvas = go.AddComponent<Canvas>();
        onlyCanvas.renderMode = RenderMode.WorldSpace;

        // The frame image is created first but parented after the filler, so the filler is the
        // earlier sibling and the frame is drawn over it.
        this.progressBarBack = CreateImageObjectByName(settings.progressBarTop);
        var pbFiller = CreateImageObjectByName(settings.progressBarFiller);
        SetUpRectTransform(pbFiller.rectTransform, go.transform);
        // Horizontal Filled mode lets UpdateBar show progress just by setting fillAmount.
        pbFiller.image.type = Image.Type.Filled;
        pbFiller.image.fillMethod = Image.FillMethod.Horizontal;
        this.fuelBarFiller = pbFiller.image;

        SetUpRectTransform(progressBarBack.rectTransform, go.transform);

        this.progressBarAnim = this.gui.GenerateObject(this.settings.progressBarAnimName, 0);
        // The overlay gets its own RectTransform so it can be stretched over the same canvas and
        // aligned with the frame.
        this.rectTransform = this.progressBarAnim.gameObject.AddComponent<RectTransform>();
        this.progressBarAnim.SetState("loop", WrapMode.Loop, false, true, true);

        SetUpRectTransform(this.rectTransform, go.transform);
        this.rectTransform.anchoredPosition = this.progressBarBack.rectTransform.anchoredPosition;
        Vector3 localPosition = this.progressBarAnim.transform.localPosition;
        // z is reset to 0 so the overlay sits in the canvas plane instead of keeping the entity's
        // depth.
        localPosition.z = 0f;
        this.progressBarAnim.transform.localPosition = localPosition;

        this.animWrapper = this.progressBarAnim.wrapper;
        this.progressBarAnim.wrapper.SortingOrder = 1;

        CreateDistanceCounter();

        // The loop state was started above, but the overlay stays hidden until InitSpeedUp shows
        // it.
        HideAnimBar();
    }

    /// <summary>
    /// Parents a RectTransform to the given transform and stretches it over the whole parent.
    /// Anchors 0..1 with a zero sizeDelta make its size equal the parent's, centered and at unit
    /// scale.
    /// </summary>
    void SetUpRectTransform(RectTransform rectTransform, Transform transform)
    {
        rectTransform.SetParent(transform);
        rectTransform.sizeDelta = new Vector2(0f, 0f);
        rectTransform.anchorMin = new Vector2(0f, 0f);
        rectTransform.anchorMax = new Vector2(1f, 1f);
        rectTransform.localPosition = new Vector3(0, 0, 0);
        rectTransform.localScale = Vector3.one;
        rectTransform.pivot = new Vector2(0.5f, 0.5f);
    }

    private void CreateDistanceCounter()
    {
        // Full visible height of the main camera, capped at 1136 units. For example,
        // orthographicSize 400 gives 800, while 600 gives 1200, which is cut to 1136.
        float orthographicScale = 2 * Camera.main.orthographicSize;
        orthographicScale = Mathf.Min(orthographicScale, 1136f);

        GameObject goDist = new GameObject { name = "distanceText" };
        GameObject go2 = goDist;
        go2.transform.parent = this.gameManager.transform;
        // The text sits at 90% of the half height above the centre, e.g. 1136 / 2 * 0.9 = 511.2; x
        // and z come from settings.
        this.textPos = new Vector3(
            settings.distanceTextPosition.x,
            orthographicScale / 2f * 0.9f,
            settings.distanceTextPosition.z);
        go2.transform.localPosition = this.textPos;
        this.distanceText = this.gui.AddTextToObject(go2);
        // Right alignment with a MiddleRight anchor keeps the number's right edge fixed as its
        // digit count changes.
        this.distanceText.alignment = TextAlignment.Right;
        this.distanceText.anchor = TextAnchor.MiddleRight;
        this.distanceText.color = Color.white;
        this.distanceText.characterSize = 15f;
    }

    private void HideAnimBar()
    {
        this.animWrapper.IsVisible = false;
    }

    private void ShowAnimBar()
    {
        this.animWrapper.IsVisible = true;
    }

    private void Start()
    {
        this.rectTransform.sizeDelta = new Vector2(
            gameManager.GetWidth(this.progressBarAnim.gameObject),
            gameManager.GetHeight(this.progressBarAnim.gameObject));
    }

    /// <summary>
    /// Builds an unparented Image object from the texture of the first state of the named object
    /// settings, so the caller must parent it. The RectTransform is sized to the texture's pixel
    /// size times texture.scale. The sprite covers the whole texture, with its pivot at the
    /// bottom-left corner.
    /// </summary>
    private MRGUIElement CreateImageObjectByName(string name)
    {
        MRGUIElement sprite = new MRGUIElement();
        ObjectWithStates currentState = this.levelFactory.GetObjectSettings(name, 0);
        var texture = Holder.ResourceLoader.GetTexture2D(currentState.states[0].animation.id);
        var rect = new Rect(Vector2.zero, new Vector2(texture.texture2D.width, texture.texture2D.height));

        var go = new GameObject(name);

        sprite.rectTransform = go.AddComponent<RectTransform>();
        sprite.rectTransform.sizeDelta = new Vector2(rect.width, rect.height) * texture.scale;

        sprite.image = go.AddComponent<Image>();
        sprite.image.sprite = Sprite.Create(texture.texture2D, rect, Vector2.zero);

        go.transform.localScale = Vector3.one;

        return sprite;
    }

    public void Update()
    {
        if (gameManager.hideDistance)
        {
            // A hide request starts the slide only once, and it waits while a tutorial or speed-up
            // is running. Until the slide ends, the text is not refreshed and keeps showing 0.0.
            if (!moveDistanceText && !gameManager.IsTutorialOn &&
                !gameManager.session.SpeedUp)
            {
                moveDistanceText = true;
                distanceText.text = "0.0";
                movePos = distanceText.transform.localPosition;
                // The text jumps 500 units right, then moves back toward textPos.
                distanceText.transform.localPosition =
                    new Vector3(movePos.x + 500, movePos.y, movePos.z);
            }
        }
        else
        {
            distanceText.text =
                gameManager.distace.ToString("0.0");
        }

        if (moveDistanceText)
        {
            Transform transformCache = distanceText.transform;
            if (transformCache.localPosition != textPos)
            {
                // Moves at 300 units per second, so if the slide began at textPos the 500-unit
                // offset takes about 500 / 300 ≈ 1.67 s.
                float velocity = 300f * Time.deltaTime;
                transformCache.localPosition =
                    Vector3.MoveTowards(transformCache.localPosition,
                        textPos, velocity);
            }
            else
            {
                // Arrival clears both flags, so the next frame shows the live distance again.
                moveDistanceText = false;
                gameManager.hideDistance = false;
            }
        }

        UpdateBar();
    }


    /// <summary>
    /// Counts animDelay down by the frame time and reports whether it has run out. It never reloads
    /// the delay, so callers set a new one on each transition. E.g. with 0.5 s and 0.02 s frames it
    /// first returns true on the 25th call.
    /// </summary>
    private bool UpdateAnimState()
    {
        animDelay -= Time.deltaTime;
        return animDelay <= 0f;
    }

    /// <summary>
    /// Runs once when fuel reaches zero: it marks the bar done, plays the empty sound, hides the
    /// distance text and ends the session's game.
    /// </summary>
    private void FinishGame()
    {
        pbState = "done";
        gameManager.soundPlayer.Play(MRSettings.Sounds.FuelBarEmpty.ToString(), false, 0f, false);
        distanceText.gameObject.SetActive(false);
        gameManager.session.FinishGame();
    }

    /// <summary>
    /// Starts the speed-up. It shows the overlay in its fadeIn state, restarts the full-bar sound
    /// from the beginning, and waits the fadeIn label's duration before UpdateBar moves on to loop.
    /// </summary>
    private void InitSpeedUp()
    {
        ShowAnimBar();
        progressBarAnim.SetState("fadeIn", WrapMode.Once, false, true, true);
        gameManager.soundPlayer.StopPlaying(MRSettings.Sounds.FuelBarFull.ToString());
        gameManager.soundPlayer.Play(MRSettings.Sounds.FuelBarFull.ToString(), false, 0f, false);
        pbState = "fadeIn";
        animDelay = progressBarAnim.GetCurrentLabelDuration();
        gameManager.session.StartSpeedUp();
    }

    /// <summary>
    /// The normal state tracks the fill until coef reaches 1. fadeIn waits out its animation, then
    /// loop checks every progressBarLoopDelay seconds whether coef is still at least 0.8. Below
    /// that, fadeOut ends the speed-up, and once its animation finishes the bar returns to normal.
    /// </summary>
    private void UpdateBar()
    {
        // An empty bar overrides every other state. FinishGame sets the state to done, so the
        // switch below falls into the done case, and later frames return here.
        if (logicProgressBar.value <= 0f)
        {
            if (pbState == "done")
                return;
            FinishGame();
        }

        switch (pbState)
        {
            case "fadeIn":
                {
                    if (!UpdateAnimState())
                        return;
                    progressBarAnim.SetState("loop", WrapMode.Loop, false, true, true);
                    pbState = "loop";
                    animDelay = settings.scenarioSettings.progressBarLoopDelay;
                    break;
                }

            case "normal":
                {
                    fuelBarFiller.fillAmount = logicProgressBar.coef;
                    // At coef 1 the speed-up begins. For example, coef 0.97 only updates the fill,
                    // while 1.0 also calls InitSpeedUp.
                    if (logicProgressBar.coef >= 1f)
                        InitSpeedUp();
                    break;
                }

            case "loop":
                {
                    if (!UpdateAnimState())
                        return;
                    // While coef stays at or above 0.8, the loop continues and the next check is
                    // scheduled. E.g. coef 0.85 keeps looping, while 0.75 starts fadeOut.
                    if (logicProgressBar.coef >= 0.8)
                    {
                        animDelay = settings.scenarioSettings.progressBarLoopDelay;
                        break;
                    }

                    progressBarAnim.SetState("fadeOut", WrapMode.Once, false, true, true);
                    pbState = "fadeOut";
                    animDelay = progressBarAnim.GetCurrentLabelDuration();
                    gameManager.session.EndSpeedUp();
                    break;
                }

            case "fadeOut":
                {
                    // The filler is held full while the overlay fades out.
                    fuelBarFiller.fillAmount = 1f;
                    // If coef climbs back to 0.8 or more during the fade, the speed-up starts
                    // again straight from fadeIn.
                    if (logicProgressBar.coef >= 0.8)
                    {
                        InitSpeedUp();
                    }
                    else
                    {
                        if (!UpdateAnimState())
                            return;
                        // The logic value is reset to capacity only after the fade animation has
                        // finished.
                        logicProgressBar.value = logicProgressBar.capacity;
                        HideAnimBar();
                        pbState = "normal";
                        animDelay = 0f;
                        break;
                    }
                    break;
                }

            case "done":
                break;
        }
    }
}
