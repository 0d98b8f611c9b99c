/*
 * Holds one parsed app link: how it opens, its game link type, whether it needs the parent gate,
 * its query parameters, and the Action that OpenLink attaches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Braredex.AppServer
{
	[Serializable]
	public class AppServerRequest
	{
		public LinkOpenType openType;
		public LinkType type;
		public bool isSecured;
		public Dictionary<string,string> parametrs = new Dictionary<string, string>();
		public string link = string.Empty;

		/// <summary>
		/// True when SetParams was never called or when every required name is a key in parametrs;
		/// the values may be empty.
		/// </summary>
		public bool IsValid
		{
			get{
				return requeredParams == null || requeredParams.All(requeredParam => parametrs.ContainsKey(requeredParam));
			}
		}

		string[] requeredParams;

		public Action Action
		{
			get;
			set;
		}

		public void SetParams(params string[] requeredParams)
		{
			this.requeredParams = requeredParams;
		}

		public override string ToString ()
		{
			return string.Format("LinkOpenType: {0}, LinkType: {1}, isSecured: {2}, parametrs: {3} ", openType, type, isSecured, parametrs.Count);
		}
		
	}
}
