/*
 * A mobile-only extension of the SDK interface that adds a share dialog mode, app invites and a
 * deferred app link fetch, each reporting through a typed callback.
 */
using System;
using Facebook.Unity;
namespace Facebook.Unity.Mobile
{
    internal interface IMobileFacebook : IFacebook
    {
        ShareDialogMode ShareDialogMode { get; set; }

        void AppInvite(
            Uri appLinkUrl,
            Uri previewImageUrl,
            FacebookDelegate<IAppInviteResult> callback);

        void FetchDeferredAppLink(FacebookDelegate<IAppLinkResult> callback);
    }
}
