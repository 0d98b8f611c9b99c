/*
 * Puts a randomly chosen loading-screen texture from Resources on a mesh and sets the loading
 * label text.
 */
using Velnezo.StandAloneGames.Model;
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer spriteRenderer;

    [SerializeField]
    private TextSettingsComponent loadingText;

    void Awake()
    {
        // The int overload of Random.Range excludes its max, so a count of 3 loads loadScreen_0,
        // _1 or _2.
        var resource = Resources.Load<Texture2D>(string.Format("_resources/loading/loadScreen_{0}", Random.Range(0, GameModel.SettingsWrapper.App.LoadingScreensCount)));
        spriteRenderer.material.mainTexture = resource;
    }

    void Start ()
    {
        if (loadingText != null)
        {
            loadingText.Configurate("loading");
        }
    }
}
