/*
 * Runs an endless automated play loop once the map exists. It opens the most recent level through
 * an app link, then alternates forced card failures and successes until the level closes, and
 * repeats. It reads LevelLogic's private state machine by reflection to wait until a state change
 * is allowed.
 */
using Braredex.AppServer;
using System.Reflection;
using System.Collections;
using UnityEngine;
using KopiLua;
using System;
using System.Collections.Generic;

public class Tester : MonoBehaviour
{
	private void Start()
	{
		// Keeps this object, and its coroutine, alive across scene loads.
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
		StartCoroutine(Test());
	}

	private IEnumerator Test()
	{
		while (MapLogic.Instance == null)
		{
			yield return null;
		}
		yield return new WaitForSeconds(3);
        while (true)
        {
            AppServer.ProcessLink("app:/level?open=_last&chapter=_recent", true);
            yield return new WaitForSeconds(3);
            while (LevelLogic.Instance == null)
            {
                yield return null;
            }
            // The private field is looked up by name on each pass, since a new LevelLogic instance
            // exists per level.
            var field = typeof(LevelLogic).GetField("changeLevelStatesMachine", BindingFlags.NonPublic | BindingFlags.Instance);
            ChangeLevelStateMachine statesMachine = (ChangeLevelStateMachine)field.GetValue(LevelLogic.Instance);
            while (LevelLogic.Instance != null)
            {
                LevelLogic.Instance.PreAutoCardFail(new CardSimpleSuccessAlgorithmFailAlways());
                yield return new WaitForSeconds(2f);
                while (!statesMachine.canChange)
                {
                    yield return null;
                }
                LevelLogic.Instance.PreAutoCardSuccess(new CardSimpleSuccessAlgorithm());
                yield return new WaitForSeconds(2f);
                // Also stops waiting once the final screen is reached.
                while (!statesMachine.canChange && statesMachine.CurrentState != LevelState.FinalScreen)
                {
                    yield return null;
                }
            }
            yield return new WaitForSeconds(3);
        }
	}
}
