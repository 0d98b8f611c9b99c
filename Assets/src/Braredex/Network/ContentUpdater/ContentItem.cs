/*
 * Describes one downloadable content entry copied from a BaseObjectInfo, with JsonFileObj lazily
 * building the FileObject for its JSON copy.
 */
using System.Collections.Generic;

using UnityEngine;


namespace Braredex.Network.ContentUpdater
{
	[System.Serializable]
	public class ContentItem
	{
		public string id;
		public string uri;
		public string fileName;
		public uint timestamp;
		public JsonWithFiles jsonWithFiles;
		public ContentType contentType;
		public TransactionPriority Priority;
		public List<BaseObjectInfo> Infos;

		public ContentItem(ContentType contentType, BaseObjectInfo info, TransactionPriority p)
		{
			this.contentType = contentType;
			this.Priority = p;

			fileName = info.filename;
			uri = info.uri;
			id = info.id;
			timestamp = info.modified;
		}

		FileObject jsonFileObj;
		public FileObject JsonFileObj
		{
			get
			{
				// Built once and cached; it strips the last five characters of fileName, so
				// "intro.json" gives the path "jsons/intro", and fileName needs at least five
				// characters.
				return jsonFileObj ?? (jsonFileObj = new FileObject
				{
					id = this.id,
					type = "json",
					path = "jsons/" + this.fileName.Substring(0, this.fileName.Length - 5),
					modified = this.timestamp
				});
			}
		}
	}
}
