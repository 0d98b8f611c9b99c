/*
 * Drives one game object's visuals, either an SWF animation held in a child AnimationPlayer or a
 * textured quad that stands in for it, so that only one of the two is active at a time. Init must
 * run first, because the sorting setters, ContentRect, Play and Stop all use swfAnimation without
 * checking it for null. Play loads and starts an animation, hides the quad, and then writes the
 * entity's caption texture and media picture into the animation. SetPlaceholder does the reverse.
 * Visibility and sorting values are stored here and copied to whichever renderer exists or is
 * created later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SwfWrapper : BaseComponent
{
    private const float EPSILON = 0.5f;

    public new static Dictionary<string, Material> materials = new Dictionary<string, Material>();

    public Braredex.SWF.AnimationPlayer swfAnimation;

    [SerializeField]
    private int sortingOrder;

    [SerializeField]
    private string sortingLayerName;

    public MeshRenderer placeHolder;

    public string text;

    private bool isVisible = true;

    private Texture2D textTexture;

    private string currentResourceId;

    [SerializeField]
    private string currentAnimationName;

    [SerializeField]
    private WrapMode currentWrapMode;

    /// <summary>
    /// The setter pushes the flag to both renderers that exist now. Init and SetPlaceholder read
    /// the stored value, so renderers created afterwards start out matching it.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return this.isVisible;
        }
        set
        {
            if (this.placeHolder != null)
            {
                this.placeHolder.GetComponent<Renderer>().enabled = value;
            }
            if (this.swfAnimation != null)
            {
                this.swfAnimation.GetComponent<Renderer>().enabled = value;
            }
            this.isVisible = value;
        }
    }

    public string SortingLayerName
    {
        get
        {
            return this.sortingLayerName;
        }
        set
        {
            this.sortingLayerName = value;
            this.swfAnimation.SortingLayerName = value;
            if (this.placeHolder != null)
            {
                this.placeHolder.sortingLayerName = value;
            }
        }
    }

    public int SortingOrder
    {
        get
        {
            return this.sortingOrder;
        }
        set
        {
            this.sortingOrder = value;
            this.swfAnimation.SortingOrder = value;
            if (this.placeHolder != null)
            {
                this.placeHolder.sortingOrder = value;
            }
        }
    }

    /// <summary>
    /// Returns the animation's global content rect while its object is active in the hierarchy.
    /// Otherwise it returns the quad's world-space bounds projected onto XY.
    /// </summary>
    public Rect ContentRect
    {
        get
        {
            if (this.swfAnimation.gameObject.activeInHierarchy)
            {
                return this.swfAnimation.ContentRectGlobal;
            }
            Rect result = default(Rect);
            result.xMin = this.placeHolder.bounds.min.x;
            result.yMin = this.placeHolder.bounds.min.y;
            result.xMax = this.placeHolder.bounds.max.x;
            result.yMax = this.placeHolder.bounds.max.y;
            return result;
        }
    }

    /// <summary>
    /// The placeholder branch keeps the bounds size but moves the centre to the origin. For
    /// example, bounds from (1,2) to (5,4) become xMin -2, xMax 2, yMin -1, yMax 1.
    /// </summary>
    public Rect LocalContentRect
    {
        get
        {
            if (this.swfAnimation.gameObject.activeInHierarchy)
            {
                return this.swfAnimation.LocalRectGlobal;
            }
            Rect result = default(Rect);
            result.xMin = this.placeHolder.bounds.min.x;
            result.yMin = this.placeHolder.bounds.min.y;
            result.xMax = this.placeHolder.bounds.max.x;
            result.yMax = this.placeHolder.bounds.max.y;
            result.center = Vector2.zero;
            return result;
        }
    }

    /// <summary>
    /// In the placeholder branch the size is the texture's pixel size. It does not include the
    /// quad's scale.
    /// </summary>
    public Vector2 ContentSize
    {
        get
        {
            if (this.swfAnimation.gameObject.activeInHierarchy)
            {
                return this.swfAnimation.ContentSize;
            }
            Vector2 result = default(Vector2);
            result.x = this.placeHolder.material.mainTexture.width;
            result.y = this.placeHolder.material.mainTexture.height;
            return result;
        }
    }

    public bool IsPlaying
    {
        get
        {
            return this.swfAnimation.IsPlaying;
        }
    }

    public override void SetPauseObject(bool isPaused)
    {
        if (isPaused)
        {
            this.swfAnimation.Pause();
        }
        else
        {
            this.swfAnimation.Play();
        }
    }

    public void Init()
    {
        GameObject gameObject = new GameObject("swf");
        this.swfAnimation = gameObject.AddComponent<Braredex.SWF.AnimationPlayer>();
        gameObject.GetComponent<Renderer>().enabled = this.IsVisible;
        gameObject.transform.parent = base.transform;
        gameObject.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// While the quad is active, the hit test casts a ray from pos along +Z against the quad's
    /// bounds, so depth is ignored and only the XY footprint counts. Otherwise the animation's own
    /// collision check decides.
    /// </summary>
    public bool IsCollide(Vector3 pos)
    {
        if (this.placeHolder != null && this.placeHolder.gameObject.activeSelf)
        {
            return this.placeHolder.bounds.IntersectRay(new Ray(pos, Vector3.forward));
        }
        return this.swfAnimation.CheckCollision(pos);
    }

    public void Play(string resourceId, string animationName, bool isPlayImmediatly, bool isPlayFromRandomFrame, WrapMode wrapMode)
    {
        // If the same looping clip is already showing, it only resumes. Nothing is reloaded or
        // rewound, so the current frame is kept.
        if (this.IsSameLoopAnimation(resourceId, animationName, wrapMode))
        {
            this.swfAnimation.IsPlaying = true;
        }
        else
        {
            this.swfAnimation.gameObject.SetActive(true);
            // The caller's arguments are stored before an empty resourceId is resolved. A later
            // call with the same empty id therefore still counts as the same animation.
            this.currentResourceId = resourceId;
            this.currentAnimationName = animationName;
            this.currentWrapMode = wrapMode;
            if (this.placeHolder != null)
            {
                this.placeHolder.gameObject.SetActive(false);
            }
            if (string.IsNullOrEmpty(resourceId))
            {
                // An empty id falls back to the resource of the entity's animation whose
                // triggerAction is "default".
                Entity entity = EntityObject.entity;
                resourceId = entity.interactiveObject.animations.Find((MediaObject a) => a.triggerAction == "default").resourceId;
            }
            // This label loads the bundled empty SWF asset from Resources instead of the resource
            // cache.
            if (animationName == "blank swf label")
            {
                this.swfAnimation.SetData(Resources.Load<Braredex.SWF.FileAsset>("swfs/_empty.swf"), "default ");
            }
            else
            {
                Holder.ResourceLoader.PutSWFinCache(resourceId);
                this.swfAnimation.SetData(resourceId, animationName);
            }
            // Only WrapMode.Loop turns looping on. Every other mode sets IsLooped to false.
            this.swfAnimation.IsLooped = (wrapMode == WrapMode.Loop);
            if (isPlayImmediatly)
            {
                // Stopping first makes the next Play start from a rewound position, or from a
                // random frame when one is requested.
                this.swfAnimation.Stop();
                if (isPlayFromRandomFrame)
                {
                    this.swfAnimation.RewindRandom();
                }
                this.swfAnimation.Play();
            }
            else
            {
                if (isPlayFromRandomFrame)
                {
                    this.swfAnimation.RewindRandom();
                }
                else
                {
                    // When playback is deferred, the clip is rewound to its start, or to a random
                    // frame, and then paused, so that frame stays on screen until a later Play or
                    // unpause.
                    this.swfAnimation.Rewind(true);
                }
                this.swfAnimation.Pause();
            }
            this.PutMediaInObject(resourceId);
        }
    }

    /// <summary>
    /// Both the stored and the requested wrap mode must be Loop. A non-looping clip is therefore
    /// always reloaded and restarted, even when the id and name match. An inactive animation
    /// object, for example after SetPlaceholder, also forces a reload.
    /// </summary>
    private bool IsSameLoopAnimation(string resourceId, string animationName, WrapMode wrapMode)
    {
        return this.swfAnimation.gameObject.activeSelf && this.currentResourceId == resourceId && this.currentAnimationName == animationName && this.currentWrapMode == WrapMode.Loop && wrapMode == WrapMode.Loop;
    }

    /// <summary>
    /// Runs only on objects that have an EntityComponent. The caption texture is rebuilt only when
    /// it is missing or when either side differs from CutomTextureMaxSize by more than 0.5. A
    /// 256x128 texture is reused for a 256x128 maximum but rebuilt for 256x130. With an unchanged
    /// size, a changed text is not redrawn here.
    /// </summary>
    private void PutMediaInObject(string resourceId)
    {
        if (base.GetComponent<EntityComponent>() == null)
        {
            return;
        }
        Entity entity = EntityObject.entity;
        if (!string.IsNullOrEmpty(entity.text) || !string.IsNullOrEmpty(this.text))
        {
            Vector2 cutomTextureMaxSize = this.swfAnimation.CutomTextureMaxSize;
            if (this.textTexture == null || Math.Abs(cutomTextureMaxSize.x - this.textTexture.width) > EPSILON || Math.Abs(cutomTextureMaxSize.y - this.textTexture.height) > EPSILON)
            {
                // The component's own text wins. The entity's text is copied in only when the own
                // text is empty, and from then on it is kept as the own text.
                if (string.IsNullOrEmpty(this.text))
                {
                    this.text = entity.text;
                }
                this.textTexture = TextToTexture2D.Instance.GetTextTexture(this.text, this.swfAnimation.CutomTextureMaxSize, resourceId);
            }
            if (this.textTexture != null)
            {
                this.swfAnimation.CustomTextureFront = this.textTexture;
            }
        }
        this.PutImageInAnimation(base.GetComponent<EntityComponent>().entity.mediaId);
    }

    /// <summary>
    /// An empty mediaId leaves the current back texture unchanged.
    /// </summary>
    public void PutImageInAnimation(string mediaId)
    {
        if (!string.IsNullOrEmpty(mediaId))
        {
            TextureFile texture2D = Holder.ResourceLoader.GetTexture2D(mediaId);
            this.swfAnimation.CustomTextureBack = texture2D.texture2D;
        }
    }

    /// <summary>
    /// Empty text is ignored and the previous caption stays. Otherwise the texture is regenerated
    /// at once, at the current maximum size and for the current resource.
    /// </summary>
    public void SetText(string newText)
    {
        if (string.IsNullOrEmpty(newText))
            return;
        this.text = newText;
        this.textTexture = this.TextureWithText(newText);
        this.ApplyTexture(this.textTexture);
    }

    public Texture2D TextureWithText(string text)
    {
        return TextToTexture2D.Instance.GetTextTexture(text, this.swfAnimation.CutomTextureMaxSize, this.currentResourceId);
    }

    public void ApplyTexture(Texture2D textTexture)
    {
        this.swfAnimation.CustomTextureFront = textTexture;
    }

    /// <summary>
    /// The quad is created once, from the "Quad" prefab, and reused after that. The animation
    /// object is deactivated so that ContentRect, IsCollide and IsSameLoopAnimation switch to the
    /// placeholder.
    /// </summary>
    public void SetPlaceholder(string resourceId)
    {
        if (this.placeHolder == null)
        {
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Quad"));
            gameObject.name = "sprite";
            this.placeHolder = gameObject.GetComponent<MeshRenderer>();
            this.placeHolder.enabled = this.IsVisible;
            gameObject.transform.parent = base.transform;
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localScale = Vector3.one;
        }
        if (this.swfAnimation != null)
        {
            this.swfAnimation.gameObject.SetActive(false);
        }
        this.placeHolder.gameObject.SetActive(true);
        // currentAnimationName also records the placeholder's resource id, so calling again with
        // the same id only reactivates the quad without reloading the texture.
        if (resourceId == this.currentAnimationName)
        {
            return;
        }
        TextureFile texture2D = Holder.ResourceLoader.GetTexture2D(resourceId);
        this.placeHolder.sharedMaterial = texture2D.material;
        this.currentAnimationName = resourceId;
        this.currentWrapMode = WrapMode.Loop;
        // The quad is scaled to the texture's pixel size times the file's scale factor. A 200x100
        // texture with scale 0.01 becomes 2x1 units.
        this.placeHolder.transform.localScale = new Vector3(texture2D.texture2D.width * texture2D.scale, texture2D.texture2D.height * texture2D.scale, 1f);
        // Sorting is applied here because a newly created quad did not exist when the sorting
        // setters last ran.
        this.placeHolder.sortingLayerName = this.sortingLayerName;
        this.placeHolder.sortingOrder = this.sortingOrder;
    }

    /// <summary>
    /// Draws the current content rect as a green outline at z = 0 in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Rect contentRect = this.ContentRect;
        Gizmos.color = Color.green;
        Gizmos.DrawLine(new Vector3(contentRect.xMax, contentRect.yMax, 0f), new Vector3(contentRect.xMax, contentRect.yMin, 0f));
        Gizmos.DrawLine(new Vector3(contentRect.xMax, contentRect.yMin, 0f), new Vector3(contentRect.xMin, contentRect.yMin, 0f));
        Gizmos.DrawLine(new Vector3(contentRect.xMin, contentRect.yMin, 0f), new Vector3(contentRect.xMin, contentRect.yMax, 0f));
        Gizmos.DrawLine(new Vector3(contentRect.xMin, contentRect.yMax, 0f), new Vector3(contentRect.xMax, contentRect.yMax, 0f));
    }

    public void Stop()
    {
        this.swfAnimation.Stop();
    }

    /// <summary>
    /// The direction flag is passed through unchanged. Play uses true to return a paused clip to
    /// its start.
    /// </summary>
    public void Rewind(bool isForwardDirection)
    {
        this.swfAnimation.Rewind(isForwardDirection);
    }
}
