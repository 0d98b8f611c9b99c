#if UNITY_WEBGL
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Initialization и взаимодействие с локальным билдом вебгла в редакторе
/// </summary>
public class RegularWebEditor : MonoBehaviour
{
    public static string levelUri = null;
    public static int cardIndex;
    public static bool isDispatchRecieved = false;


    public void Init()
    {
        Holder.Network.SendFirstDispatch(FirstDispatchRecieved, false);
    }

    private void FirstDispatchRecieved(DispatchJsonObject dispatchJsonObject)
    {
        isDispatchRecieved = true;
    }

    public void GetParamsFromJavascript(string json)
    {
        var levelInfo = JsonConvert.DeserializeObject<LevelInfo>(json);
        cardIndex = levelInfo.cardIndex;
        levelUri = levelInfo.levelUri;

        if (isDispatchRecieved)
        {
            SceneLoader.Instance.LoadScene("Level", "GUI");
        }
        else
        {
            StartCoroutine(LoadLevelWhenDispatchRecieved());
        }
    }

    private IEnumerator LoadLevelWhenDispatchRecieved()
    {
        //Ожидание дождаться ответа от диспатча.
        yield return new WaitUntil(() => isDispatchRecieved);
        SceneLoader.Instance.LoadScene("Level", "GUI");
    }

}

/// <summary>
/// класс LevelInfo для вебгла (в редакторе) нужен для desirialize Json, который прилетает из js функции UnityReceiver
/// </summary>
public class LevelInfo
{
    public string levelUri;
    public int cardIndex;
}
#endif
