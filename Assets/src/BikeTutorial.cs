/*
 * Runs a two-step steering tutorial for the bike minigame: a hand slides across the screen to show
 * which lane to take, and the game stays paused until the player gets there. Init builds a stack
 * of moves and subscribes to turn, pause, resume, level-start, card-change and fuel-answer events.
 * ProcessTutorial pops a move, then WaitForSecondsAndStartNextMove waits until the fuel manager's
 * KM reaches that move's delay, and ContinueTutorial starts the hand animation. OnTurnMade hides
 * the hand once the needed lane is reached. CorrectMove, raised by BikeFuelManager.correctAnswer,
 * marks the move done and loops back into ProcessTutorial, which ends everything through
 * TurnOffTutorial once no moves are left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// паттерн для определения, что сделали верный ход (сделали ход в нужном направлении)
public class HandMovementDirection
{
	/// <summary>
	/// a and b are the start and end of the hand's slide. correctMove is the lane the player must
	/// reach. delay is compared against BikeFuelManager.Instance.KM, not against time.
	/// </summary>
	public Vector3 a, b;
	public BikePlayerMovement.PositionsOnRoad correctMove;
	public float delay;
}

public class BikeTutorial : MonoBehaviour
{
	/// <summary>
	/// World positions for the hand, 155 units either side of centre at z -4.
	/// </summary>
	private readonly Vector3 rightPosition = new Vector3(155, 0, -4);
	private readonly Vector3 centerPosition = new Vector3(0, 0, -4);
	private readonly Vector3 leftPosition = new Vector3(-155, 0, -4);

    private const float HandMovementSpeed = 250f;

    private bool CorrectMoveMade { get; set; }

    private GameObject hand;
	
	private BikePlayerMovement.PositionsOnRoad neededMove;

	private HandMovementDirection currentMove;

	private bool pausedTutorial = false;

	/// <summary>
	/// Used as a stack: Init pushes the Right move first, so Pop yields the Left move (delay 0.35)
	/// first and the Right move (delay 0.5) second.
	/// </summary>
	private Stack<HandMovementDirection> tutorialMovesQueue;

	public void Init(LevelFactory levelFactory)
	{
		var obj = levelFactory.GetObject(BikeStringNames.TUTORIAL_HAND);
		obj.SetState("default", WrapMode.Loop, false, true);
		hand = obj.gameObject;
        hand.SetActive(false);

		tutorialMovesQueue = new Stack<HandMovementDirection>();
		tutorialMovesQueue.Push(new HandMovementDirection { a = leftPosition, b = rightPosition, correctMove = BikePlayerMovement.PositionsOnRoad.Right, delay = 0.5f });/*по перевернутому шаблону записаны шаги,
																																												  т.к. в Pop() итерируется*/
		tutorialMovesQueue.Push(new HandMovementDirection { a = rightPosition, b = leftPosition, correctMove = BikePlayerMovement.PositionsOnRoad.Left, delay = 0.35f });
		BikePlayerMovement.turnMade += OnTurnMade;
		NotificationCenter.Instance.AddObserver(this, Resume, NotificationName.ON_CARD_RESUME);
		NotificationCenter.Instance.AddObserver(this, Pause, NotificationName.ON_CARD_PAUSE);
        NotificationCenter.Instance.AddObserver(this, StartTutorial, NotificationName.ON_LEVEL_STARTED);

	    // Removing the handler before adding it keeps a repeated Init from attaching
	    // ReloadComplete twice.
	    LevelLogic.Instance.onCardChanged -= ReloadComplete;
	    LevelLogic.Instance.onCardChanged += ReloadComplete;

        BikeFuelManager.Instance.correctAnswer += CorrectMove;
	}

    private void ReloadComplete(bool isTutorialNeeded)
    {
		// Unsubscribes itself, so only the first card change after Init restarts the tutorial.
		LevelLogic.Instance.onCardChanged -= ReloadComplete;

        StartTutorial(null);
    }

    private void OnDestroy()
    {
        TurnOffTutorial();
    }

	void Pause(Notification obj)
	{
		if (!BikeLogic.Instance.IsTutorialOn)
		{
			return;
		}
		pausedTutorial = true;
		if (currentMove != null)
		{
			// Pushing the unfinished move back makes the next ProcessTutorial pop it again instead
			// of skipping it.
			tutorialMovesQueue.Push(currentMove);
		}
		StopAllCoroutines();
		hand.SetActive(false);
	}

	void Resume(Notification obj)
	{
		if (!BikeLogic.Instance.IsTutorialOn)
		{
			return;
		}
		if (!pausedTutorial)
		{
			return;
		}
		// Re-enters with afterPause false, so the popped move goes through the KM wait again
		// before the hand shows.
		ProcessTutorial();
		
	}

    private void StartTutorial(Notification obj)
    {
        if (BikeLogic.Instance == null)
        {
            TurnOffTutorial();
            return;
        }
        ProcessTutorial();
    }

    void ProcessTutorial(bool afterPause = false)
	{
		// Checked first so that a finished tutorial cleans up before the other guards return.
		if (CheckTutorialEnd())
		{
			return;
		}
        
		if (!BikeLogic.Instance.IsTutorialOn)
		{
			return;
		}
        
		if (hand == null)
		{
			return;
		}
        
		if (tutorialMovesQueue == null)
		{
			return;
		}
        
		BikeLogic.Instance.IsPaused = false;
        
		currentMove = tutorialMovesQueue.Pop();
		neededMove = currentMove.correctMove;//направление, в котором нужно сделать ход
        
		if (!afterPause)
		{
			StartCoroutine(WaitForSecondsAndStartNextMove(currentMove.delay));
		}
		else
		{
			ContinueTutorial();
		}
	}

	/// <summary>
	/// Returns true only when the stack is null or empty and CorrectMoveMade is set. For example,
	/// after the second pop, the next CorrectMove sets the flag, and its ProcessTutorial call ends
	/// the tutorial here.
	/// </summary>
	bool CheckTutorialEnd()
	{
		if (tutorialMovesQueue != null
			&&
			(tutorialMovesQueue.Count != 0))
		{
			return false;
		}

        if (!CorrectMoveMade)
        {
            return false;
        }

        BikeLogic.Instance.IsTutorialOn = false;
		TurnOffTutorial();
        return true;
    }

    

    void TurnOffTutorial()
    {
        if (hand != null  // если завершили обучение в момент работы руки обучения, прячем руку
            &&
			(hand.activeSelf == true))
        {
			hand.SetActive(false);
        }
	    StopAllCoroutines();
        // With the stack null, later ProcessTutorial calls stop at the guards instead of popping.
        tutorialMovesQueue = null;
        BikePlayerMovement.turnMade -= OnTurnMade; 
		NotificationCenter.Instance.RemoveObserver(this, NotificationName.ON_CARD_RESUME);
		NotificationCenter.Instance.RemoveObserver(this, NotificationName.ON_CARD_PAUSE);
        NotificationCenter.Instance.RemoveObserver(this, NotificationName.ON_LEVEL_STARTED);
	    LevelLogic.Instance.onCardChanged -= ReloadComplete;
        BikeFuelManager.Instance.correctAnswer -= CorrectMove;
    }

	void ContinueTutorial()
	{
        StopAllCoroutines();
		// If the bike is already in the needed lane, no hand is shown, and progress waits for
		// CorrectMove.
		if (BikePlayerMovement.Instance.CurrentPositionOnRoad == neededMove)
		{
			return; // уже сделан, выделять его не нужно
		}
		hand.SetActive(true);
        BikeLogic.Instance.view.BikeEffectsPlayer.Pause();
        StartCoroutine(ShowHandAndWaitTillMove( currentMove ));
    }


    IEnumerator WaitForSecondsAndStartNextMove(float amount)
	{
		while (BikeFuelManager.Instance.KM < amount) // ждем, чтобы дойти до поворота
		{
			yield return null;
		}

	    ContinueTutorial();
	}

	IEnumerator ShowHandAndWaitTillMove(HandMovementDirection direction)
	{
		BikeLogic.Instance.IsPaused = true;
	    CorrectMoveMade = false;
        hand.transform.position = direction.a;
		while (!CorrectMoveMade)
		{
			// Fraction of the a-to-b path covered each frame, computed once per sweep. For the
			// 310-unit left-right span at smoothDeltaTime 0.02, step = 250/310*0.02 ≈ 0.016, so
			// one sweep takes about 62 frames. Lerp clamps t, so overshooting 1 ends the sweep at
			// b.
			float step = HandMovementSpeed / (direction.a - direction.b).magnitude * Time.smoothDeltaTime;
			float t = 0f;
			while (t <= 1f)
			{
				t += step;
				hand.transform.position = Vector3.Lerp(direction.a, direction.b, t);
				if (BikePlayerMovement.Instance.CurrentPositionOnRoad == neededMove)
				{
					// Runs every frame while the bike is in the needed lane. The loop itself only
					// ends once CorrectMove sets CorrectMoveMade.
					OnTurnMade(neededMove);
				}
				yield return null;
			}
			hand.transform.position = direction.a;
			yield return null;
		}
	}

	public void OnTurnMade(BikePlayerMovement.PositionsOnRoad e)
	{
		if (e != neededMove)
		{
			return;
		}
        // IsBusy stays set until CorrectMove clears it.
        BikePlayerMovement.IsBusy = true;
        if (!CorrectMoveMade && hand.activeSelf)
        {
            hand.SetActive(false);
			BikeLogic.Instance.IsPaused = false;
		}
		// нужно убедиться, что пользователь перешел в нужном направлении
	}

    /// <summary>
    /// Subscribed to BikeFuelManager.correctAnswer. The argument is ignored, so every invocation
    /// counts as a correct move and advances the tutorial.
    /// </summary>
    void CorrectMove(bool isCorrect = true)
    {
        BikePlayerMovement.IsBusy = false;
        BikeLogic.Instance.IsPaused = false;
        if (hand != null)
        {
        	hand.SetActive(false);
        }
        CorrectMoveMade = true;
        BikeLogic.Instance.view.BikeEffectsPlayer.Unpause();
        ProcessTutorial();
    }
}
