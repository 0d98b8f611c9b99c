/*
 * Map icon for one level. An AnimationPlayer on the same object shows the locked, download or idle
 * state, and star players show progress. Init subscribes to content-updater transaction events and
 * builds the icon; events that arrive before the build completes are held back by a coroutine
 * until levelWasBuilt is true. Clicks arrive through MapButtonResponder and start the level or
 * open a modal, and MapLogic can run the unlock and star-drop coroutines. Every animation id and
 * label is looked up in GameModel.Map.iconStates using the state constants.
 */
using System.Collections;
using System.Collections.Generic;
using static AudioProvider;
using Weldano.View.Tween;
using Braredex.AppServer;
using Braredex.Network.ContentUpdater;
using Braredex.SWF;
using UnityEngine;

public class LevelView : MonoBehaviour
{
    /// <summary>
    /// Keys into GameModel.Map.iconStates; each entry supplies an animation id and label.
    /// </summary>
    const string EMPTY_STAR_STATE = "episode star empty";
    const string FULL_STAR_STATE = "episode star full";
    const string DROP_STAR_STATE = "episode star drop";
    const string EPISODE_IDLE_STATE = "episode idle";
    const string EPISODE_LOCKED_STATE = "episode locked";
    const string EPISODE_DOWNLOADING_STATE = "episode downloading";
    const string EPISODE_DOWNLOAD_STATE = "episode download";
    const string EPISODE_UNLOCKING_STATE = "episode unlocking";
    const string EPISODE_DOWNLOAD_TO_OPEN_STATE = "episode download to open";
    const string EPISODE_DOWNLOAD_TO_CLOSED_STATE = "episode download to closed";
    /// <summary>
    /// Star i shows full when the level's progress has at least i+1 stars.
    /// </summary>
    public AnimationPlayer[] stars;
    /// <summary>
    /// At most three containers are supported, because the reveal loops index a three-entry delay
    /// array.
    /// </summary>
    public GameObject[] starContainers;
    public LevelHeader currentLevel;
    public MapButtonResponder mapButtonResponder;
    /// <summary>
    /// DropStars indexes this by achieved star count, so that count must stay at three or below.
    /// </summary>
    private readonly string[] staticsoundsWorldselectorStars = {
        "StaticSounds/WorldSelector/star1",
        "StaticSounds/WorldSelector/star2",
        "StaticSounds/WorldSelector/star3"
    }; 
    /// <summary>
    /// Set by CreateIcon: stars are visible only when the initial icon state is idle.
    /// </summary>
    private bool isVisibleStars;
    private AnimationPlayer icon;
    /// <summary>
    /// Must be set before Init to take effect, since CreateIcon reads it once during the build.
    /// </summary>
    public bool isNextLevel;
    public void Init(LevelHeader level)
    {
        currentLevel = level;
        // Subscribed before BuildLevel, so an event can arrive while levelWasBuilt is still false;
        // such events are deferred.
        Holder.ContentUpdater.TransactionStateChanged += TransactionStateChanged;
        BuildLevel();
    }
    private void OnDestroy()
    {
        // Skips unsubscribing when the updater or the holder object is already gone.
        if (Holder.ContentUpdater != null && Holder.HolderGameobject != null)
        {
            Holder.ContentUpdater.TransactionStateChanged -= TransactionStateChanged;
        }
    }
    /// <summary>
    /// Becomes true at the end of BuildLevel; until then icon may still be unassigned, which is why
    /// early events wait.
    /// </summary>
    bool levelWasBuilt;

