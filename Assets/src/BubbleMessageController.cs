/*
 * Builds one localized message object per key in logic.settings.messages and shows them by index.
 * Init must run before Unity calls Start, because FillMessages reads logic and fills the list that
 * Init creates.
 */
using UnityEngine;
using System.Collections.Generic;
using Braredex.Localization;
using Braredex.SWF;

public class BubbleMessageController : BaseComponent
{
	private BubbleNumberLogic logic;
	private List<BubbleMessage> messages;
	// Use this for initialization
	void Start ()
	{
		FillMessages();
	}

	public void Init(BubbleNumberLogic logic)
	{
		this.logic = logic;
		messages = new List<BubbleMessage>();
	}

	private void FillMessages()
	{
		var listCount = logic.settings.messages.Count;
		var messagesContainer = new GameObject("Messages").transform;
		messagesContainer.parent = logic.cachedTransform;
        for (int i = 0; i < listCount; i++)
        {
            var messageKey = logic.settings.messages[i];
        	var messageWord = Localization.GetString(messageKey);
        	var messagePrefab = logic.CreateMessage();
        	messagePrefab.transform.parent = messagesContainer;
        	var messageComponent = messagePrefab.gameObject.AddComponent<BubbleMessage>();
        	messageComponent.Init(messagePrefab, messageWord);
        	messages.Add(messageComponent);
        }
	}

	public void ShowMessage(int messageIndex)
	{
        // messageIndex is the position of the key in logic.settings.messages, since messages are
        // added in that order.
        var currentMessage = messages[messageIndex];
        currentMessage.Appear();
	}
}
