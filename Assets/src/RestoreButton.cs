/*
 * Wires its own ButtonResponser so that a click restores earlier purchases through the purchase
 * manager.
 */
using UnityEngine;

/// <summary>
/// RequireComponent makes sure the ButtonResponser is added in the editor; the check in Start still
/// throws if it is missing.
/// </summary>
[RequireComponent(typeof(ButtonResponser))]
public class RestoreButton : MonoBehaviour
{
    private ButtonResponser button; 
    void Start()
    { 
        button = GetComponent<ButtonResponser>();
        if (button == null)
        {
            throw new System.NullReferenceException("RestoreButton is null");
        } 
        button.SetOnClick(Restore, null);
    } 
    private void Restore(GameObject arg1, System.EventArgs arg2)
    {
        Holder.purchaseManager.RestorePurchases(true);
    }
}