    /// <summary>
    /// Ignores events for other content types or other levels. Loaded plays a transition into idle
    /// or locked, depending on whether the player has opened the level; Loading and NotLoaded loop
    /// the matching icon state.
    /// </summary>
    private void TransactionStateChanged (UpdatetContentInfo info)
    {
        if (info.contentType != ContentType.Level || info.contentId != currentLevel.id)
            return;
        if (!levelWasBuilt)
        {
            StartCoroutine(HandleAfterBuild(info));
            return;
        }
        switch (info.downloadState)
        {
            case DownloadState.Loaded:
                IEnumerator downloadingAnimation;
                if (GameModel.Player.IsLevelOpen(currentLevel.id))
                {
                    downloadingAnimation = FinishDownloadingAnimation(EPISODE_DOWNLOAD_TO_OPEN_STATE,
                        EPISODE_IDLE_STATE);
                }
                else
                {
                    downloadingAnimation = FinishDownloadingAnimation(EPISODE_DOWNLOAD_TO_CLOSED_STATE,
                        EPISODE_LOCKED_STATE);
                }
                StartCoroutine(downloadingAnimation);
                break;
            case DownloadState.Loading:
                icon.Play(GameModel.Map.iconStates[EPISODE_DOWNLOADING_STATE].label, true);
                break;
            case DownloadState.NotLoaded:
                icon.Play(GameModel.Map.iconStates[EPISODE_DOWNLOAD_STATE].label, true);
                break;
        }
    }

    /// <summary>
    /// Checks once per frame until the build completes, then passes the event through the normal
    /// handler.
    /// </summary>
    private IEnumerator HandleAfterBuild(UpdatetContentInfo info)
    {
        while (!levelWasBuilt)
        {
            yield return null;
        }
        TransactionStateChanged(info);
    }

    /// <summary>
    /// Plays the transition once if iconStates has it, then loops the target state. Only the
    /// transition to open reveals stars, scaling each container from 0 to 1 over 0.3 s with delays
    /// of 0, 0.2 and 0.4 s.
    /// </summary>
    private IEnumerator FinishDownloadingAnimation(string fromState, string toState)
    {
        if (GameModel.Map.iconStates.ContainsKey(fromState))
        {
            string fromStateLabel = GameModel.Map.iconStates[fromState].label;
            yield return StartCoroutine(icon.PlayWithWait(fromStateLabel));
        }
        icon.Play(GameModel.Map.iconStates[toState].label, true);

        if (fromState == EPISODE_DOWNLOAD_TO_CLOSED_STATE)
        {
            yield break;
        }

        var perStarDelay = new[] { 0f, 0.2f, 0.4f };
        for (int i = 0; i < starContainers.Length; i++)
        {
            starContainers[i].transform.localScale = Vector3.zero;
            starContainers[i].GetComponentInChildren<AnimationPlayer>().IsVisible = true;
            var tweenItems = new List<TweenToData>
            {
                new TweenToData(new Vector3(1f, 1f, 1f), 0.3f, perStarDelay[i])
            };
            Tweener.ScaleTo(starContainers[i].transform, tweenItems);
        }

    }

    private void BuildLevel()
    {
        // The icon is built first because it sets isVisibleStars, which FillStarsByProgress reads.
        CreateIcon();
        FillStarsByProgress();
        if (currentLevel.id == GameModel.Player.LastLevelPlayedId)
        {
            MapLogic.Instance.OnLastLevelPlayedCreated(this);
        }
        
        levelWasBuilt = true;
    }
    /// <summary>
    /// Picks the state matching download and open status, caches its SWF and plays it on this
    /// object's AnimationPlayer; the level's own texture, if loaded, becomes the front texture.
    /// </summary>
    void CreateIcon()
    {
        var state = GetLevelState();
        var data = GameModel.Map.iconStates[state];

        Holder.ResourceLoader.PutSWFinCache(data.id);

        icon = gameObject.GetComponent<AnimationPlayer>();
        icon.ShouldUpdateOnHide = false;
        icon.SetData(data.id,data.label);
        icon.Play();

        var tileFile = Holder.ResourceLoader.GetTexture2D(currentLevel.icon.id);
        if (tileFile != null)
        {
            icon.CustomTextureFront = tileFile.texture2D;
        }

        if(isNextLevel)
        {
            var highlightPrefab = (GameObject)Instantiate(Resources.Load("Highlight"));
            highlightPrefab.transform.SetParent(icon.transform);
			highlightPrefab.transform.localPosition = new Vector3(0, 0, -1);
        }
        // Content y is negated, and z is fixed at 2000.
        transform.localPosition = new Vector3(currentLevel.icon.position.x, -currentLevel.icon.position.y, 2000);

        mapButtonResponder.buttonID = currentLevel.id;
        // Handlers are added with +=, so running CreateIcon more than once would register them
        // twice.
        mapButtonResponder.onMouseClick += OnLevelClick;
        mapButtonResponder.onMouseHold += ForceUpdateLevel;

        var idleStateLabel = GameModel.Map.iconStates[EPISODE_IDLE_STATE];
        // Stars stay hidden unless the chosen label equals the idle label; for example, a locked
        // or downloading icon hides them.
        isVisibleStars = data.label == idleStateLabel.label;

    }   

