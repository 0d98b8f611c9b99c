/*
 * Packs the SWF's bitmaps into atlas pages of at most maxWidth x maxHeight with a binary tree,
 * largest first, each in a cell inset pixels wider and taller than the image; an image that fits a
 * page only turned is stored rotated. A page is as large as its cells reach. The texture
 * coordinates follow how the bitmap tags draw: unrotated images fill rows y + 1 to y + height
 * bottom-up, rotated ones columns x to x + height - 1 and rows y to y + width - 1. UV holds the
 * image's top-left, top-right, bottom-right and bottom-left corners in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Plugins.SWF
{
	public class TextureAtlasBinaryTree
	{
		public class Page
		{
			public int width;
			public int height;
			internal Node root;
		}

		public class TextureDefine
		{
			public int pageIndex = -1;
			public int x;
			public int y;
			public bool isRotated;
			public Vector2[] UV;
			internal int width;
			internal int height;
		}

		internal class Node
		{
			public int x, y, width, height;
			public Node left, right;
			public bool isUsed;
		}

		int maxWidth;
		int maxHeight;
		int inset;
		Dictionary<ushort, TextureDefine> textures = new Dictionary<ushort, TextureDefine>();
		public List<Page> Pages = new List<Page>();

		public TextureAtlasBinaryTree(int maxWidth, int maxHeight, int inset)
		{
			this.maxWidth = maxWidth;
			this.maxHeight = maxHeight;
			this.inset = inset;
		}

		public void AddTexture(ushort id, int width, int height)
		{
			textures[id] = new TextureDefine { width = width, height = height };
		}

		public void Arrange()
		{
			Pages.Clear();
			foreach (TextureDefine td in textures.Values.OrderByDescending(t => Math.Max(t.width, t.height)))
			{
				int w = td.width + inset, h = td.height + inset;
				Node node = null;
				for (int p = 0; node == null; ++p)
				{
					bool isNewPage = p == Pages.Count;
					if (isNewPage)
					{
						Pages.Add(new Page { root = new Node { width = maxWidth, height = maxHeight } });
					}
					node = Insert(Pages[p].root, w, h);
					td.isRotated = node == null && (node = Insert(Pages[p].root, h, w)) != null;
					td.pageIndex = p;
					if (node == null && isNewPage)
					{
						// Larger than a page: it is left out.
						Pages.RemoveAt(p);
						td.pageIndex = -1;
						break;
					}
				}
				if (node != null)
				{
					td.x = node.x;
					td.y = node.y;
					Page page = Pages[td.pageIndex];
					page.width = Math.Max(page.width, node.x + node.width);
					page.height = Math.Max(page.height, node.y + node.height);
				}
			}
			foreach (TextureDefine td in textures.Values.Where(t => t.pageIndex >= 0))
			{
				Page page = Pages[td.pageIndex];
				float u0 = (float)td.x / page.width, v0 = (float)(td.isRotated ? td.y : td.y + 1) / page.height;
				float u1 = u0 + (float)(td.isRotated ? td.height : td.width) / page.width;
				float v1 = v0 + (float)(td.isRotated ? td.width : td.height) / page.height;
				td.UV = td.isRotated
					? new[] { new Vector2(u0, v1), new Vector2(u0, v0), new Vector2(u1, v0), new Vector2(u1, v1) }
					: new[] { new Vector2(u0, v1), new Vector2(u1, v1), new Vector2(u1, v0), new Vector2(u0, v0) };
			}
		}

		/// <returns>Null if the bitmap was not added or did not fit.</returns>
		public TextureDefine GetArrangedTextureInfo(ushort id)
		{
			TextureDefine td;
			return textures.TryGetValue(id, out td) && td.pageIndex >= 0 ? td : null;
		}

		static Node Insert(Node node, int w, int h)
		{
			if (node.left != null)
			{
				return Insert(node.left, w, h) ?? Insert(node.right, w, h);
			}
			if (node.isUsed || w > node.width || h > node.height)
			{
				return null;
			}
			if (w == node.width && h == node.height)
			{
				node.isUsed = true;
				return node;
			}
			// Split off the image's column or row, whichever leaves the larger free part whole.
			if (node.width - w > node.height - h)
			{
				node.left = new Node { x = node.x, y = node.y, width = w, height = node.height };
				node.right = new Node { x = node.x + w, y = node.y, width = node.width - w, height = node.height };
			}
			else
			{
				node.left = new Node { x = node.x, y = node.y, width = node.width, height = h };
				node.right = new Node { x = node.x, y = node.y + h, width = node.width, height = node.height - h };
			}
			return Insert(node.left, w, h);
		}
	}
}
