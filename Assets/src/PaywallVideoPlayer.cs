/*
 * Turns a banner into a paywall entry point. A click plays the course's paywall video with a
 * separate audio track through native code, then opens the paywall when playback reports
 * completion; if no video is configured, the paywall opens at once.
 */
using System.IO;
using UnityEngine;

public class PaywallVideoPlayer : MonoBehaviour
{
    [SerializeField]
    private ButtonResponser bannerButtonResponser;
    private void Start()
    {
        if (bannerButtonResponser == null)
        {
            throw new System.NullReferenceException("PaywallVideoPlayer button is null");
        }
        bannerButtonResponser.SetOnClick(OnPaywallBannerClicked, null);
    }

    private void OnPaywallBannerClicked(GameObject sender, System.EventArgs args)
    {
        if (GameModel.Map.course.paywallVideo == null)
        {
            Debug.LogWarning("PaywallVideo is not exist opening gemeral paywall");
            SceneLoader.Instance.LoadPaywall(PaywallSourceType.PaywallVideo);
            return;
        }

        // The audio path is built from the resource loader's file path under the storage data
        // folder; the video uses a fixed file name in the paywall video folder.
        var audioFileSpecifications = Holder.ResourceLoader.GetFileSpecifications(GameModel.Map.course.paywallVideo.audioId);
        var audioPath = PathUtils.StorageDataPath + audioFileSpecifications.path + ".mp3";
        
        var videoPath = PathUtils.StoragePaywallVideoPath + "PaywallVideo.mp4";
        // If the video file is missing, the click does nothing, not even open the paywall.
        if (!File.Exists(videoPath))
        { 
            return; 
        }
        // The callback is passed by name as a string together with this object's name, so renaming
        // OnVideoFinished or the GameObject requires updating this call.
        NativeTools.PlayVideo(videoPath, audioPath, this.gameObject.name, "OnVideoFinished");
    }
    
    private void OnVideoFinished()
    {
        SceneLoader.Instance.LoadPaywall(PaywallSourceType.PaywallVideo);
    }
}
