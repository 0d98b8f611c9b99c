/*
 * Steps through a queue of tutorial commands for a card and advances only when the player performs
 * the action the current command points at. ExecuteCardTutorial takes the next command and runs
 * it. The handlers registered in Start then either continue with the queue or end the tutorial
 * through the tutorial Manager. The queue is kept by reference, so commands are consumed from the
 * caller's own queue.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardTutorialExecutor : MonoBehaviour {

    private Queue<TutorialCommand> commands;
    private TutorialCommand current;
    private bool firstExecuteDone;

    void Start() {
        // Successful taps and drops advance the tutorial; wrong taps, failed drops and both
        // card-end results all end it.
        NotificationCenter.Instance.AddObserver(this, OnRightAction, NotificationName.ON_RIGHT_TAP_ACTION);
        NotificationCenter.Instance.AddObserver(this, OnRightAction, NotificationName.ON_SUCCESSFUL_DROP);
        NotificationCenter.Instance.AddObserver(this, OnWrongAction, NotificationName.ON_WRONG_TAP_ACTION);
        NotificationCenter.Instance.AddObserver(this, OnWrongAction, NotificationName.ON_FAILURE_DROP);
        NotificationCenter.Instance.AddObserver(this, OnWrongAction, NotificationName.ON_CARD_SUCCESS);
        NotificationCenter.Instance.AddObserver(this, OnWrongAction, NotificationName.ON_CARD_FAIL);
    }

    /// <summary>
    /// The queue must not be empty, since Queue.Dequeue throws on an empty queue. Only the first
    /// call hides the Manager before its command runs.
    /// </summary>
    public void ExecuteCardTutorial(Queue<TutorialCommand> tutorialCommands) {
        if (!firstExecuteDone) {
            Braredex.Tutorial.Manager.Instance.Hide();
            firstExecuteDone = true;
        }
        current = tutorialCommands.Dequeue();
        commands = tutorialCommands;
        current.DoCommand();
    }

    void OnRightAction(Notification obj) {
        // Ignores right actions until a command has started.
        if (current == null)
            return;
        Braredex.Tutorial.Manager.Instance.Hide();
        // && binds tighter than ||. The tutorial ends if the receiver is not the command's source,
        // or if a destination is set and the sender is not that destination.
        if (current.Source != obj.reciever.gameObject || current.Destination != null && current.Destination != obj.sender.gameObject) {
            Braredex.Tutorial.Manager.Instance.Destroy();
            return;
        }
        // After the last command, current stays set, so later right actions still hide the Manager
        // and are checked against it.
        if (commands.Count != 0)
            ExecuteCardTutorial(commands);
    }

    void OnWrongAction(Notification obj) {
        Braredex.Tutorial.Manager.Instance.Destroy();
    }
}
