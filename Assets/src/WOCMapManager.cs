/*
 * Prepares course content in Awake. Once the content controller reports it ready, keeps the course
 * and loads the "Chapter1" scene additively. Awake also registers the component as the static
 * Instance, so the last instance awakened is the one stored.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WOCMapManager : MonoBehaviour {

    private Course course;
    private WOCContentController contentController = new WOCContentController();

    public static WOCMapManager Instance { get; private set; }

    public WOCContentController ContentController {
        get { return contentController; }
    }

    void Awake() {
        Instance = this;
        ContentController.PrepareContent();
        ContentController.ContentIsReady += OnContentIsReady;
    }

    void OnContentIsReady() {
        course = ContentController.course;
        StartCoroutine(LoadLevelAsync());
    }

    IEnumerator LoadLevelAsync() {
        yield return SceneManager.LoadSceneAsync("Chapter1", LoadSceneMode.Additive);
    }

    /// <summary>
    /// Valid only after content is ready, since course is assigned only in OnContentIsReady.
    /// chapterIndex must be a valid index into course.chapters.
    /// </summary>
    public Chapter GetChapterInfoByIndex(int chapterIndex) {
        return course.chapters[chapterIndex];
    }
}
