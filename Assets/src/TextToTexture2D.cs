using UnityEngine;

/// <summary>
/// Turns a text into a texture for an animation's custom texture slot, sized to the slot, with the
/// text settings (font, size, colours, stroke) of the given file. Nothing is drawn here: the
/// texture carries the text as its name. An empty text gives no texture.
/// </summary>
public class TextToTexture2D
{
	private static TextToTexture2D instance;

	public static TextToTexture2D Instance
	{
		get { return instance ?? (instance = new TextToTexture2D()); }
	}

	public Texture2D GetTextTexture(string text, Vector2 maxSize, string resourceId)
	{
		return GetTextTexture(text, maxSize, Holder.ResourceLoader.GetFileSpecifications(resourceId));
	}

	public Texture2D GetTextTexture(string text, Vector2 maxSize, FileObject settings)
	{
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		var texture = new Texture2D(Mathf.Max(1, (int)maxSize.x), Mathf.Max(1, (int)maxSize.y));
		texture.name = text;
		return texture;
	}
}
