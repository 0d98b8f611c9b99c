/*
 * Wraps the Facebook SDK for the game. Init reports completion through a callback, and Initialized
 * and IsLoggedIn expose the current state. Login reports failure through a SocialErrorResult
 * callback, and the rest covers purchase logging, invites and deep links.
 */
using System;

public interface IFacebookPlatform
{
    /// <summary>
    /// This is a settable string held by the platform object, and no other member of this contract
    /// takes or returns it.
    /// </summary>
    string ReferralCode { get; set; }
    /// <summary>
    /// Checks if object is completly initialized
    /// </summary>
    bool Initialized { get; }
    /// <summary>
    /// A flag indicating if we are logged in facebook.
    /// </summary>
    bool IsLoggedIn { get; }
    /// <summary>
    /// Init facebook sdk
    /// </summary>
    void Init(Action onComplete);
    /// <summary>
    /// Mark that purchase complete
    /// </summary>
    /// <param name="productId">Subscription id</param>
    /// <param name="price">Price of this subscription</param>
    /// <param name="priceType">USD, EUR etc</param>
    void SetPurchase(string productId, float price, string priceType = "USD");

    /// <summary>
    /// Unlike SetPurchase, this takes no product id, only an amount and a currency code that
    /// defaults to USD.
    /// </summary>
    void LogPurchase(float price, string priceType = "USD");
    /// <summary>
    /// Login to facebook
    /// </summary>
    void Login(Action onComplete, Action<SocialErrorResult> onError);
    /// <summary>
    /// Logout from facebook
    /// </summary>
    void Logout();
    /// <summary>
    /// Show dialog with invitation dialog
    /// </summary>
    void SendInvites(bool isSecure = true, Action onComplete = null);
    /// <summary>
    /// Gets DEEP LINK from facebook server.
    /// After receiving link - processes the link
    /// </summary>
    void GetDeepLink();
    void ResentInviteIfExists();
}
