/*
 * Implements the parent check as press-and-hold. Pressing the button numbered rightNumber starts a
 * coroutine that fills a progress bar over holdSeconds, and releasing any button stops it and
 * hides the bar. When the time is reached, it posts an accepted notification, hides all modals and
 * runs the confirm action once. Awake subscribes to the buttons' pointer events and OnDestroy
 * unsubscribes them.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

namespace Weldano.View.ParentConfirm
{
    public class ParentConfirmHolderGUI : ParentConfirmGUI
    {
        [SerializeField] private Image progressBar;

        [SerializeField] private float holdSeconds = 0.05f;

        [SerializeField] private int rightNumber = 4;

        /// <summary>
        /// One PointerComponent per numbered button, in list order, kept so OnDestroy can
        /// unsubscribe.
        /// </summary>
        private List<PointerComponent> pointerComponents = new List<PointerComponent>();

        protected override void Awake()
        {
            base.Awake();

            for (int i = 0; i < buttonsWithNumbers.Count; i++)
            {
                Button btn = buttonsWithNumbers.ElementAt(i);
                SetNumbersSettings(btn, i);
                pointerComponents.Add(btn.GetComponent<PointerComponent>());
            }

            foreach (var comp in pointerComponents)
            {
                comp.PointerDown += OnPointerDown;
                comp.PointerUp += OnPointerUp;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            // The bar shows only while a correct hold is running.
            progressBar.gameObject.SetActive(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            foreach (var comp in pointerComponents)
            {
                comp.PointerDown -= OnPointerDown;
                comp.PointerUp -= OnPointerUp;
            }
        }

        private void OnPointerDown(GameObject obj)
        {
            NumberedComponent numberComponent = obj.GetComponent<NumberedComponent>();

            // Presses on other numbers do nothing; only a release ends a hold.
            if(numberComponent == null)
            {
                return;
            }

            if(numberComponent.Number == rightNumber)
            {
                StartCoroutine(Hold());
            }
        }

        private void OnPointerUp(GameObject obj)
        {
            // Cancels a running Hold before it completes, so letting go early confirms nothing.
            StopAllCoroutines();
            progressBar.gameObject.SetActive(false);
        }

        /// <summary>
        /// Adds each frame's time to the fill. With the default 0.05 s at 60 frames per second, the
        /// bar reaches about 0.33, 0.67 and 1.0, confirming on the third frame.
        /// </summary>
        private System.Collections.IEnumerator Hold()
        {
            progressBar.gameObject.SetActive(true);
            progressBar.fillAmount = 0;

            var currentTime = 0f;

            while (true)
            {               
                currentTime += Time.deltaTime;
                progressBar.fillAmount = currentTime / holdSeconds;

                if (currentTime >= holdSeconds)
                {
                    NotificationCenter.Instance.PostNotification(this, NotificationName.ON_SECURE_CLOSED,
                        new NotificationArgsModal("secureModal", source, destination, NotificationArgsModal.State.Accepted));

                    ModalManager.Instance.HideAllModals();

                    // Nulled after running so the confirm action fires at most once per Show.
                    if (OnConfirm != null)
                    {
                        OnConfirm();
                        OnConfirm = null;
                    }
                                        
                    break;
                }

                yield return null;
            }
        }
    }
}
