/*
 * Static helpers that create the HUD's UI objects under a given parent, record each one in the
 * caller's list, and place the fuel bar and pause button. Image objects take their texture and
 * size from the level factory's object settings, while text objects take explicit anchors, size
 * and style.
 */
using Braredex.Localization;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public static class BikeGUIBuilder
{
	public static Text CreateTextObject(string name, Vector2 anchorMin, Vector2 anchorMax, Vector2 sizeDelta,
		Vector3 anchoredPosition, Font font, int fontSize, TextAnchor alignment, Color color, List<GameObject> guiElements, Transform transform)
	{
		GameObject guiObject = new GameObject(name);
		RectTransform rectTransform = guiObject.AddComponent<RectTransform>();
		// Each object is parented to the caller's transform and added to guiElements, which
		// ResetObjectsScale later walks.
		rectTransform.SetParent(transform);
		rectTransform.anchorMin = anchorMin;
		rectTransform.anchorMax = anchorMax;
		rectTransform.sizeDelta = sizeDelta;
		// The Vector3 argument becomes a Vector2 here, so its z is dropped.
		rectTransform.anchoredPosition = anchoredPosition;
		guiElements.Add(guiObject);

		Text guiObjectText = guiObject.AddComponent<Text>();
		guiObjectText.font = font;
		guiObjectText.fontSize = fontSize;
		guiObjectText.alignment = alignment;
		guiObjectText.color = color;

		return guiObjectText;
	}

	public static BikeGUIElement CreateImageObjectByName(string name, List<GameObject> guiElements, Transform transform, LevelFactory levelFactory)
	{
		BikeGUIElement guiElement = new BikeGUIElement();
		// Only the first state's animation id is used to pick the texture, so the settings need at
		// least one state.
		ObjectWithStates settings = levelFactory.GetObjectSettings(name);
		TextureFile textureFile = Holder.ResourceLoader.GetTexture2D(settings.states[0].animation.id);
		Rect rect = new Rect(Vector2.zero, new Vector2(textureFile.texture2D.width, textureFile.texture2D.height));
		GameObject guiObject = new GameObject(name);
		guiElement.rectTransform = guiObject.AddComponent<RectTransform>();
		guiElement.rectTransform.SetParent(transform);
		// Pixel size times the texture's scale: a 200×40 texture at scale 0.5 gives a 100×20 rect.
		guiElement.rectTransform.sizeDelta = new Vector2(rect.width, rect.height) * textureFile.scale;
		// Anchored to the top centre, so the positions set in ApplyCustomGuiSettings are offsets
		// from there.
		guiElement.rectTransform.anchorMin = guiElement.rectTransform.anchorMax = new Vector2(0.5f, 1);
		guiElement.image = guiObject.AddComponent<Image>();
		// A zero pivot puts the sprite's origin at its bottom-left corner.
		guiElement.image.sprite = Sprite.Create(textureFile.texture2D, rect, Vector2.zero);
		guiElements.Add(guiObject);

		return guiElement;
	}

	public static void ResetObjectsScale(List<GameObject> guiElements)
	{
		foreach (var element in guiElements)
		{
			element.transform.localScale = Vector3.one;
		}
	}

	public static void ApplyCustomGuiSettings(BikeGUIElement fuelbarBg, BikeGUIElement fuelbarFiller,
		BikeGUIElement fuelbarBottom, BikeGUIElement fuelBarKm, BikeGUIElement pauseBack, BikeGUIElement pauseButton)
	{
		// The fuel pieces sit one background height below the top, and the filler and bottom are
		// shifted 7.5 units right, inside the background.
		fuelbarBg.rectTransform.anchoredPosition = new Vector3(0, -fuelbarBg.rectTransform.sizeDelta.y);
		fuelbarFiller.rectTransform.anchoredPosition = new Vector3(7.5f, -fuelbarBg.rectTransform.sizeDelta.y);
		// A horizontally filled image lets the fuel manager show the fuel level through
		// fillAmount.
		fuelbarFiller.image.type = Image.Type.Filled;
		fuelbarFiller.image.fillMethod = Image.FillMethod.Horizontal;
		fuelbarBottom.rectTransform.anchoredPosition = new Vector3(7.5f, -fuelbarBg.rectTransform.sizeDelta.y);
		fuelBarKm.rectTransform.anchoredPosition = new Vector3(300, -80);
		pauseBack.rectTransform.anchoredPosition = new Vector3(-270, -80);
		pauseButton.rectTransform.anchoredPosition = new Vector3(-270, -80);
		// Gives the pause front a Button; BikeGUI then adds the click behaviour.
		pauseButton.rectTransform.gameObject.AddComponent<Button>();
	}
}
