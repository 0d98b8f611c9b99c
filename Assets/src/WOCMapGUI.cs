/*
 * Runs the map screen's settings overlay and audio toggles. Opening settings hides the help button
 * and help quad, blurs the map and blocks camera swiping. The back and fader buttons undo this,
 * and both are ignored while the InputBlocker is blocked. Each audio button flips the mute flag of
 * its AudioProvider player and then redraws its sprite and label from that flag; Init does the
 * same redraw for all three at start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class WOCMapGUI : MonoBehaviour {

    [SerializeField]
    private Button settingsButton;
    [SerializeField]
    private GameObject settingsPanel;
    [SerializeField]
    private Button backButton;
    [SerializeField]
    private Button soundButton;
    [SerializeField]
    private Button musicButton;
    [SerializeField]
    private Button narrationButton;
    [SerializeField]
    private Button faderButton;
    [SerializeField]
    private Button helpButton;
    [SerializeField]
    private Sprite soundOn;
    [SerializeField]
    private Sprite soundOff;
    [SerializeField]
    private Sprite musicOn;
    [SerializeField]
    private Sprite musicOff;
    [SerializeField]
    private Sprite narrationOn;
    [SerializeField]
    private Sprite narrationOff;

    /// <summary>
    /// Optional: the help and settings handlers skip it when it is unassigned.
    /// </summary>
    public GameObject helpQuad;

    private BlurOptimized blurComponent;

    void Start() {
        settingsButton.onClick.AddListener(OnSettingsButton);
        backButton.onClick.AddListener(OnBackButton);
        soundButton.onClick.AddListener(OnSoundButton);
        musicButton.onClick.AddListener(OnMusicButton);
        narrationButton.onClick.AddListener(OnNarrationButton);
        // The fader behind the panel closes settings exactly as the back button does.
        faderButton.onClick.AddListener(OnBackButton);
        helpButton.onClick.AddListener(OnHelpButton);
        Init();
    }

    void OnHelpButton() {
        // Each press flips the quad between shown and hidden.
        if (helpQuad != null)
            helpQuad.SetActive(!helpQuad.activeSelf);
    }

    public void Init() {
        settingsButton.gameObject.SetActive(true);
        settingsPanel.SetActive(false);
        CheckNarrationButtonState();
        CheckMusicButtonState();
        CheckSoundButtonState();
    }

    void OnNarrationButton() {
        AudioProvider.VoicePlayer.IsMute = !AudioProvider.VoicePlayer.IsMute;
        CheckNarrationButtonState();
    }

    void OnMusicButton() {
        AudioProvider.BackgroundMusicPlayer.IsMute = !AudioProvider.BackgroundMusicPlayer.IsMute;
        CheckMusicButtonState();
    }

    void OnSoundButton() {
        AudioProvider.SoundPlayer.IsMute = !AudioProvider.SoundPlayer.IsMute;
        CheckSoundButtonState();
    }

    void CheckNarrationButtonState() {
        SetButtonState(narrationButton, AudioProvider.VoicePlayer, narrationOn, narrationOff, "Narration ON", "Narration OFF");
    }

    void CheckMusicButtonState() {
        SetButtonState(musicButton, AudioProvider.BackgroundMusicPlayer, musicOn, musicOff, "Music ON", "Music OFF");
    }

    void CheckSoundButtonState() {
        SetButtonState(soundButton, AudioProvider.SoundPlayer, soundOn, soundOff, "Sound ON", "Sound OFF");
    }

    void SetButtonState(Button button, IAudioBase player, Sprite on, Sprite off, string textOn, string textOff) {
        Image image = button.GetComponent<Image>();
        // A muted player shows the off sprite and text. The button needs an Image on itself and a
        // Text among its children.
        image.sprite = player.IsMute ? off : on;
        Text label = button.GetComponentInChildren<Text>();
        label.text = player.IsMute ? textOff : textOn;
    }

    void OnBackButton() {
        if (InputBlocker.Instance != null && InputBlocker.Instance.Blocked)
            return;

        if (blurComponent != null)
            blurComponent.enabled = false;

        settingsButton.gameObject.SetActive(true);
        settingsPanel.SetActive(false);
        // The help quad is not reopened here; only its button returns.
        helpButton.gameObject.SetActive(true);

        if (CameraSwipeZoomComponent.Instance != null)
            CameraSwipeZoomComponent.Instance.SetMapBlocker(false);
    }

    void OnSettingsButton() {
        if (InputBlocker.Instance != null && InputBlocker.Instance.Blocked)
            return;

        if (helpQuad != null)
            helpQuad.SetActive(false);
        helpButton.gameObject.SetActive(false);

        // The blur is looked up lazily under "MapRootObject" and cached once found. If it is not
        // found, the search repeats on the next open.
        if (blurComponent == null) {
            GameObject mapRoot = GameObject.Find("MapRootObject");
            if (mapRoot != null)
                blurComponent = mapRoot.GetComponentInChildren<BlurOptimized>();
        }

        if (blurComponent != null)
            blurComponent.enabled = true;

        settingsButton.gameObject.SetActive(false);
        settingsPanel.SetActive(true);

        if (CameraSwipeZoomComponent.Instance != null)
            CameraSwipeZoomComponent.Instance.SetMapBlocker(true);
    }
}
