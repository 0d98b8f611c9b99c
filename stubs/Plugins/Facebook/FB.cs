// Stands in for the Facebook SDK for Unity (the parts the partial copy in Assets/src/Facebook lacks): nobody is signed in; login and invites answer cancelled.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Facebook.Unity
{
    public class AccessToken
    {
    }

    public interface IFacebook
    {
    }

    public interface IFacebookCallbackHandler
    {
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return false; } }

        public static void Init(Action onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogPurchase(float logPurchase, string currency)
        {
            Debug.Log("FB: purchase " + logPurchase + " " + currency);
        }

        // The result is the project's ILoginResult (declared after this assembly), so it reaches the callback as object.
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<object> callback)
        {
            Debug.Log("FB: login cancelled");
            Cancel(callback, "ILoginResult");
        }

        public static void LogOut()
        {
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl, Delegate callback)
            {
                Debug.Log("FB: invite cancelled");
                Cancel(callback, "IAppInviteResult");
            }

            public static void FetchDeferredAppLinkData(Delegate callback)
            {
                Cancel(callback, "IAppLinkResult");
            }
        }

        // Calls back with the project's result interface answering Cancelled = true and null elsewhere.
        private static void Cancel(Delegate callback, string resultInterface)
        {
            if (callback == null) return;
            var type = Type.GetType("Facebook.Unity." + resultInterface + ", Assembly-CSharp");
            callback.DynamicInvoke(DispatchProxy.Create(type, typeof(CancelledResult)));
        }

        public class CancelledResult : DispatchProxy
        {
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                return targetMethod.Name == "get_Cancelled" ? (object)true : null;
            }
        }
    }
}
