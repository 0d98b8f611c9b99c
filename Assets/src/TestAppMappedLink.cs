/*
 * On Start, runs each entry of testLinks through AppMappedLinkConverter, logs the link before and
 * after conversion, and checks the result. TryPassTest splits the converted link into scheme, host
 * and query and compares each with fixed lists. It logs the first part that fails, or a pass.
 */
using UnityEngine;
using Braredex.AppServer;
using System.Collections.Generic;

public class TestAppMappedLink : MonoBehaviour
{

	AppMappedLinkConverter appMappedLinkConverter = new AppMappedLinkConverter();
	public static List<string> testLinks = new List<string>
	{
		"~a://l?o=_r", 
		"~a://c?f=_l",
		"~a://lang",
		"~a://lc?u=c",
		"~a://r",

		"~as://cp?sD=s",
		"~as://s",
		"~as://pc?v=e",
		"~as://pw",
		"~as://i",
		"~as://ta?55=1",

		"ls://"
	};

	void Start ()
	{
		foreach (var link in testLinks)
		{
			Debug.LogWarning("original link = " + link);
			var parcedLink = appMappedLinkConverter.TryConvertMinimizeLinkToNormal(link);
			Debug.LogError("parced link = " + parcedLink);
			TryPassTest(parcedLink);
		}
	}

	private void TryPassTest(string link)
	{
		string scheme = link.Substring(0, link.IndexOf(":"));

		string host=string.Empty, parameters=string.Empty;
		if(link.Contains("?"))
		{
			host = link.Substring(link.IndexOf("://") + 3,link.IndexOf("?")- link.IndexOf("://") - 3);
			parameters = link.Substring(link.IndexOf("?") + 1,link.Length - link.IndexOf("?") - 1);
		}else
		{
			host = link.Substring(link.IndexOf("://") + 3,link.Length - link.IndexOf("://") - 3);
		}

		if(!CheckValidScheme(scheme))
		{
			Debug.LogError("test failed scheme");
			return;
		}
		if(!CheckValidHost(host))
		{
			Debug.LogError("test failed host");
			return;
		}
		// A link with no query passes once its scheme and host match.
		if(string.IsNullOrEmpty(parameters))
		{
			Debug.Log("test passed");
			return;
		}
		if(!CheckValidParameters(parameters))
		{
			Debug.LogError("test failed parameters");
			return;
		}
		Debug.Log("test passed");
	}

	private bool CheckValidScheme(string scheme)
	{
		if(scheme=="app" || scheme=="apps")
			return true;
		else 
			return false;
	}

	private bool CheckValidHost(string host)
	{
		// Requires an exact match, unlike the prefix checks in AppServer.GetRequest.
		switch(host)
		{
		case "level":
		case "chapter":
		case "languages":
		case "locale":
		case "reports":
		case "characterpicker":
		case "settings":
		case "phonecall":
		case "paywall":
		case "invite":
			return true;
		default:
			return false;
		}
	}

	private bool CheckValidParameters(string parameters)
	{
		// Treats the query as a single key=value pair split at the first '='; "open=_last" passes
		// because both its key and its value are listed.
		var key = parameters.Substring(0, parameters.IndexOf("="));
		var value = parameters.Substring(parameters.IndexOf("=") + 1,parameters.Length - parameters.IndexOf("=") - 1);

		switch(key)
		{
		case "open":
		case "focus":
		case "highlight":
		case "unlock":
		case "chapter":
		case "type":
		case "switch":
		case "sourceDetails":
		case "purchaseId":
		case "showVideo":
		case "autoBuy":
		case "number":
			break;
		default:
			return false;
		}
		switch(value)
		{
		case "_recent":
		case "_last":
		case "chapter":
		case "level":
		case "all":
		case "start":
		case "end":
			return true;
		default:
			return false;
		}
	}
}
