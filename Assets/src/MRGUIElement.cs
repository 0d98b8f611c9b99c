/*
 * Pairs a UI Image with its RectTransform so the two travel together.
 */
using UnityEngine;
using UnityEngine.UI;

public class MRGUIElement
{
    public Image image;
    public RectTransform rectTransform;
}
