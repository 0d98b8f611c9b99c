/*
 * A MonoBehaviour HTTP client built on the legacy WWW class, where each public method only starts
 * a coroutine and reports back through a callback. A dispatch posts the current A/B test state and
 * gets back a DispatchJsonObject. That result then updates the content version, unlocked levels,
 * links, content tags and messages, and it is cached to storage. The class also posts referral
 * codes, sends and refreshes purchases, downloads content JSON and files for the content updater,
 * and loads images. Dispatch and referral first check GlobalNetworkState, and a failed dispatch
 * sets that shared state back to no network.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Braredex.Localization;
using Braredex.Network.ContentUpdater;
using Newtonsoft.Json;
using System.Text;

namespace Braredex.Network
{
	public class Net : MonoBehaviour, IContentLoader
	{

		/// <summary>
		/// The type picks the dispatch URL through LinksUtils, and its lower-cased name is the
		/// parameter of the ON_DISPATCH notification.
		/// </summary>
		public enum DispatchType
		{
			Regular		= 0,
			Initial		= 1,
			Start		= 2,
			Offline		= 3
		}

		/// <summary>
		/// Dispatches requested by the content updater are always of the Regular type.
		/// </summary>
		void IContentLoader.SendContentDispatch(Action<DispatchJsonObject> onReceived)
		{
            SendDispatch(DispatchType.Regular, onReceived);
        }

		void IContentLoader.DownloadContentJson(ContentItem transaction, Action<WWW> onJsonReceived)
		{
			StartCoroutine(cor_DownloadContentJson(transaction.uri, onJsonReceived));
		}

		void IContentLoader.DownloadContentFiles(List<FileObject> files, Action<bool> onFilesDownloaded)
		{
			StartCoroutine(cor_DownloadContentFiles(files, onFilesDownloaded));
		}

		public void SendFirstDispatch(Action<DispatchJsonObject> onReceived, bool isInitial = false)
		{
			// isInitial true sends Initial, and false sends Start.
			DispatchType type = isInitial ? DispatchType.Initial : DispatchType.Start;
            SendDispatch(type, onReceived);
        }

        public void SendDispatch(DispatchType dispatchType, Action<DispatchJsonObject> onReceived)
		{
			StartCoroutine(cor_SendDispatch (dispatchType, onReceived));
		}

        public void SendRefferalCode(Action<bool> onReceived, string referralCode)
        {
            StartCoroutine(cor_SendRefferalCode(onReceived,referralCode));
        }

        private IEnumerator cor_SendRefferalCode(Action<bool> onReceived, string referralCode)
        {
            // When offline the callback gets false and no request is made.
            if (!GlobalNetworkState.CanUseInternet)
            {
                onReceived(false);
                yield break;
            }
            string url = LinksUtils.GetRefferalCodeUrl(referralCode);
            if (string.IsNullOrEmpty(url))
            {
                onReceived(false);
                yield break;
            }
            WWWForm form = new WWWForm();
            form.AddField("referral", referralCode);
            WWW www = new WWW(url, form);
            yield return www;
            // Every response header is logged, one per line.
            foreach (var VARIABLE in www.responseHeaders)
            {
                Debug.Log(VARIABLE.Key + ' ' + VARIABLE.Value);
            }
            // Success only means there was no transport error; the response body is not inspected.
            if (www.error != null)
            {
                Debug.Log(www.error + ' ' + www.text);
                onReceived(false);
            }
            else
            {
                onReceived(true);
            }
            www.Dispose();
        }

        private IEnumerator cor_SendDispatch(DispatchType dispatchType, Action<DispatchJsonObject> onReceived)
		{
            if (!GlobalNetworkState.CanUseInternet)
            {

                onReceived(null);
                yield break;
            }

			string url = LinksUtils.GetDispatchUrl(dispatchType);


			WWW www = null;

            // The body is the JSON object {"abTest": ...}, holding the A/B tests formatted for the
            // current language.
            var abTests = GameModel.ABTestManager.GetFormattedABTests(Braredex.Localization.Localization.CurrentLanguage);

            var postDict = new Dictionary<string, object>{
                { "abTest", abTests },
            };
            byte[] postData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(postDict));
            var headers = new Dictionary<string, string>{
                { "Content-Type", "application/json; charset=utf-8" },
            };

            www = new WWW(url, postData, headers);

            www.threadPriority = ThreadPriority.High;


			yield return www;

            // A response that is not valid JSON is handled the same way as a network error.
            if (www.error != null || !Utils.IsValidJson(www.text))
			{


                if (www.error != null)
                {
                    Debug.LogWarningStatistics(www.error);
                }
                // This sets the shared state to NoNetwork. Later dispatches and referral sends
                // then return at once until CheckState sees a connection again, for example when
                // the app resumes.
                GlobalNetworkState.CancelLoadingOnError();
                onReceived(null);
            }
			else 
			{

                DispatchJsonObject dispatchObj = JsonConvert.DeserializeObject<DispatchJsonObject>(www.text);



                // Example with a current version of 5: a server value of 7 sets Prev to 5 and
                // Current to 7, and 3 changes nothing. A value of 0 is taken as a reset, giving
                // Prev 5 and Current 0. A value of 0 while Current is already 0 changes nothing.
                var newContentVer = Convert.ToInt32(dispatchObj.contentVersion);

                if ((newContentVer == 0 && GameModel.ContentVersion.Current != 0) ||
                    newContentVer > GameModel.ContentVersion.Current)
                {
                    GameModel.ContentVersion.Prev = GameModel.ContentVersion.Current;
                    GameModel.ContentVersion.Current = newContentVer;
                }

                if (dispatchObj.unlock != null)
                {
                    foreach (string str in dispatchObj.unlock)
                    {
                        GameModel.Player.UnlockLevelsManual(str);
                    }
                }
                // ON_DISPATCH is posted whether or not a callback was passed.
                NotificationCenter.Instance.PostNotification(this, NotificationName.ON_DISPATCH, 
                                                             NotificationCenterHelper.GetDispatchParams(dispatchType.ToString().ToLower()));



                // Report settings, links, content tags, messages and the cached dispatch file are
                // only applied when a callback was passed.
                if (onReceived != null)
                {
                    NotificationCenter.Instance.PostNotification(this, NotificationName.ON_REPORT_SETTING_RECIEVED, new NotificationArgsReportSettings("Net", dispatchObj.reportSettings));

                    LinksUtils.ConfigurateLinks(dispatchObj);
					GameModel.Map.contentTags = dispatchObj.contentTags;

					GameModel.Player.AddMessages(dispatchObj.messages);

					uint unixTimestamp = Utils.GetTimestamp();
					// The raw response is cached per language and resolution, as
					// jsons/dispatch-<language>-<resolution>, stamped with the current time.
					FileObject dispatchFileObj = new FileObject
					{
						id = "dispatch",
						type = "json",
						path = "jsons/dispatch-"+Braredex.Localization.Localization.CurrentLanguage.ToString().ToLower()+"-"+GameModel.Player.ResolutionChoice,
						modified = unixTimestamp
					};
					Holder.Storage.SaveToStorage (dispatchFileObj, www.bytes);

					onReceived(dispatchObj);
                }
			}
            www.Dispose();
        }

        public void SendPurchases(List<GooglePurchaseTemplate> list, Action<bool> verifyPurchase)
		{
            StartCoroutine(cor_SendPurchases(list, verifyPurchase));
        }

        public void SendPurchase(GooglePurchaseTemplate googlePurchase, Action<bool> verifyPurchase)
		{
            // A single purchase is sent as a one-element list, so the server always receives a
            // JSON array.
            SendPurchases(new List<GooglePurchaseTemplate> { googlePurchase }, verifyPurchase);
        }

        public void ForceUpdatePurchases()
        {
            StartCoroutine(cor_ForceUpdatePurchases());
        }

        private IEnumerator cor_SendPurchases(List<GooglePurchaseTemplate> list, Action<bool> verifyPurchase)
        {
            byte[] postData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(list));
            var headers = new Dictionary<string, string>{
                { "Content-Type", "application/json; charset=utf-8" },
            };
            WWW www = new WWW(LinksUtils.GetPurchaseUrl(), postData, headers);
            yield return www;
            if (www.error != null)
            {
                Debug.LogWarningStatistics(www.error);
            }
            // The purchase counts as verified only when there is no error and the body is exactly
            // "success".
            verifyPurchase(www.error == null && www.text == "success");
            www.Dispose();
        }

        private IEnumerator cor_ForceUpdatePurchases()
        {
            // This is a plain GET on the same URL that purchases are posted to.
            WWW www = new WWW(LinksUtils.GetPurchaseUrl());
            yield return www;
            if (www.error != null)
            {
                Debug.LogWarningStatistics(www.error);
            }
            else
            {
                // The raw bytes are written to the paywall file before parsing. The file is
                // therefore saved even when decryption or deserialization fails.
                System.IO.File.WriteAllBytes(PathUtils.StorageJsonPath + PathUtils.PaywallFileName(), www.bytes);
                try
                {
                    // The body is decrypted with StringCipher and then deserialized. Any failure
                    // is only logged.
                    GameModel.PaywallInfo.ParcePurchasesFromServer(JsonConvert.DeserializeObject<PaywallInfoJson>(StringCipher.Decrypt(www.bytes)));
                }
                catch (Exception e)
                {
                    Debug.LogErrorStatistics(e);
                }
            }
            www.Dispose();
        }
        

        public static void LogPaywallInfo(PaywallInfoJson jsonObject)
        {
        }


		private IEnumerator cor_DownloadContentJson(string uri, Action<WWW> onJsonReceived)
		{
			// The URI "__empty.json" returns null straight away, without a request.
			if (uri == "__empty.json")
			{
                Debug.LogWarning(uri);
                onJsonReceived(null);
				yield break;
			}
			string jsonPath = LinksUtils.GetFullPath (uri);

			WWW www = new WWW(jsonPath);
			yield return www;

            // проверка на json 
            if (www.error != null || !Utils.IsValidJson(www.text))
			{
                if (www.error != null)
                {
                    Debug.LogWarningStatistics(www.error);
                }
                    // On an error or an invalid body the callback gets null.
                    onJsonReceived(null);
                    www.Dispose();
                yield break;
            }
            // The WWW is disposed as soon as the callback returns, so the callback must read text
            // or bytes right away and not keep the object.
            onJsonReceived(www);
            www.Dispose();
        }

		private IEnumerator cor_DownloadContentFiles(List<FileObject> files, Action<bool> onFilesDownloaded)
		{
			bool result = true;
			foreach (FileObject f in files)
			{

                // Files whose md5 is "False" or whose type is "plist" are skipped and do not
                // affect the result.
                if (f.md5 == "False" || f.type == "plist")
					continue;

				WWW www = new WWW(LinksUtils.GetFileObjectLink(f));
				yield return www;


                // The first failed download stops the loop and reports false. Files saved before
                // it stay in storage.
                if (www.error != null)
				{
                    Debug.LogWarningStatistics(www.error + " " + www.url);
                    result = false;
                    www.Dispose();
                    break;
				}

				Holder.Storage.SaveToStorage (f, www.bytes);
                www.Dispose();

            }

            if (onFilesDownloaded != null)
            {                
                onFilesDownloaded(result);
            }

		}

        public void LoadImage(string imageUrl, Action<Texture2D> onSuccess)
        {
            StartCoroutine(cor_LoadImage(imageUrl, onSuccess));
        }

        private IEnumerator cor_LoadImage(string imageUrl, Action<Texture2D> onSuccess)
        {
            // An empty URL gives the callback null without a request.
            if (string.IsNullOrEmpty(imageUrl))
            {
                if (onSuccess != null)
                {
                    onSuccess(null);
                }

                yield break;
            }
            WWW www = new WWW(imageUrl);
            yield return www;

            if (www.error != null)
            {
                Debug.LogWarningStatistics(www.error);
                if (onSuccess != null)
                {
                    onSuccess(null);
                }
            }
            else if (onSuccess != null)
            {

                onSuccess(www.texture);
            }
            www.Dispose();
        }
	}
}
