/*
 * Runs coroutines that check the Facebook SDK's FB.IsLoggedIn or FB.IsInitialized once per frame
 * and call onComplete after the flag turns true. There is no timeout, and Unity stops these
 * coroutines if this component's GameObject is disabled or destroyed, in which case onComplete
 * never runs.
 */
using System;
using System.Collections;
using UnityEngine;
using Facebook.Unity;

public class FacebookMono : MonoBehaviour
{
    public void WaitUntilLogin(Action onComplete)
    {
        StartCoroutine(TempFBLoginPoll(onComplete));
    }
    
    public void WaitUntilInit(Action onComplete)
    {
        StartCoroutine(TempFBInitPoll(onComplete));
    }

    IEnumerator TempFBLoginPoll(Action onComplete)
    {
        while(true)
        {
            if(FB.IsLoggedIn)
                break;
            yield return null;
        }
        
        if(onComplete != null)
            onComplete();
    }
    
    IEnumerator TempFBInitPoll(Action onComplete)
    {
        while(true)
        {
            if(FB.IsInitialized)
                break;
            yield return null;
        }
        
        if(onComplete != null)
            onComplete();
    }
}
