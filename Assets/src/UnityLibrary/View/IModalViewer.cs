/*
 * Contract for a modal viewer that has a target type and modal type, and can be shown, hidden or
 * toggled active.
 */
namespace UnityLibrary.View
{
	using UnityEngine;
	using System;

	public interface IModalViewer
	{
		Type TargetType { get; }

		ModalManager.ModalType ModalType { get; set; }

		void SetActivity (bool activity);

		void Show (ModalData target);

		void Hide ();
	}
}
