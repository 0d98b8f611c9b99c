/*
 * Binds the sibling ButtonResponser's click to loading the Map scene with GUI through SceneLoader,
 * and hands null to SetOnClick when the object is destroyed so LoadMap is not left bound.
 */
using UnityEngine;
using System;

[RequireComponent (typeof (ButtonResponser))]
public class ClosePaywall : MonoBehaviour
{
	ButtonResponser buttonResponser;
	void Awake ()
	{
		buttonResponser = GetComponent<ButtonResponser>();
		if (buttonResponser != null)
		{
			buttonResponser.SetOnClick(LoadMap);
		} else {
			throw new NullReferenceException("PaywallButton is null");
		}
	}
	
	void LoadMap(GameObject arg1, EventArgs arg2)
	{
		SceneLoader.Instance.LoadScene("Map", "GUI", false);
	}
	
	void OnDestroy()
	{
		buttonResponser.SetOnClick(null);
	}
}
