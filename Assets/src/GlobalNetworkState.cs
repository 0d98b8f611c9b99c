/*
 * Holds the app-wide network state in static members. CheckState maps Unity's reachability onto it
 * and runs whenever the app resumes from pause. CancelLoadingOnError forces NoNetwork after a
 * failed request. OnStateChanged fires only when the state actually changes into mobile or WiFi,
 * never on going offline.
 */
using UnityEngine;

public class GlobalNetworkState : MonoBehaviour
{
	public static event System.Action OnStateChanged;

    /// <summary>
    /// The state starts as NoNetwork, so CanUseInternet is false until CheckState has run.
    /// </summary>
    private static NetworkState state = NetworkState.NoNetwork;
	public static NetworkState State
	{
		get { return state; }
		private set
		{
			if (state != value)
			{
				state = value;
				if (OnStateChanged != null && CanUseInternet)
				{
					OnStateChanged();
				}
			}
		}
	}

	public static bool CanUseInternet
	{
		get { return state == NetworkState.MobileInternet || state == NetworkState.WiFi; }
	}

	private void OnApplicationPause(bool status)
	{
		if (status == false)
		{
			CheckState();
		}
	}

	public void CheckState()
	{
        switch (Application.internetReachability)
        {
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                {
                    State = NetworkState.MobileInternet;
                    break;
                }
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                {
                    State = NetworkState.WiFi;
                    break;
                }
            default:
                {
                    State = NetworkState.NoNetwork;
                    break;
                }
        }
	}

	public static void CancelLoadingOnError()
	{
		State = NetworkState.NoNetwork;
	}
}
