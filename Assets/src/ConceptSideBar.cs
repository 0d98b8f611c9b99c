/*
 * Builds one progress viewer per course concept group, up to six, when the map starts. It fills in
 * each viewer's total and completed level counts from the game model and slides the bar left as
 * the swipe camera moves. Viewers are built once and reused on later map starts. A language change
 * destroys them, so the next map start rebuilds them with translated names. Counts are recomputed
 * from zero on every map start.
 */
using System.Collections.Generic;
using System.Linq;
using Velnezo.StandAloneGames.Model;
using UnityEngine;
using UnityEngine.UI;
using Braredex.Localization;

public class ConceptSideBar : OptimizedMonoBehaviour
{
    private const int SWIPE_CAMERA_POSITION_FOR_HIDING = 1680;
    private const int CONCEPTS_LIMIT = 6;

    [SerializeField]
    private GridLayoutGroup grid = null;

    private List<ConceptDataViewer> conceptDataViewers = new List<ConceptDataViewer>();
    private float defaultXposition;
    private float positionX;
    private bool isInited;
    
    private void Start()
    {
        NotificationCenter.Instance.AddObserver(this, CalculateConcepts, NotificationName.ON_MAP_START);
        Localization.LanguageChanged += LocalizationChanged;
        // This starting x becomes the rightmost position the bar may take in LateUpdate.
        defaultXposition = transform.position.x;
    }

    private void OnDestroy()
    {
        Localization.LanguageChanged -= LocalizationChanged;
    }

    private void LocalizationChanged(Localization.Language language)
    {
        // Destroying the viewers at once and clearing isInited makes the next ON_MAP_START create
        // fresh viewers, so their names are read again in the new language.
        foreach (var viewer in conceptDataViewers)
        {
            DestroyImmediate(viewer.gameObject);
        }
        conceptDataViewers.Clear();
        isInited = false;
    }

    private void LateUpdate()
    {
        // With no swipe camera, or once any purchase exists, the bar stays where it last was.
        if (SwipeCamera.Instance == null || GameModel.PaywallInfo.HasAnyPurchase)
        {
            return;
        }

        // Using the value itself as the clamp minimum only caps the top, so x never exceeds its
        // start. With a start of 100, camera x 0 gives 1780, which is capped to 100. Camera x 2000
        // gives -220, so the bar moves left in step with the camera once the camera passes 1680.
        positionX = defaultXposition - SwipeCamera.Instance.gameObject.transform.position.x + SWIPE_CAMERA_POSITION_FOR_HIDING;
        positionX = Mathf.Clamp(positionX, positionX, defaultXposition);
        transform.position = new Vector3(positionX, transform.position.y, transform.position.z);
    }

    private void CalculateConcepts(Notification obj)
    {
        // Order matters: viewers must exist before counts are assigned, and both counts must be
        // set before UpdateData reads them.
        CreateViewers();
        CalculateTotalConceptsCount();
        CalculateLearnedConceptsCount();

        foreach (var viewer in conceptDataViewers)
        {
            viewer.UpdateData();
        }
    }

    private void ResetCount()
    {
        foreach (var viewer in conceptDataViewers)
        {
            viewer.LearnedConceptsCount = 0;
        }
    }

    private void CreateViewers()
    {
        if (isInited)
        {
            return;
        }

        // l_counter counts every concept group, including those past the limit, so it is zero only
        // for an empty course. Groups past the sixth get no viewer.
        var l_counter = 0;
        foreach (Concept concept in GameModel.Map.course.conceptGroups)
        {
            l_counter++;
            if (l_counter > CONCEPTS_LIMIT)
            {
                continue;
            }

            GameObject viewer = (GameObject)Instantiate(Resources.Load("ConceptBarElement"));
            viewer.transform.SetParent(grid.transform);
            ConceptDataViewer dataViewer = viewer.GetComponent<ConceptDataViewer>();
            dataViewer.Init(concept.name);
            conceptDataViewers.Add(dataViewer);
            // Key is the numeric concept id, which is later matched against level concept ids;
            // int.Parse throws on a non-numeric id.
            dataViewer.Key = int.Parse(concept.id);
        }

        // An empty course hides the bar and leaves isInited false, so the next map start tries
        // again.
        if (l_counter == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        // Sorts only the viewer list by ascending key; the grid's child order is not changed.
        SortViewers();
        isInited = true;
    }

    private void CalculateTotalConceptsCount()
    {
        foreach (Concept concept in GameModel.Map.course.conceptGroups)
        {
            ConceptDataViewer viewer = GetConceptDataViewerByConcept(concept);
            // Groups past the sixth have no viewer and are skipped. With duplicate ids, only the
            // first matching viewer receives the total.
            if (viewer != null)
            {
                viewer.SetTotalCount(concept.levelsCount);
            }
        }
    }

    private void CalculateLearnedConceptsCount()
    {
        // Resetting first is needed because every map start recounts all levels; without it,
        // counts would add up across visits.
        ResetCount();

        List<Chapter> chapters = GameModel.Map.course.chapters;
        foreach (Chapter chapter in chapters)
        {
            // The first chapter missing either level list ends the whole scan, so later chapters
            // add nothing.
            if (chapter.mainLevels == null || chapter.extraLevels == null)
            {
                break;
            }

            List<LevelHeader> levelsArray = new List<LevelHeader>();
            levelsArray.AddRange(chapter.mainLevels);
            levelsArray.AddRange(chapter.extraLevels);

            foreach (var level in levelsArray)
            {
                CountCompletedLevelConcepts(level);
            }
        }

        // Copies each tally into the viewer's counts for UpdateData to read.
        foreach (var viewer in conceptDataViewers)
        {
            viewer.SetLearnedCount();
        }
    }

    private void CountCompletedLevelConcepts(LevelHeader level)
    {
        LevelProgress levelProgress = GameModel.Player.GetProgress(level.id);
        // Levels with zero stars are not counted as completed.
        if (levelProgress.stars == 0)
        {
            return;
        }

        if (level.conceptGroups.Count == 0)
        {
            return;
        }

        // Each concept id on a completed level adds one to every viewer with that key; a level
        // tagged 2 and 5 raises both of those viewers by one.
        foreach (var conceptId in level.conceptGroups)
        {
            foreach (var viewer in conceptDataViewers)
            {
                if (viewer.Key == conceptId)
                {
                    viewer.LearnedConceptsCount++;
                }
            }
        }
    }

    private void SortViewers()
    {
        conceptDataViewers.Sort((c1, c2) => Compare(c1.Key, c2.Key));
    }

    /// <summary>
    /// Orders keys ascending by value, returning -1, 0 or 1.
    /// </summary>
    private int Compare(int key1, int key2)
    {
        if (key1 == key2)
        {
            return 0;
        }
        if (key1 > key2)
        {
            return 1;
        }
        return -1;
    }

    private ConceptDataViewer GetConceptDataViewerByConcept(Concept concept)
    {
        int conceptId = int.Parse(concept.id);

        int key = conceptId;
        return conceptDataViewers.FirstOrDefault(c => c.Key == key);
    }
}
