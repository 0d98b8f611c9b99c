/*
 * Base for the parent-check modals. Show takes the request's source, destination and confirm
 * action. Each enable posts an opened notification with an unknown state, resets the close button,
 * scatters the numbered buttons over their recorded x slots and lets the subclass set the task
 * text. The close button posts a rejected notification and hides the modal. Subclasses post the
 * accepted notification and run OnConfirm themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Braredex.Localization;

using UnityEngine;
using UnityEngine.UI;
using UnityLibrary.View;

using Random = UnityEngine.Random;

namespace Weldano.View.ParentConfirm
{
    public abstract class ParentConfirmGUI : Modal<ParentConfrirmData>
    {
        [SerializeField] protected string source = string.Empty;
        [SerializeField] protected string destination = string.Empty;

        [SerializeField] protected AnimatedButton closeParentButton;
        [SerializeField] protected LocalizedText taskText;

        [SerializeField] protected List<Button> buttonsWithNumbers = new List<Button>();

        /// <summary>
        /// Set from the request in Show; subclasses run it after a passed check and then null it.
        /// </summary>
        public Action OnConfirm = () => { };

        /// <summary>
        /// Holds one x per numbered button, filled by SetNumbersSettings during a subclass's Awake;
        /// later placements permute these slots.
        /// </summary>
        protected List<int> buttonsPosition = new List<int>();

        protected ParentConfirmGUI()
	    {

	    }

	    protected virtual void Awake()
	    {
            closeParentButton.SetOnClick(OnCloseButton);
        }

        protected virtual void OnEnable()
        {
            NotificationCenter.Instance.PostNotification(this, NotificationName.ON_SECURE_OPENED,
                new NotificationArgsModal("secureModal", source, destination, NotificationArgsModal.State.Unknown));

            closeParentButton.Reset();
            InitButtonsPosition();
            SetTaskText();
        }

        protected virtual void SetTaskText()
        {

        }

        protected virtual void OnDisable()
        {

        }

        protected virtual void OnDestroy()
        {

        }

        public void SetParameters(string source, string destination)
        {
            this.source = source;
            this.destination = destination;
        }

        protected void OnCloseButton(GameObject responder, EventArgs args)
        {
            Close();
        }

        protected void Close()
        {
            NotificationCenter.Instance.PostNotification(this, NotificationName.ON_SECURE_CLOSED,
                new NotificationArgsModal("secureModal", source, destination, NotificationArgsModal.State.Rejected));

            ModalManager.Instance.HideModal();
        }

        /// <summary>
        /// Numbers buttons from 1 by list index, so index 0 becomes 1. It also records the button's
        /// starting x, truncated to int, as a layout slot.
        /// </summary>
        protected void SetNumbersSettings(Button button, int i)
        {
            NumberedComponent comp = button.GetComponent<NumberedComponent>();
            if(comp != null)
            {
                comp.SetNumber(i + 1);
            }
            buttonsPosition.Add((int) button.transform.position.x);
        }

        /// <summary>
        /// Gives each button a distinct random slot by drawing from a copy of the slots and
        /// removing each drawn one. For example, slots [-200, 0, 200] end up in one of six orders.
        /// It also makes every button interactable.
        /// </summary>
        protected void InitButtonsPosition()
        {
            var buttonsPositionsList = buttonsPosition.ToList();

            foreach (var btn in buttonsWithNumbers)
            {
                int rand = Random.Range(0, buttonsPositionsList.Count);
                btn.transform.position = new Vector3(buttonsPositionsList.ElementAt(rand), btn.transform.position.y, btn.transform.position.z);
                btn.interactable = true;
                buttonsPositionsList.RemoveAt(rand);
            }
        }

        /// <summary>
        /// base.Show runs first, then the request replaces the inspector-set labels and any earlier
        /// confirm action.
        /// </summary>
        public override void Show(ParentConfrirmData target)
        {
            base.Show(target);
            SetParameters(target.Source, target.Destination);
            this.OnConfirm = target.OnConfirmAction;
        }
    }
}
