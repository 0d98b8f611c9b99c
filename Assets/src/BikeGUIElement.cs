/*
 * Pairs a created UI object's Image with its RectTransform so builders can size and place it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BikeGUIElement
{
	public Image image;
	public RectTransform rectTransform;
}
