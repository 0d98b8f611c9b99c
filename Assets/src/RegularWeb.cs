#if UNITY_WEBGL
using UnityEngine;

public class RegularWeb : IVideoCallback
{
    public static bool isInitial = true;
    public string webCourceUri;

    public void Init()
    {
        if (WebTools.WebGlLaunchType != "install")
        {
            isInitial = false;
        }
        Holder.Network.SendFirstDispatch(FirstDispatchRecieved, isInitial);
        isInitial = false;
    }

    public void VideoCallback()
    {
    }

    private void FirstDispatchRecieved(DispatchJsonObject dispatchJsonObject)
    {
        GameModel.Map.currentCourseLink = dispatchJsonObject.course.uri;
        GameModel.Player.LastLevelPlayedId = string.Empty;
        SceneLoader.Instance.LoadScene("Map", "GUI");
    }
}
#endif