    private void ForceUpdateLevel(string obj)
    {
    }

    /// <summary>
    /// Does nothing while input is blocked or a modal is showing. A loaded, open level starts
    /// through MapLogic. A loaded, locked level shows an alert, and a level that is not downloaded
    /// or still downloading shows the download modal; each modal offers PlayLastOpenLevel.
    /// </summary>
    void OnLevelClick(string s)
    {

        if (InputBlocker.Instance != null && InputBlocker.Instance.Blocked)
            return;

        if (ModalManager.Instance.IsShowingModal)
        {
            return;
        }
        System.Action onYes = PlayLastOpenLevel;

                switch (currentLevel.downloadState) {
                    case DownloadState.Loaded:
                        if (GameModel.Player.IsLevelOpen(currentLevel.id)) {
                            MapLogic.Instance.StartLevel(this);
                        } else {
                            ModalManager.Instance.ShowLevelAlertModal(onYes);
                        }
                        break;
                    case DownloadState.NotLoaded:
                        ModalManager.Instance.ShowLevelDownloadModal(onYes);
                        break;
                    case DownloadState.Loading:
                        ModalManager.Instance.ShowLevelDownloadModal(onYes);
                        break;
                }
    }

    void PlayLastOpenLevel()
    {
        string deepLink = "app://level?open=_last&chapter=_recent";
        AppServer.ProcessLink(deepLink, true);
    }

