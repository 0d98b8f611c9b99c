/*
 * Generic modal base that shows and hides its own GameObject together with a background fader, and
 * holds the shown data in Target while it is visible.
 */
namespace UnityLibrary.View
{
	using System;

	using UnityEngine;

    public abstract class Modal<TData> : MonoBehaviour, IModalViewer where TData : class
	{
	    /// <summary>
	    /// Must be assigned in the inspector; every show, hide and SetActivity call toggles it.
	    /// </summary>
	    [SerializeField]
	    protected GameObject fader;
        
	    protected TData Target { get; set; } 
	    
	    public Type TargetType { get { return typeof (TData); } }

        public ModalManager.ModalType ModalType { get; set; }
	    
	    public void SetActivity(bool activity)
	    {
	        gameObject.SetActive(activity);
	        fader.SetActive(activity);
	    }
	    
	    public void Show(ModalData s)
	    {
	        // The as cast yields null when s isn't a TData, so the modal still opens, with a null
	        // Target.
	        Show(s as TData);
	    }

	    public virtual void Show(TData target)
        {
            Target = target;
            gameObject.SetActive(true);
            fader.SetActive(true);                        
        }

        public virtual void Hide()
	    {
	        gameObject.SetActive(false);
            fader.SetActive(false);                        
	        Target = null;
	    }
    }
}
