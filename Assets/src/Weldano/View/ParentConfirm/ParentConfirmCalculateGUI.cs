/*
 * Implements the parent check as picking two numbered buttons in order, 4 then 2. Awake numbers
 * the buttons and hooks their clicks. OnEnable places them at random slots, shuffles them and
 * clears the input. A correct pair posts an accepted notification, hides all modals and runs the
 * confirm action once, while a wrong pair clears the input and reshuffles.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Weldano.View.Tween;

using Braredex.Localization;

using UnityEngine;
using UnityEngine.UI;

using Random = UnityEngine.Random;

namespace Weldano.View.ParentConfirm
{
    public class ParentConfirmCalculateGUI : ParentConfirmGUI
    {
        /// <summary>
        /// The answer is 4 then 2, in that order; SetNumbersSettings numbers buttons from 1 by list
        /// index.
        /// </summary>
        private PasswordData passwordData = new PasswordData(4, 2);

	    protected override void Awake()
	    {
		    base.Awake();

            for (int i = 0; i < buttonsWithNumbers.Count; i++)
            {
                // btn is declared inside the loop, so each click listener captures its own button.
                var btn = buttonsWithNumbers.ElementAt(i);

                SetNumbersSettings(btn, i);

                btn.onClick.AddListener(() => OnNumberButtonClicked(btn));
            }
        }

        protected override void OnEnable()
	    {
	        base.OnEnable();

            InitButtonsPosition();
            ShuffleButtons();
            passwordData.Clear();
        }

        protected override void SetTaskText()
        {
            // Random.Range with ints excludes the upper bound, so the id ends in 1 to 4.
            taskText.SetIdDirectly("parent_question_" + Random.Range(1, 5));
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Stops any shuffle still animating so no button is left mid-move while the modal is
            // hidden.
            foreach (var button in buttonsWithNumbers)
            {
                Tweener.StopTween(button.transform, true);
            }
        }

        /// <summary>
        /// Deals the recorded x slots out at random without reuse. Each button slides to x = 0,
        /// then to its drawn slot, taking 0.25 s per leg. Buttons are disabled meanwhile, so no
        /// clicks land during the move.
        /// </summary>
        private void ShuffleButtons()
        {
            var counter = buttonsPosition.ToList();

            foreach (var btn in buttonsWithNumbers)
            {
                var rand = Random.Range(0, counter.Count);

                btn.enabled = false;
           
                var hideToZero = new TweenToData(new Vector3(0, btn.transform.position.y, btn.transform.position.z), 0.25f, 0, null);

                // Each button's second leg calls OnShuffleComplete, which re-enables all the
                // buttons.
                var moveToOtherMesto = new TweenToData(new Vector3(counter.ElementAt(rand), btn.transform.position.y, btn.transform.position.z), 0.25f, 0, transf => OnShuffleComplete());
                Tweener.MoveTo(btn.transform, new List<TweenToData> { hideToZero, moveToOtherMesto });

                // Removing the used slot keeps two buttons from landing on the same x.
                counter.RemoveAt(rand);
            }
        }

        private void OnShuffleComplete()
        {
            foreach (var btn in buttonsWithNumbers)
            {
                btn.enabled = true;
            }
        }

        private void OnNumberButtonClicked(Button buttonObj)
        {
            NumberedComponent comp = buttonObj.GetComponent<NumberedComponent>();
            passwordData.SetValue(comp.Number);

            // Another value not selected yet.
            if (!passwordData.IsFull)
            {
                // The first pick disables its own button, so the same button cannot also supply
                // the second value.
                buttonObj.interactable = false;
                return;
            }

            // Another value already selected.
            foreach (var btn in buttonsWithNumbers)
            {
                btn.interactable = true;
            }

            // Value is correct.
            if (passwordData.PasswordCorrect)
            {
                OnPasswordConfirm();
            }
            else
            {
                // A wrong pair, such as 2 then 4, fails PasswordCorrect because order matters. The
                // input is cleared and the buttons are reshuffled.
                passwordData.Clear();
                ShuffleButtons();
            }
        }

        /// <summary>
        /// Reports the check as accepted and closes every modal, then runs the confirm action and
        /// nulls it so it fires at most once per Show.
        /// </summary>
        private void OnPasswordConfirm()
        {
            NotificationCenter.Instance.PostNotification(this, NotificationName.ON_SECURE_CLOSED,
                new NotificationArgsModal("secureModal", source, destination, NotificationArgsModal.State.Accepted));

            ModalManager.Instance.HideAllModals();
            passwordData.Clear();

            if (OnConfirm != null)
            {
                OnConfirm();
                OnConfirm = null;
            }
        }

        /// <summary>
        /// Two nullable slots filled in order. SetValue returns false once both hold a value, and
        /// Clear empties both.
        /// </summary>
        public class PasswordData
        {
            public int? firstValue;
            public int? secondValue;

            private readonly int firstCorrectValue;
            private readonly int secondCorrectValue;

            public PasswordData(int firstCorrectValue, int secondCorrectValue)
            {
                this.firstCorrectValue = firstCorrectValue;
                this.secondCorrectValue = secondCorrectValue;
            }

            public bool IsEmpty
            {
                get
                {
                    return firstValue == null && secondValue == null;
                }
            }

            public bool IsFull
            {
                get
                {
                    return firstValue != null && secondValue != null;
                }
            }

            public bool PasswordCorrect
            {
                get
                {
                    return firstValue == firstCorrectValue && secondValue == secondCorrectValue;
                }
            }

            public bool SetValue(int value)
            {
                if(firstValue == null)
                {
                    firstValue = value;
                    return true;
                }

                if(secondValue == null)
                {
                    secondValue = value;
                    return true;
                }

                return false;
            }

            public void Clear()
            {
                firstValue = null;
                secondValue = null;
            }
        }
    }
}