    /// <summary>
    /// A loaded level is idle when open and locked otherwise, and a level listed in
    /// levelsToUnlockAnimate is shown locked even if open. Any unlisted download state returns an
    /// empty string.
    /// </summary>
    string GetLevelState()
    {
        string state = string.Empty;
        switch (currentLevel.downloadState)
        {
            case DownloadState.Loaded:
                state = GameModel.Player.IsLevelOpen(currentLevel.id) ? EPISODE_IDLE_STATE : EPISODE_LOCKED_STATE;
                if (GameModel.Player.levelsToUnlockAnimate.Contains(currentLevel.id))
                {
                    state = EPISODE_LOCKED_STATE;
                }
                break;
            case DownloadState.NotLoaded:
                state = EPISODE_DOWNLOAD_STATE;
                break;
            case DownloadState.Loading:
                state = EPISODE_DOWNLOADING_STATE;
                break;
            default:
                break;
        }
        return state;
    }
    /// <summary>
    /// For example, with progress.stars = 2 and three stars, the result is full, full, empty.
    /// Visibility comes from isVisibleStars, so CreateIcon must run first.
    /// </summary>
    void FillStarsByProgress()
    {
        var emptyStar = GameModel.Map.iconStates[EMPTY_STAR_STATE];
        var fullStar = GameModel.Map.iconStates[FULL_STAR_STATE];

        Holder.ResourceLoader.PutSWFinCache(emptyStar.id);
        Holder.ResourceLoader.PutSWFinCache(fullStar.id);

        var progress = GameModel.Player.GetProgress(currentLevel.id);
        for (int i = 0; i < stars.Length; i++)
        {
            var star = stars[i];
            star.IsVisible = isVisibleStars;
            star.ShouldUpdateOnHide = false;

            if (progress.stars >= i+1)
            {
                star.SetData(fullStar.id, fullStar.label);
            }
            else
            {
                star.SetData(emptyStar.id, emptyStar.label);
            }
            star.Play();
        }
    }
    /// <summary>
    /// A loaded level plays a rock sound, waits for the unlocking animation, then loops idle; other
    /// states loop their download icon. The stars are then scaled in as after a download.
    /// </summary>
    public IEnumerator UnlockLevel()
    {
        var mapLevel = currentLevel;
        var swf = GetComponent<AnimationPlayer>();
        var iconStates = GameModel.Map.iconStates;
        switch (mapLevel.downloadState)
        {
            case DownloadState.Loaded:
                // Random.Range with int bounds excludes the upper bound, so this picks rock_1 to
                // rock_3.
                SoundPlayer.PlayStaticSound("StaticSounds/WorldSelector/rock_" + Random.Range(1,4));
                string unlocking = iconStates[EPISODE_UNLOCKING_STATE].label;
                yield return StartCoroutine(swf.PlayWithWait(unlocking));
    
                string idle = iconStates[EPISODE_IDLE_STATE].label;
                swf.Play(idle, true);
            break;
            case DownloadState.NotLoaded:
                swf.Play(iconStates[EPISODE_DOWNLOAD_STATE].label, true);
                break;
            case DownloadState.Loading:
                swf.Play(iconStates[EPISODE_DOWNLOADING_STATE].label, true);
                break;
            default:
                Debug.LogError("wrong DownloadState for level " + mapLevel.id);
                break;
        }
        
        var perStarDelay = new[] { 0f, 0.2f, 0.4f };
        for (int i = 0; i < starContainers.Length; i++)
        {
            starContainers[i].transform.localScale = Vector3.zero;
            starContainers[i].GetComponentInChildren<AnimationPlayer>().IsVisible = true;
            var tweenItems = new List<TweenToData>
            {
                new TweenToData(new Vector3(1f, 1f, 1f), 0.3f, perStarDelay[i])
            };
            Tweener.ScaleTo(starContainers[i].transform, tweenItems);
        }

        yield return null;
    }

    /// <summary>
    /// Resets every star to empty, then plays each achieved star's sound and waits for its drop, so
    /// the stars fall one after another.
    /// </summary>
    public IEnumerator DropStars()
    {
        var emptyStarState = GameModel.Map.iconStates[EMPTY_STAR_STATE];
        foreach (var star in stars)
        {
            star.SetData(emptyStarState.id, emptyStarState.label);
            star.Play();
        }

        var achievedStarsCount = GameModel.Player.GetProgress(currentLevel.id).stars;
        for (var j = 0; j < achievedStarsCount; ++j)
        {
            SoundPlayer.PlayStaticSound(staticsoundsWorldselectorStars[j]);
            yield return StartCoroutine(DropStar(stars[j]));
        }  
    }

    /// <summary>
    /// Moves the star 5 units along -z during the drop animation and restores it after it settles
    /// on the full state.
    /// </summary>
    IEnumerator DropStar(AnimationPlayer starObject) {
        starObject.transform.position -= new Vector3(0,0,5);
        var stateLabel = GameModel.Map.iconStates[DROP_STAR_STATE];
        yield return StartCoroutine(starObject.PlayWithWait(stateLabel.label));
        
        var fullStarState = GameModel.Map.iconStates[FULL_STAR_STATE];
        starObject.Play(fullStarState.label, true);

        starObject.transform.position += new Vector3(0,0,5);
        yield return null;
    }
}
