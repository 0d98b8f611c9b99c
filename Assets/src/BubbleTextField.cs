/*
 * Shows a bonus count as an "x" label such as "x2"; Start adds the TextMesh, lets TextInit
 * subscribers style it and shows the count, and SetBonusCounter updates it.
 */
using UnityEngine;

public class BubbleTextField : BaseComponent
{
	private int                 bonusCounter;
	private TextMesh textField;
	public event System.Action<TextMesh> TextInit;

	private void Start()
	{
		textField = gameObject.AddComponent<TextMesh>();
		InitText();
		SetText();
	}

	private void InitText()
	{
		if (TextInit != null)
			TextInit(textField);
	}

	private void SetText()
	{
		string text = "x" + bonusCounter;
		textField.text = text;
	}

	public void SetBonusCounter(int count)
	{
		bonusCounter = count;
		SetText();
	}
}
