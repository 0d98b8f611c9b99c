/*
 * IFacebookPlatform that does nothing: it always reports not initialized and not logged in. Init
 * and Login never call their callbacks, so code waiting on them never continues.
 */
using System;

public class FacebookDummy : IFacebookPlatform {
    public string ReferralCode {get; set;}
    public bool Initialized {
        get {return false; }
    }
    public bool IsLoggedIn {
        get { return false; }
    }
    public int InvitesCount {
        get; set;
    }    
    public void Init(Action onComplete) {}
    public void SetPurchase(string productId, float price, string priceType = "USD") {}
    public void LogPurchase(float price, string priceType = "USD") {}
    public void Login(Action onComplete, Action<SocialErrorResult> onError) {}
    public void Logout() {}
    public void SendInvites(bool isSecure = true, Action onComplete = null) {}
    public void GetDeepLink() {}
    public void ResentInviteIfExists() {}
}
