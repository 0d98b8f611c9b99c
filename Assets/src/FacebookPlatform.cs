/*
 * Wraps the Facebook Unity SDK for initialization, login, logout, purchase logging, app invites
 * and deferred deep links. Inside the Unity editor most calls return early or report success
 * without touching the SDK. When the SDK is not yet initialized, most operations hand their work
 * to FacebookMono.WaitUntilInit and then call FB.Init with an empty callback. Two referral values
 * are kept in PlayerPrefs: the player's own referral code, and a referrer code from a deep link
 * that the server has not yet confirmed. ResentInviteIfExists resends that second value later.
 */
using Facebook.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FacebookPlatform : IFacebookPlatform
{
    /// <summary>
    /// Reuses the cached component, otherwise looks for one in the scene, and creates a new
    /// GameObject only if none exists. Unity's overloaded null check makes a destroyed cached
    /// component compare equal to null, so it is looked up again.
    /// </summary>
    private FacebookMono FacebookMono
    {
        get
        {
            if (facebookMono == null)
            {
                facebookMono = UnityEngine.Object.FindObjectOfType<FacebookMono>();
            }

            if (facebookMono == null)
            {
                facebookMono = new GameObject("FacebookMono").AddComponent<FacebookMono>();
            }

            return facebookMono;
        }
    }

    const string REFERRAL_CODE_KEY = "referralCode";

    /// <summary>
    /// In the editor this is always true, so callers never wait on the SDK there.
    /// </summary>
    public bool Initialized
    {
        get
        {
            if (Application.isEditor)
            {
                return true;
            }
            return FB.IsInitialized;
        }
    }

    /// <summary>
    /// In the editor the answer comes from isLogined, which Login sets and Logout clears.
    /// </summary>
    public bool IsLoggedIn
    {
        get
        {
            if (Application.isEditor)
            {
                return isLogined;
            }
            return FB.IsLoggedIn;
        }
    }

    /// <summary>
    /// The getter loads from PlayerPrefs only while the field is empty. The setter writes through
    /// to PlayerPrefs on every assignment, so the value survives restarts.
    /// </summary>
    public string ReferralCode
    {
        get
        {
            if (string.IsNullOrEmpty(referralCode) && PlayerPrefs.HasKey(REFERRAL_CODE_KEY))
            {
                referralCode = PlayerPrefs.GetString(REFERRAL_CODE_KEY);
            }
            return referralCode;
        }
        set
        {
            referralCode = value;
            PlayerPrefs.SetString(REFERRAL_CODE_KEY, referralCode);
        }
    }

    /// <summary>
    /// Holds a referrer code from a deep link until the server reports it as received.
    /// </summary>
    private const string REFFERAL_CODE_FROM_INVITE_KEY = "refCodeFromInvite";

    /// <summary>
    /// Static, so every FacebookPlatform instance shares one FacebookMono.
    /// </summary>
    private static FacebookMono facebookMono = null;

    /// <summary>
    /// SetPurchase appends to this list; nothing else in this class reads it.
    /// </summary>
    private List<PurchaseData> purchaseDatas = new List<PurchaseData>();
    private string referralCode = string.Empty;
    private bool isLogined;
    private int invitesCount;

    /// <summary>
    /// In the editor, or when the SDK is already up, onComplete runs synchronously before Init
    /// returns.
    /// </summary>
    public void Init(Action onComplete)
    {
        if (Application.isEditor)
        {
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }

        if (FB.IsInitialized)
        {
            Debug.Log("FacebookPlatform: already initialized...");

            if (onComplete != null)
                onComplete();
            return;
        }

        Debug.Log("FacebookPlatform: initialization...");

        // Both FacebookMono's wait and FB.Init's callback may try to finish. The flag lets
        // whichever comes first call onComplete and makes the other do nothing, so onComplete runs
        // at most once.
        bool completed = false;
        FacebookMono.WaitUntilInit(() =>
        {
            if (completed)
                return;
            completed = true;

            if (onComplete != null)
                onComplete();
        });
        FB.Init(() =>
        {
            Debug.Log("FacebookPlatform: initialized!");

            if (onComplete != null && !completed)
            {
                completed = true;
                onComplete();
            }
        });
    }

    /// <summary>
    /// Only records the purchase in memory; nothing is sent to Facebook.
    /// </summary>
    public void SetPurchase(string productId, float price, string priceType = "USD")
    {
        purchaseDatas.Add(new PurchaseData() { ProductId = productId, Price = price, PriceType = priceType });
    }

    public void LogPurchase(float price, string priceType = "USD")
    {
        if (UnityEngine.Application.isEditor)
        {
            return;
        }

        if (FB.IsInitialized)
        {
            FB.LogPurchase(price, priceType);
        }
        else
        {
            // The purchase event is queued on FacebookMono, and FB.Init is started so that
            // initialization actually begins.
            FacebookMono.WaitUntilInit(() => { FB.LogPurchase(price, priceType); });
            FB.Init(() => { });
        }
    }

    /// <summary>
    /// All work runs inside the secure modal's callback. It requests public_profile and email read
    /// permissions. On success it waits through FacebookMono.WaitUntilLogin before calling
    /// onComplete; on cancellation or error it reports to onError.
    /// </summary>
    public void Login(System.Action onComplete, System.Action<SocialErrorResult> onError)
    {
        ModalManager.Instance.ShowSecureModal(() =>
        {
            if (Application.isEditor)
            {
                isLogined = true;

                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }

            if (FB.IsLoggedIn)
            {
                Debug.Log("FacebookPlatform: already logined!");

                if (onComplete != null)
                {
                    onComplete();
                }
            }
            else
            {
                Debug.Log("FacebookPlatform: try login...");

                if (!FB.IsInitialized)
                {
                    // Same login request as the initialized branch, deferred until FacebookMono
                    // sees the SDK initialized.
                    FacebookMono.WaitUntilInit(() =>
                    {
                        var perms = new List<string>() { "public_profile", "email" };
                        FB.LogInWithReadPermissions(perms, loginResult =>
                        {
                            var result = (ILoginResult)loginResult;
                            // Cancellation is checked first, so a cancelled result reports "Login
                            // cancelled" even when Error is also set.
                            if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                                SendError(result.Cancelled ? "Login cancelled" : result.Error, onError);
                            else
                                FacebookMono.WaitUntilLogin(onComplete);
                        });
                    });

                    FB.Init(() => { });
                }
                else
                {
                    var perms1 = new List<string>() { "public_profile", "email" };
                    FB.LogInWithReadPermissions(perms1, loginResult =>
                    {
                        var result = (ILoginResult)loginResult;
                        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                            SendError(result.Cancelled ? "Login cancelled" : result.Error, onError);
                        else
                            FacebookMono.WaitUntilLogin(onComplete);
                    });
                }
            }
        });
    }

    /// <summary>
    /// Also gated by the secure modal. In the editor it only clears isLogined, so IsLoggedIn turns
    /// false there.
    /// </summary>
    public void Logout()
    {
        ModalManager.Instance.ShowSecureModal(() =>
        {
            if (Application.isEditor)
            {
                isLogined = false;
                return;
            }

            FB.LogOut();

            Debug.Log("FacebookPlatform: logout.");
        });
    }

    /// <summary>
    /// With isSecure the send is wrapped in the secure modal, otherwise it runs at once. Outside
    /// the editor onComplete is not called by this method.
    /// </summary>
    public void SendInvites(bool isSecure = true, Action onComplete = null)
    {
        Action sendAction = () =>
        {
            if (Application.isEditor)
            {
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }

            // Falls back to the device id when no referral code is stored, so the invite link
            // always carries an identifier.
            string refCode = ReferralCode;
            if (string.IsNullOrEmpty(refCode))
            {
                refCode = GameModel.SettingsWrapper.DeviceId;
            }

            if (FB.IsInitialized)
            {
                FacebookDelegate<IAppInviteResult> invitesCallback = OnInvitesSend;
                FB.Mobile.AppInvite(
                    new System.Uri("https://referrals.example/purchase/referral/" + refCode + "/topic/" + GameModel.SettingsWrapper.App.Topic),
                    null,
                    invitesCallback
                );
            }
            else
            {
                FacebookMono.WaitUntilInit(() =>
                {
                    FacebookDelegate<IAppInviteResult> invitesCallback = OnInvitesSend;
                    FB.Mobile.AppInvite(
                        new System.Uri("https://referrals.example/purchase/referral/" + refCode + "/topic/" + GameModel.SettingsWrapper.App.Topic),
                        null,
                        invitesCallback
                    );
                });

                FB.Init(() => { });
            }
        };

        if (isSecure)
        {
            ModalManager.Instance.ShowSecureModal(sendAction);
        }
        else
        {
            sendAction();
        }
    }

    /// <summary>
    /// Receives the invite result; the body does nothing with it.
    /// </summary>
    private void OnInvitesSend(IResult result)
    {
    }

    /// <summary>
    /// Asks the SDK for deferred app-link data; OnDeepLinkReceived processes the answer.
    /// </summary>
    public void GetDeepLink()
    {
        if (UnityEngine.Application.isEditor)
        {
            return;
        }

        if (FB.IsInitialized)
        {
            FB.Mobile.FetchDeferredAppLinkData(OnDeepLinkReceived);
        }
        else
        {
            FacebookMono.WaitUntilInit(() =>
            {
                FB.Mobile.FetchDeferredAppLinkData(OnDeepLinkReceived);
            });

            FB.Init(() => { });
        }
    }

    /// <summary>
    /// Extracts a referrer code from the link's target URL and stops if there is none. If the
    /// server reports the code was not received, the code is saved under
    /// REFFERAL_CODE_FROM_INVITE_KEY so ResentInviteIfExists can retry it.
    /// </summary>
    private void OnDeepLinkReceived(IAppLinkResult result)
    {
        string referrer = Utils.GetReferralCode(result.TargetUrl);
        if (string.IsNullOrEmpty(referrer))
        {
            return;
        }

        Holder.Network.SendRefferalCode((bool onreceived) =>
        {
            if (!onreceived)
            {
                PlayerPrefs.SetString(REFFERAL_CODE_FROM_INVITE_KEY, referrer);
            }
        }, referrer);
    }

    /// <summary>
    /// When the SDK is initialized, any stored code is sent immediately. Otherwise the send is
    /// queued on FacebookMono, but FB.Init is started only when a stored code exists.
    /// </summary>
    public void ResentInviteIfExists()
    {
        if (UnityEngine.Application.isEditor)
        {
            return;
        }

        if (!FB.IsInitialized)
        {
            FacebookMono.WaitUntilInit(() =>
            {
                if (SendExistingInvite())
                {
                    return;
                }
            });

            if (string.IsNullOrEmpty(PlayerPrefs.GetString(REFFERAL_CODE_FROM_INVITE_KEY, string.Empty)))
            {
                return;
            }

            FB.Init(() => { });
        }
        else
        {
            SendExistingInvite();
        }
    }

    /// <summary>
    /// Returns true when no code is stored and false after starting a send. The key is deleted only
    /// when the server confirms, so a failed send keeps the code for the next attempt.
    /// </summary>
    private static bool SendExistingInvite()
    {
        string referrer = PlayerPrefs.GetString(REFFERAL_CODE_FROM_INVITE_KEY, string.Empty);
        if (string.IsNullOrEmpty(referrer))
        {
            return true;
        }

        Holder.Network.SendRefferalCode((onreceived) =>
        {
            if (onreceived)
            {
                PlayerPrefs.DeleteKey(REFFERAL_CODE_FROM_INVITE_KEY);
            }

        }, referrer);
        return false;
    }

    /// <summary>
    /// Does nothing when no error callback was supplied.
    /// </summary>
    private void SendError(string message, Action<SocialErrorResult> onError)
    {
        if (onError != null)
            onError(new SocialErrorResult(message));
    }

    private class PurchaseData
    {
        public string ProductId;
        public float Price;
        public string PriceType;
    }
}

/// <summary>
/// Carries the text passed to Login's onError; Reason is set only by the constructor.
/// </summary>
public class SocialErrorResult
{
    public string Reason { get; private set; }

    public SocialErrorResult(string reason)
    {
        this.Reason = reason;
    }
}
