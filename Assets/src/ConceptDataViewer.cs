/*
 * Shows one concept's name and a progress bar whose fill grows with the share of its levels
 * completed. The owner sets LearnedConceptsCount, then SetLearnedCount and SetTotalCount copy the
 * numbers in, and UpdateData recomputes the fill. The order matters because UpdateData reads only
 * the copied values.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConceptDataViewer : MonoBehaviour
{
    [SerializeField]
    private int key = 0;
    [SerializeField]
    private Image fillImage = null;
    [SerializeField]
    private Text description = null;
    private readonly ConceptsCount conceptsCount = new ConceptsCount();

    public int LearnedConceptsCount { get; set; }
    public int Key
    {
        get { return key; }
        set { key = value; }
    }

    public void Init(string name)
    {
        description.text = name;
    }

    public void SetLearnedCount()
    {
        conceptsCount.learnedCount = LearnedConceptsCount;
    }

    public void SetTotalCount(int count)
    {
        conceptsCount.totalCount = count;
    }

    public void UpdateData()
    {
        fillImage.fillAmount = CalculateProgressFiller();
    }

    private float CalculateProgressFiller()
    {
        // Casting to float before dividing makes 3 of 6 give 0.5 instead of integer 0.
        float ratio = (float)conceptsCount.learnedCount / conceptsCount.totalCount;

        return PowerOfParabola(ratio);
    }


    private string BuildLogString()
    {
        var s = "   " + conceptsCount.learnedCount
                + " / " + conceptsCount.totalCount
                + " " + (int)((float)conceptsCount.learnedCount / conceptsCount.totalCount * 100) + "% --> "
                + (int)(CalculateProgressFiller() * 100) + "%";

        return s;
    }

    /// <summary>
    /// Maps the ratio onto a curve that runs from 0.15 at x = 0 to exactly 1 at x = 1, so a concept
    /// with nothing learned still shows a sliver. For example, x = 0.5 gives 0.15 + 0.0583·0.5 +
    /// 0.7917·0.25 ≈ 0.377.
    /// </summary>
    private static float PowerOfParabola(float x)
    {
        return 0.15f + (1f - 0.15f - 0.791666666666667f) * x + 0.791666666666667f * Mathf.Pow(x, 2f);
    }
}
