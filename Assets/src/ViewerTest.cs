/*
 * Debug overlay with three buttons that start, stop or set a random count on the first
 * CallOutViewer found, which is looked up again on each click.
 */
using UnityEngine;
using Velnezo.Dashboard.CallOut;

public class ViewerTest : MonoBehaviour
{
    private void SetCallCVount(int count)
    {
        var viewer = GameObject.FindObjectOfType<CallOutViewer>();
        viewer.SetLevelCount(count);
    }

    private void SetAnimationStart()
    {
        var viewer = GameObject.FindObjectOfType<CallOutViewer>();
        viewer.StartAnimationLoop();
    }

    private void SetAnimationStop()
    {
        var viewer = GameObject.FindObjectOfType<CallOutViewer>();
        viewer.StopAnimationLoop();
    }


    private void OnGUI()
    {
        // The buttons sit side by side along the top-left edge, each 50 by 25.
        if (GUI.Button(new Rect(100, 0, 50, 25), "Start"))
        {
            SetAnimationStart();
        }
        if (GUI.Button(new Rect(50, 0, 50, 25), "Stop"))
        {
            SetAnimationStop();
        }
        if (GUI.Button(new Rect(0, 0, 50, 25), "SetCallOut"))
        {
            // The max is excluded, so counts run from 4 to 9999 and cover one to four digits of
            // the badge layout.
            int number = Random.Range (4, 10000);
            SetCallCVount(number);
        }

    }
}
