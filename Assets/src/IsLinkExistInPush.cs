/*
 * Eligible while the push wrapper reports a link; processing hands a non-empty link to
 * AppServer.ProcessLink, which gates secured links.
 */
using Braredex.AppServer;
using Velnezo.GoogleCloudMessage;

public class IsLinkExistInPush : Condition
{
	public IsLinkExistInPush(int priority = 0) : base(priority, func: GoogleCloudWrapper.Instance.IsLinkExist)
	{
		action = ProcessLinkFromPush;
	}

	void ProcessLinkFromPush()
	{
		var link = GoogleCloudWrapper.Instance.GetLink();
		
		if (string.IsNullOrEmpty(link))
			return;

		AppServer.ProcessLink(link);
	}
}
