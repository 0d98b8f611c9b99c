// AnimatedButton.cs
using System;
using UnityEngine;
using UnityEngine.EventSystems;

using UnityEngine.UI;

/// <summary>
/// On pointer down it plays a click sound and an animation. On click it runs the subclass hook and
/// then, when interactable, the handler given to SetOnClick. Subclasses supply the animation and
/// the click behaviour by overriding DoAnimate and DoOnClick.
/// </summary>
public class AnimatedButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler
{
    #region FIELDS

    private Action<GameObject, EventArgs> m_onClick;
    private EventArgs onClickArgs;
    
    private Button button;
    private bool interactable;
    private string soundPath = "StaticSounds/GUI/btn_common";

    #endregion

    #region PROPERTIES
    /// <summary>
    /// Uses the Button on the same GameObject when there is one, fetching it lazily in case Awake
    /// has not run yet. Without a Button the private field stands in. That field starts false, so
    /// the click handler stays blocked until this property is set true.
    /// </summary>
    public bool Interactable
    {
        get
        {
            if (button == null)
                button = GetComponent<Button>();

            if (button == null)
                return interactable;

            return button.interactable;
        }

        set
        {
            if (button == null)
                button = GetComponent<Button>();

            if (button == null)
            {
                interactable = value;
                return;
            }

            button.interactable = value;
        }
    }

    #endregion

    #region METHODS

    protected virtual void Awake()
    {
        button = GetComponent<Button>();
    }

    private void OnDisable()
    {
        Reset();
    }

    /// <summary>
    /// DoOnClick runs even when the button is not interactable; only the stored handler is gated.
    /// </summary>
    public void OnPointerClick(PointerEventData data)
    {
        if (SwipeCamera.Instance != null)
           SwipeCamera.Instance.DisableByMousePressed();
        DoOnClick();

        if (m_onClick != null && Interactable)
        {
            m_onClick(this.gameObject, onClickArgs);
        }       
    }

    public void OnPointerDown(PointerEventData data)
    {
        // Passing string.Empty to SetClickSound turns the press sound off.
        if(soundPath != string.Empty)
        AudioProvider.SoundPlayer.PlayStaticSound(soundPath,false);
        Animate();
    }

    /// <summary>
    /// Устанавливает обработчик нажатия
    /// </summary>
    /// <param name="onClick">Обработчик нажатия на кнопку</param>
    /// <param name="args">Аргументы обработчика</param>
    public void SetOnClick(Action<GameObject, EventArgs> onClick, EventArgs args = null)
    {
        this.onClickArgs = args;
        m_onClick = onClick;
    }

    public void SetClickSound(string path)
    {
        soundPath = path;
    }

    public void Animate()
    {
        if (SwipeCamera.Instance != null)
            SwipeCamera.Instance.DisableByMousePressed();
        DoAnimate();
    }

    /// <summary>
    /// Сбрасывает состояние кнопки
    /// </summary>
    public virtual void Reset()
    {
        // Called from OnDisable, so any tween on this transform is stopped when the object is
        // disabled.
        Weldano.View.Tween.Tweener.StopTween(transform, true);
    }

    #endregion

    #region PROTECTED METHODS

    protected virtual void DoAnimate() { }
    protected virtual void DoOnClick() { }

    #endregion
}
