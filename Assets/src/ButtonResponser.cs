/*
 * Gives press feedback and click dispatch to a sprite, UI image, mesh or text button through
 * Unity's EventSystem. Pointer down tints every assigned visual to gray and marks the button
 * pressed. Pointer exit, or a horizontal drag of 15 pixels from the press point, restores white
 * and clears the press. A click then fires the stored callback only if the press survived. All
 * three handlers do nothing while the button is not interactable or while InputBlocker is
 * blocking.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;
using Holoville.HOTween;

/// <summary>
/// Событие для кликов по кнопке
/// </summary>
public class ButtonResponser : MonoBehaviour,
								IPointerDownHandler,
								IPointerExitHandler,
								IPointerClickHandler
{
	public bool IsInteractable { get { return interactable; } }

	/// <summary>
	/// It starts as an empty delegate, so a click before SetOnClick is harmless. SetOnClick(null)
	/// makes it null, which is why the click checks for null.
	/// </summary>
	private Action<GameObject, EventArgs> onClick = delegate {};

	[SerializeField] private SpriteRenderer spriteButton;
	[SerializeField] private Image imageButton;
	[SerializeField] private MeshRenderer meshRenderer;
    [SerializeField] private Text textButton;

    private EventArgs onClickArgs = null;

    /// <summary>
    /// This flag links pointer down, the drag watcher and the click. Only a click while it is still
    /// set fires the callback.
    /// </summary>
    private bool isPressed = false;

    /// <summary>
    /// Light gray at full opacity, used as the pressed tint.
    /// </summary>
    private readonly Color pressedColor = new Color(0.8f,0.8f,0.8f,1);

    void IPointerDownHandler.OnPointerDown(PointerEventData pointerEventData)
	{
		if (interactable)
		{
			if (InputBlocker.Instance != null && InputBlocker.Instance.Blocked)
			{
				return;
			}
           
            if (spriteButton != null)
			{
				spriteButton.color = pressedColor;
			}

			if (imageButton != null)
			{
				imageButton.color = pressedColor;
			}

			if (meshRenderer != null)
			{
				meshRenderer.material.color = pressedColor;
			}

			if (textButton != null)
			{
                textButton.color = pressedColor;
			}
            isPressed = true;
            // Each press starts a watcher coroutine, which ends once isPressed is cleared.
            StartCoroutine(PressedMovementClamp(pointerEventData));

        }

	}

	void IPointerExitHandler.OnPointerExit(PointerEventData data)
	{
		if (interactable)
		{
			if (InputBlocker.Instance != null && InputBlocker.Instance.Blocked)
			{
				return;
			}
            isPressed = false;
			if (spriteButton != null)
			{
				spriteButton.color = new Color(1f, 1f, 1f, 1f);
			}

			if (imageButton != null)
			{
				imageButton.color = new Color(1f, 1f, 1f, 1f);
			}

			if (meshRenderer != null)
			{
				meshRenderer.material.color = new Color(1f, 1f, 1f, 1f);
			}
            if (textButton != null)
			{
				textButton.color = new Color(1f, 1f, 1f, 1f);
			}
		}
	}

	void IPointerClickHandler.OnPointerClick(PointerEventData data)
	{
		if (interactable)
		{
			if (InputBlocker.Instance != null && InputBlocker.Instance.Blocked)
			{
				return;
			}
           
            // The swipe camera is disabled before the callback runs.
            if (SwipeCamera.Instance != null)
			{
				SwipeCamera.Instance.DisableByMousePressed();
			}
            if (onClick != null && isPressed)
                onClick(gameObject, onClickArgs);
		}
	}

	/// <summary>
	/// Устанавливает функцию, которая будет вызвана по нажатию на объект
	/// </summary>
	/// <param name="newOnClick">on click.</param>
	/// <param name="args">Args.</param>
	public void SetOnClick(Action<GameObject, EventArgs> newOnClick, EventArgs args = null)
	{
		onClickArgs = args;

		onClick = newOnClick;
	}

    private bool interactable = true;

    /// <summary>
    /// Устанавливает объект на неактивное состояние
    /// </summary>
    public void SetNotInteractable()
	{
		if (imageButton != null) 
		{
			imageButton.color = new Color (1f, 1f, 1f, 0.5f);
		}
		if (meshRenderer != null)
		{
			meshRenderer.material.color = new Color (1f, 1f, 1f, 0.5f);
		}
		if (textButton != null) 
		{
			textButton.color = new Color (1f, 1f, 1f, 0.5f);
		}
		// Nothing in this class sets interactable back to true, so all later pointer events are
		// ignored.
		interactable = false;
	}
    /// <summary>
    /// Ограничивает движение кнопки по оси X
    /// </summary>
    /// <param name="pointerEventData"> Объект данных для считывания сенсора нажатий</param>
    /// <returns></returns>
    private IEnumerator PressedMovementClamp(PointerEventData pointerEventData)
    {
        float startPosition = pointerEventData.position.x;
        while (isPressed)
        {
            // Example: with a press at x = 100, moving to 115 or 85 cancels the press, while 114
            // or 86 keeps it.
            if ((pointerEventData.position.x >= startPosition + 15) || (pointerEventData.position.x <= startPosition - 15))
            {
                isPressed = false;
                (this as IPointerExitHandler).OnPointerExit(pointerEventData);
            }
            yield return null;
        }
    }
}
