/*
 * Wraps a Unity TextMesh on a new GameObject created during construction. Every overload chains
 * into the full constructor, whose property setters only store values because textMesh is still
 * null. InitTextObject then creates the object and pushes the stored values to the mesh. After
 * that, each setter updates both its field and the live mesh. The fallback font is loaded once and
 * shared across instances through a static field.
 */
using UnityEngine;

public class StandaloneMeshTextObject
{
    private GameObject go;
    private TextMesh textMesh;

    private FontStyle fontStyle;
    private Color color;
    private TextAnchor anchor;
    private TextAlignment alignment;
    private static Font defaultTextFont;
    private Font font;
    private Transform parent;

    private string goName = "defaultStandaloneTextMesh";
    private float characterSize = 16;
    private int fontSize = 30;
    private string text = string.Empty;
    private Vector3 position = Vector3.zero;

    /// <summary>
    /// This overload passes an empty name, while the Transform-only overload passes
    /// "defaultStandaloneTextMesh".
    /// </summary>
    public StandaloneMeshTextObject() : this(null, string.Empty)
    {
    }

    public StandaloneMeshTextObject(Transform parent) : this(parent, "defaultStandaloneTextMesh")
    {
    }

    public StandaloneMeshTextObject(string name) : this(null, name)
    {
    }

    public StandaloneMeshTextObject(Transform parent, string name)
        : this(parent, name, -1, Color.black, TextAnchor.MiddleCenter, null, string.Empty, Vector3.zero)
    {
    }

    public StandaloneMeshTextObject(Transform parent, string name, float characterSize)
        : this(parent, name, characterSize, Color.black, TextAnchor.MiddleCenter, null, string.Empty, Vector3.zero)
    {
    }

    public StandaloneMeshTextObject(Transform parent, string name, float characterSize, Color color)
        : this(parent, name, characterSize, color, TextAnchor.MiddleCenter, null, string.Empty, Vector3.zero)
    {
    }

    public StandaloneMeshTextObject(Transform parent, string name, float characterSize, Color color, TextAnchor anchor)
        : this(parent, name, characterSize, color, anchor, null, string.Empty, Vector3.zero)
    {
    }

    public StandaloneMeshTextObject(Transform parent, string name, float characterSize, Color color, TextAnchor anchor,
        Font font) : this(parent, name, characterSize, color, anchor, font, string.Empty, Vector3.zero)
    {
    }

    public StandaloneMeshTextObject(Transform parent, string name, float characterSize, Color color, TextAnchor anchor,
        Font font, string text, Vector3 position)
    {
        this.parent = parent;
        goName = name;

        // Zero or negative sizes leave the field default of 16.
        if (characterSize > 0)
        {
            this.characterSize = characterSize;
        }

        Color = color;
        Anchor = anchor;
        // When the font is null the field stays null, and InitTextObject then falls back to the
        // shared default font.
        if (font != null)
            Font = font;
        Text = text;
        this.position = position;

        InitTextObject();
    }

    public float CharacterSize
    {
        get { return characterSize; }
        set
        {
            characterSize = value;

            if (textMesh != null)
            {
                textMesh.characterSize = value;
            }
        }
    }

    public FontStyle FontStyle
    {
        get { return fontStyle; }
        set
        {
            fontStyle = value;

            if (textMesh != null)
            {
                textMesh.fontStyle = value;
            }
        }
    }

    public int FontSize
    {
        get { return fontSize; }
        set
        {
            fontSize = value;

            if (textMesh != null)
            {
                textMesh.fontSize = value;
            }
        }
    }

    public Color Color
    {
        get { return color; }
        set
        {
            color = value;

            if (textMesh != null)
            {
                textMesh.color = value;
            }
        }
    }

    public TextAnchor Anchor
    {
        get { return anchor; }
        set
        {
            anchor = value;

            if (textMesh != null)
            {
                textMesh.anchor = value;
            }
        }
    }

    public TextAlignment Alignment
    {
        get { return alignment; }
        set
        {
            alignment = value;

            if (textMesh != null)
            {
                textMesh.alignment = value;
            }
        }
    }

    public Font Font
    {
        get { return font; }
        set
        {
            // A null value is ignored and the previous font stays in place.
            if (value == null)
            {
                return;
            }

            font = value;

            if (textMesh != null)
            {
                textMesh.font = value;
                // The renderer's material is swapped together with the font so glyphs are drawn
                // from the new font's texture.
                textMesh.GetComponent<MeshRenderer>().sharedMaterial = value.material;
            }
        }
    }

    public string Text
    {
        get { return text; }
        set
        {
            text = value;

            if (textMesh != null)
            {
                textMesh.text = value;
            }
        }
    }

    public GameObject GameObject
    {
        get { return go; }
        private set { go = value; }
    }

    /// <summary>
    /// The object is parented before localPosition is set, so the position is relative to the
    /// parent when one is given.
    /// </summary>
    private void InitTextObject()
    {
        GameObject = new GameObject(goName);

        if (parent != null)
        {
            GameObject.transform.parent = parent;
        }

        GameObject.transform.localPosition = position;

        // The static font is loaded lazily, on first construction, and reused afterwards.
        if (defaultTextFont == null)
        {
            defaultTextFont = Resources.Load<Font>("Fonts/Roboto-Bold");
        }

        // Adding a TextMesh brings a MeshRenderer with it, which the next line relies on.
        textMesh = GameObject.AddComponent<TextMesh>();
        MeshRenderer meshRenderer = GameObject.GetComponent<MeshRenderer>();
        meshRenderer.sortingLayerName = "Interactive";
        textMesh.characterSize = characterSize;
        textMesh.fontSize = fontSize;
        textMesh.color = Color;
        textMesh.anchor = Anchor;
        // The Font property returns the field, which is null unless a font was passed in.
        textMesh.font = Font != null ? Font : defaultTextFont;
        textMesh.GetComponent<MeshRenderer>().sharedMaterial = textMesh.font.material;
        textMesh.text = Text;
    }
}
