/*
 * An action that plays each character's onceState one time, waits for that label's duration, then
 * switches to its loopedState and reports done once every character has settled. Each character's
 * delay field is the state marker: -1 means not started, a positive value is the countdown left,
 * and -2 means settled. Motor loop sounds stop when a once state starts. The matching loop sound
 * starts when weldanoStates entry 1 or 3 begins looping.
 */
using Velnezo.StandAloneGames.MainLogic;
using System.Collections.Generic;
using Velnezo.StandAloneGames;
using UnityEngine;
using System;

//------------------------------------------------------------------------------------------------------------------

public class MRGUIChangeCharacterState : Match3IAction
{
    public static MRGUIChangeCharacterState Instance;

    bool isDone = false;
    MRGui gui;
    MRSettings settings;
    StandAloneSoundPlayerComponent soundPlayer;

    public List<MRGUICharacter> characters;

    /// <summary>
    /// Only the first live instance becomes Instance, and OnFinish clears it again. The list holds
    /// only the gui's weldano.
    /// </summary>
    public MRGUIChangeCharacterState()
    {
        if(Instance == null)
            Instance = this;

        gui = MRGameManager.Instance.gui;
        settings = gui.settings;
        soundPlayer = gui.gameManager.soundPlayer;

        characters = new List<MRGUICharacter>{gui.weldano};
    }

    public void OnStart()
    {
    }

    void SetState(int ind, string state, WrapMode mode)
    {
        characters[ind].SetState(state, mode, false, true);
    }

    void OnFirstUpdate(int ind)
    {
        var character = characters[ind];
        var state = characters[ind].onceState;
        SetState(ind, state, WrapMode.Once);

        // The countdown starts from the once label's length, for example 1.5 seconds, which Update
        // then drains by Time.deltaTime.
        character.delay = characters.Count <= 0 ? 0f : character.GetCurrentLabelDuration();

        if(gui.cashedMotorLoopSound != null)     
            soundPlayer.StopPlaying(gui.cashedMotorLoopSound);

        if(gui.cashedMotorSpeedyLoopSound != null)     
            soundPlayer.StopPlaying(gui.cashedMotorSpeedyLoopSound);

        // Sounds are skipped for an empty state, but the motor loops above are already stopped by
        // then.
        if(string.IsNullOrEmpty(state))
            return;

        if(state == settings.weldanoStates[0])
        {    
            soundPlayer.Play(MRSettings.Sounds.WeldanoCarStart.ToString(), false);
        }
        else if (state == settings.weldanoStates[5])
        {    
            soundPlayer.Play(MRSettings.Sounds.CarShutDown.ToString(), false);
        }
        else if(state == settings.weldanoStates[2])
        {    
            soundPlayer.Play(MRSettings.Sounds.CarSpeedUp.ToString(), false);
        }
        else if(state == settings.weldanoStates[4])
        {    
            soundPlayer.Play(MRSettings.Sounds.CarSpeedSlowDown.ToString(), false);
        }
    }

    public void Update()
    {
        bool lastUpd = true;

        // lastUpd stays true only when every character already held -2 at the start of this pass,
        // so finishing comes one Update after the last character settles.
        for(int i=characters.Count-1; i>=0; i--)
        {
            if(characters[i].delay == -1f)
            {
                OnFirstUpdate(i);
                lastUpd = false;
            }
            else
            {
                var character = characters[i];

                if(character.delay != -2f)
                {
                    lastUpd = false;
                    character.delay -= Time.deltaTime;

                    if(character.delay <= 0f)
                    {
                        // With no looped state the character keeps its once animation and is only
                        // marked settled.
                        if(character.loopedState != string.Empty)
                        {
                            SetState(i, character.loopedState, WrapMode.Loop);

                            // motor sound
                            if(character.loopedState == settings.weldanoStates[1] && gui.cashedMotorLoopSound != null)     
                                soundPlayer.Play(gui.cashedMotorLoopSound, true);
                            else if(character.loopedState == settings.weldanoStates[3] && gui.cashedMotorSpeedyLoopSound != null)     
                                soundPlayer.Play(gui.cashedMotorSpeedyLoopSound, true);
                            
                        }
                        character.delay = -2f;
                    }
                }
            }
        }

        if(lastUpd)
        {
            OnFinish();
        }
    }

    public bool IsDone()
    {
        return this.isDone;
    }

    public void OnFinish()
    {
        Instance = null;
        isDone = true;
    }
}
