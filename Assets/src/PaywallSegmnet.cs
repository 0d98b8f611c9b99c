/*
 * Collects paywall ranges as integer start/end segments and merges a new range into an existing
 * one that ends where the new one starts. It then spawns one PaywallMapNew prefab per segment at
 * the segment's midpoint, under the given transform.
 */
using UnityEngine;
using System.Collections.Generic;
using Weldano.View.Paywall.Windows;

public class PaywallSegments : MonoBehaviour {

    public List<PaywallSegment> paywallSegmentsList;

	public PaywallSegments ()
	{
		paywallSegmentsList = new List<PaywallSegment>();
	}

	public void AddSegment(int start = 0, int end = 0)
	{
        // Only the first segment whose end equals start is extended. Example: with [0,10],
        // AddSegment(10,20) gives [0,20], while AddSegment(5,8) adds a separate segment.
        foreach (PaywallSegment segment in paywallSegmentsList)
        {
            if (start == segment.segmentEnd)
            {
                segment.segmentEnd = end;
                return;
                
            }
        }
        
        var newSegment = new PaywallSegment(start, end);
        paywallSegmentsList.Add(newSegment); 
	}
    public void DisplaySegments(Transform courseTransform)
    {
        foreach (PaywallSegment segment in paywallSegmentsList)
        {
            GameObject go = Instantiate(Resources.Load("Paywall/PaywallMapNew") as GameObject);
            // The x is the midpoint, so 0..20 gives x = 10. It is set as a world position before
            // parenting.
            go.transform.position = new Vector3((segment.segmentEnd + segment.segmentStart) / 2f, 0, 0);
            go.transform.SetParent(courseTransform);
            var pmw = go.GetComponent<PaywallMapWindow>();
            pmw.Init(segment);
        }
    }

}

public class PaywallSegment
{
    public int segmentStart;
    public int segmentEnd;

    public PaywallSegment(int start, int end)
    {
        segmentStart = start;
        segmentEnd = end;
    }
}
