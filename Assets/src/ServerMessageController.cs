/*
 * Queues server messages keyed by their modified stamp and remembers which stamps were already
 * shown, saving both as JSON in PlayerPrefs after each change. AddMessages skips stamps that are
 * queued or shown. GetMessage removes one message, records its stamp as shown and returns it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Text;
using Newtonsoft.Json;

[Serializable]
public class ServerMessageController
{
    private Dictionary<uint, ServerMessage> messages;
    private List<string> shownMessages = new List<string>();

    public ServerMessageController()
    {
        Load();
    }
    public bool HasMessage
    {
        get
        {
            return messages.Count != 0;
        }
    }
    public void AddMessages(List<ServerMessage> newMessages)
    {
        if (newMessages == null || newMessages.Count == 0)
            return;

        foreach (var item in newMessages)
        {
            // The stamp is the identity: messages with the same modified value count as one, and a
            // shown stamp, stored as a string, is never queued again.
            if (!messages.ContainsKey(item.modified) && !shownMessages.Contains(item.modified.ToString()))
                messages.Add(item.modified, item);
        }
        Save();
    }
    public ServerMessage GetMessage()
    {
        if (messages.Count == 0)
            return null;

        // First() follows Dictionary enumeration order, which the library does not define as stamp
        // order.
        var message = messages.First();
        messages.Remove(message.Key);
        SetMessageWasShown(message.Key);
        return message.Value;
    }

    private void SetMessageWasShown(uint p)
    {
        shownMessages.Add(p.ToString());
        Save();
    }
    private void Load()
    {
        // Missing keys give empty collections, so HasMessage can read the count without a null
        // check.
        this.messages = PlayerPrefs.HasKey("messages")
            ? JsonConvert.DeserializeObject<Dictionary<uint, ServerMessage>>(PlayerPrefs.GetString("messages"))
            : new Dictionary<uint, ServerMessage>();

        this.shownMessages = PlayerPrefs.HasKey("showMessages")
            ? JsonConvert.DeserializeObject<List<string>>(PlayerPrefs.GetString("showMessages"))
            : new List<string>();
    }

    private void Save()
    {
        PlayerPrefs.SetString("messages", JsonConvert.SerializeObject(this.messages));
        PlayerPrefs.SetString("showMessages", JsonConvert.SerializeObject(this.shownMessages));
    }
}
