/*
 * Shows either the gray or the yellow pair of paywall buttons, picked once in Start from the
 * paywall-buttons A/B test, and hides the other pair. For the gray variant it also places the two
 * buttons symmetrically around startPos. It uses anchoredPosition for UI elements and
 * localPosition for plain transforms. The yellow buttons keep the positions they have in the
 * scene.
 */
using UnityEngine;
using ABTests;
using Braredex.Localization;

public class ABTestButtonsSort : MonoBehaviour
{
    [SerializeField] private Vector3 startPos = new Vector3(0,-75,0);//v2.1.2 #16 сдвиг кнопок
    /// <summary>
    /// This is the full centre-to-centre gap, and each gray button is offset by half of it. With
    /// the defaults the buttons land at (-135, -75) and (135, -75).
    /// </summary>
    [SerializeField] private float buttonsDiff = 270;//v2.1.2 #16 расстояние между кнопками

	/// <summary>
	/// Start reads only indexes 0 and 1 of both arrays, so each array needs at least two assigned
	/// entries.
	/// </summary>
	public GameObject[] grayButtons = new GameObject[2];
	public GameObject[] yellowButtons = new GameObject[2];

    private void Start()
    {
        PaywallButtonsType buttonsType = GameModel.ABTestManager.GetABTest<ABTest_PaywallButtonsType>().GetPaywallButtonsType();

        GameObject grayButton1 = grayButtons[0];
        GameObject grayButton2 = grayButtons[1];
        GameObject yellowButton1 = yellowButtons[0];
        GameObject yellowButton2 = yellowButtons[1];
        // Any variant other than Gray or Yellow leaves all four buttons exactly as they were.
        switch (buttonsType)
        {
            case PaywallButtonsType.Gray:
                grayButton2.gameObject.SetActive(true);
                grayButton1.gameObject.SetActive(true);
                yellowButton1.gameObject.SetActive(false);
                yellowButton2.gameObject.SetActive(false);
                CheckTransformTypeAndSetPosition(grayButton1.transform, startPos - Vector3.right * buttonsDiff / 2);
                CheckTransformTypeAndSetPosition(grayButton2.transform, startPos + Vector3.right * buttonsDiff / 2);
                break;
            case PaywallButtonsType.Yellow:
                grayButton2.gameObject.SetActive(false);
                grayButton1.gameObject.SetActive(false);
                yellowButton2.gameObject.SetActive(true);
                yellowButton1.gameObject.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// For a UI element the position is written as anchoredPosition, which is relative to its
    /// anchors. For any other object it is written as localPosition.
    /// </summary>
    private static void CheckTransformTypeAndSetPosition(Transform transform, Vector3 pos)
    {
        RectTransform rectTransform = transform.GetComponent<RectTransform>();
        if (rectTransform != null)
        {
            rectTransform.anchoredPosition = pos;//v2.1.2 #16 сдвиг кнопок
        }
        else
        {
            transform.localPosition = pos;
        }
    }
}
