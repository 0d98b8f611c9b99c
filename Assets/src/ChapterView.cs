/*
 * Builds one chapter's slice of the scrolling map. It first shows placeholder clouds and a caption
 * over the chapter's width. Once the chapter data is ready, it adds background quads, animated
 * media objects and level icons, then hides or fades out the placeholder. Init picks how to wait
 * for the data. A full chapter waits for MapLogic's ChapterWasLoaded event. A downloadable chapter
 * whose JSON is in storage parses that JSON and then waits for the same event. Any other chapter
 * waits for the content updater to report this chapter downloaded, then loads and fills it
 * directly. OnDestroy removes whichever handlers Init added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Braredex.Network.ContentUpdater;
using Braredex.SWF;

public class ChapterView : MonoBehaviour
{
	/// <summary>
	/// Renderers of the three placeholder cloud quads, in creation order; FillChapter either
	/// deactivates them at once or FadeOutTemplate fades their material alpha first.
	/// </summary>
	private readonly List<MeshRenderer> chapterTemplateElements = new List<MeshRenderer>();

	/// <summary>
	/// Replaced by the parsed chapter instance when OnChapterWasLoaded or NewChapterLoaded runs, so
	/// later reads see the filled-in data.
	/// </summary>
	public Chapter currentChapter;

	public List<LevelView> levelViews;

	/// <summary>
	/// World x where this chapter begins; every placeholder position is computed relative to it.
	/// </summary>
	public int offset;

	private int chapterIndex;

	private GameObject text;

	/// <summary>
	/// Removes both handlers that Init may have added; the null checks skip removal when the
	/// singleton or updater is already gone.
	/// </summary>
	private void OnDestroy()
	{
		if (MapLogic.Instance != null)
		{
			MapLogic.Instance.ChapterWasLoaded -= OnChapterWasLoaded;
		}
        if (Holder.ContentUpdater != null)
        {
            Holder.ContentUpdater.TransactionStateChanged -= NewChapterLoaded;
        }
	}

	/// <summary>
	/// The placeholder is built before any branch so something is visible while chapter data is
	/// still pending.
	/// </summary>
	public void Init(Chapter chapter, int currentOffset, int chapterNumber)
	{
		this.chapterIndex = chapterNumber;
		this.currentChapter = chapter;
		this.offset = currentOffset;
		CreateChapterTemplate();
		// Chapter data is already complete, so only the MapLogic event is needed to trigger
		// filling.
		if (this.currentChapter.isFullChapter)
		{
			GameModel.Map.MarkChapterModelLoaded(this.currentChapter);
			MapLogic.Instance.ChapterWasLoaded += OnChapterWasLoaded;
			return;
		}
		if (this.currentChapter.IsDownloadable)
		{
            // The JSON is already in local storage: parse it first; OnChapterParced then
            // subscribes to the MapLogic event.
            if (Holder.Storage.CheckJsonExists(currentChapter.filename))
			{
                Holder.ResourceLoader.LoadJson<ChapterJsonObject>(this.currentChapter.filename, OnChapterParced);
			}
			else
			{
				// Nothing local yet: wait until the content updater reports this chapter as
				// downloaded.
				GameModel.Map.MarkChapterModelLoaded(this.currentChapter);
				Holder.ContentUpdater.TransactionStateChanged += NewChapterLoaded;
			}
		}
		else
		{
			GameModel.Map.MarkChapterModelLoaded(this.currentChapter);
			Holder.ContentUpdater.TransactionStateChanged += NewChapterLoaded;
		}
	}

	/// <summary>
	/// Reacts only to events for this chapter's id that are both in the Loaded state and of the
	/// Chapter content type; it then takes the chapter from the course list by id and loads its
	/// JSON together with its files in the Chapter resource context.
	/// </summary>
	private void NewChapterLoaded(UpdatetContentInfo obj)
	{
		if (obj.contentId == currentChapter.id && obj.downloadState == DownloadState.Loaded && obj.contentType == ContentType.Chapter)
		{
			currentChapter = GameModel.Map.course.chapters.Find((Chapter c) => { return c.id == obj.contentId; });

			Holder.ResourceLoader.LoadJsonWithFiles<ChapterJsonObject>(currentChapter.filename, OnChapterLoadedOnMapParced, LoadBase.ResourceContext.Chapter);
		}
	}
	
	/// <summary>
	/// Вызывается, когда происходил дозагруз данных при пролистывания карты
	/// </summary>
	private void OnChapterLoadedOnMapParced(ChapterJsonObject chapterJson)
	{
		Chapter chapter = GameModel.Map.ParceChapter(chapterJson);

		// Passing false makes FillChapter fade the placeholder out instead of hiding it instantly.
		OnChapterWasLoaded(chapter, false);
	}

	/// <summary>
	/// The left cloud's centre sits half its texture width left of offset, so its right edge meets
	/// the chapter start. The right cloud mirrors this at offset + width, and the white quad spans
	/// the chapter at a height of 768. Example: offset 2048, width 1024, left texture 256 wide
	/// gives a left cloud centred at 1920, covering 1792 to 2048.
	/// </summary>
	private void CreateChapterTemplate()
	{
		var material = Resources.Load<Material>("Clouds/left");
		CreateCloudChapterObject("cloud_left", material, new Vector3(offset - material.mainTexture.width / 2f, 0, -100), new Vector3(material.mainTexture.width, material.mainTexture.height, 1));
		material = Resources.Load<Material>("Clouds/right");
		CreateCloudChapterObject("cloud_right", material, new Vector3(offset + currentChapter.width + material.mainTexture.width / 2f, 0, -100), new Vector3(material.mainTexture.width, material.mainTexture.height, 1));
		material = Resources.Load<Material>("Clouds/white");
		CreateCloudChapterObject("white", material, new Vector3(offset + currentChapter.width / 2f, 0, -100), new Vector3(currentChapter.width, 768, 1));

		// The caption is centred over the chapter at z -101, one unit off the clouds' z of -100.
		text = (GameObject)Instantiate(Resources.Load("Clouds/ChapterText"));
		text.transform.position = new Vector3(offset + currentChapter.width / 2f, 0, -101);
		text.transform.parent = transform;
	}

	/// <summary>
	/// Scale equals the requested size in world units, and a BoxCollider2D is added. Position is
	/// set before parenting, and the Transform.parent setter keeps world position, so pos is a
	/// world coordinate. The renderer is recorded for later hiding or fading.
	/// </summary>
	public void CreateCloudChapterObject(string name, Material mat, Vector3 pos, Vector3 scale)
	{
		GameObject go = Instantiate(Resources.Load("Quad")) as GameObject;
		var meshRenderer = go.GetComponent<MeshRenderer>();
		go.AddComponent<BoxCollider2D>();
		meshRenderer.material = mat;
		go.transform.localScale = scale;
		go.transform.position = pos;
		go.transform.parent = transform;
		go.name = name;

		chapterTemplateElements.Add(meshRenderer);
	}

	/// <summary>
	/// Вызывается, когда дозагружен файл главы после её парсинга
	/// </summary>
	private void OnChapterParced(ChapterJsonObject chapterJson)
	{
		// The parsed result is discarded here; the chapter instance arrives later as the argument
		// of ChapterWasLoaded and replaces currentChapter.
		GameModel.Map.ParceChapter(chapterJson);
        GameModel.Map.MarkChapterModelLoaded(currentChapter);
		MapLogic.Instance.ChapterWasLoaded += OnChapterWasLoaded;
	}

	/// <summary>
	/// Вызывается, когда дозагружен спрайтшит после парсинга в курсе
	/// </summary>
	private void OnChapterWasLoaded(Chapter chapter, bool isFirst)
	{
		// Ignores events for other chapters; the handler removes itself on the first match, so
		// filling runs once per subscription.
		if (chapter == null || chapter.id != this.currentChapter.id)
		{
			return;
		}
		MapLogic.Instance.ChapterWasLoaded -= OnChapterWasLoaded;
		this.currentChapter = chapter;
		FillChapter(isFirst);
	}

	/// <summary>
	/// isCreateOpened true hides the placeholder immediately before content is built; false builds
	/// the content first and then fades the placeholder out.
	/// </summary>
	private void FillChapter(bool isCreateOpened)
	{
		if (isCreateOpened)
		{
			foreach (var mr in chapterTemplateElements)
			{
				mr.gameObject.SetActive(false);
			}
			text.SetActive(false);
		}

		float backgroundOffset = 0;
		foreach (string t in this.currentChapter.backgroundTextureIds)
		{
			CreateBackground(t, ref backgroundOffset);
		}
		foreach (Media t in this.currentChapter.mediaObjects)
		{
			CreateMapMediaObject(t);
		}
		BuildIcons();

		if (!isCreateOpened)
		{
			StartCoroutine(FadeOutTemplate());
		}
	}

	/// <summary>
	/// Alpha falls linearly from 1 to 0 over one second of Time.time; 0.25 s after start it is
	/// 0.75. The quads are deactivated once the second has passed.
	/// </summary>
	private IEnumerator FadeOutTemplate()
	{
		text.SetActive(false);
		var startTime = Time.time;
		while (Time.time - startTime < 1)
		{
			foreach (var spriteRenderer in chapterTemplateElements)
			{
				var color = spriteRenderer.material.color;
				color.a = (1 - ((Time.time - startTime) / 1));
				spriteRenderer.material.color = color;
			}
			yield return null;
		}
		foreach (var spriteRenderer in chapterTemplateElements)
		{
			spriteRenderer.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Backgrounds are laid left to right in local space from x 0, each centred at offset +
	/// width/2, and then offset advances by the width. Example: widths 512 and 1024 give centres
	/// 256 and 1024, and the offset ends at 1536. z 5000 is the farthest of anything this view
	/// creates. Parenting happens first, so the position is local.
	/// </summary>
	private void CreateBackground(string background, ref float backgroundOffset)
	{
		GameObject gameObject = (GameObject)Instantiate(Resources.Load("Quad"));
		gameObject.transform.parent = transform;
		var texture = Holder.ResourceLoader.GetTexture2D(background);
		MeshRenderer spriteRenderer = gameObject.GetComponent<MeshRenderer>();
		spriteRenderer.material = new Material(Resources.Load<Shader>("shader")) { mainTexture = texture.texture2D };
		try
		{
			gameObject.transform.localScale = new Vector3(texture.texture2D.width, texture.texture2D.height, 1);
			gameObject.transform.localPosition = new Vector3(backgroundOffset + texture.texture2D.width / 2f, 0, 5000);
			backgroundOffset += texture.texture2D.width;
		}
		catch (Exception ex)
		{
			// Logs the chapter id with the error, then rethrows so the failure still propagates.
			Debug.Log(ex.Message + " " + ex.StackTrace + " " + currentChapter.id);
			throw;
		}
	}

    /// <summary>
    /// Skips media with an empty id. The SWF is cached before the player reads it.
    /// </summary>
    private void CreateMapMediaObject(Media media)
    {
        if (string.IsNullOrEmpty(media.media.id))
        {
            return;
        }

        Holder.ResourceLoader.PutSWFinCache(media.media.id);
        GameObject gameObject = new GameObject("SWFAnimation");
        var animationPlayer = gameObject.AddComponent<AnimationPlayer>();
        animationPlayer.ShouldUpdateOnHide = false;
        animationPlayer.SetData(media.media.id, media.media.label);
        animationPlayer.Play();
        // The outer object carries the map position; the animation is its child.
        GameObject mediaGameObject = new GameObject("MapMedia " + media.media.id);
        // A collider and banner link are added only when an in-app URL is given.
        if (!string.IsNullOrEmpty(media.inAppUrl))
        {
            gameObject.AddComponent<BoxCollider2D>();
            var banner = gameObject.AddComponent<KindergartenMapBanner>();
            banner.SetUpLink(media.inAppUrl);
        }

        mediaGameObject.transform.parent = transform;
        gameObject.transform.parent = mediaGameObject.transform;
        // Media y is negated when placed; foreground media uses z 1000 and the rest use z 3000.
        mediaGameObject.transform.localPosition = new Vector3(media.position.x, media.position.y * -1, media.isForeground ? 1000 : 3000);
    }

	/// <summary>
	/// Creates one icon per main level, then per extra level. `a` holds the first non-empty id
	/// GetNextLevelId returns, and only the icon whose id equals it gets isNextLevel, set before
	/// Init. That id can belong to the next chapter, in which case no icon here matches.
	/// </summary>
	private void BuildIcons()
	{
		List<LevelHeader> source = new List<LevelHeader>();
		this.levelViews = new List<LevelView>();
		source.AddRange(this.currentChapter.mainLevels);
		source.AddRange(this.currentChapter.extraLevels);
		string a = string.Empty;
		foreach (LevelHeader current in source)
		{
			if (string.IsNullOrEmpty(a) && !string.IsNullOrEmpty(this.GetNextLevelId(current)))
			{
				a = this.GetNextLevelId(current);
			}
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("container_level_"));
			gameObject.name = "level_" + current.id;
			gameObject.transform.parent = base.transform;
			LevelView component = gameObject.GetComponent<LevelView>();
			this.levelViews.Add(component);
			if (current.id == a)
			{
				component.isNextLevel = true;
			}
			component.Init(current);
		}
	}

	/// <summary>
	/// Returns empty when this chapter has no paywall entry. If the last played level is in this
	/// purchased chapter and is not its last level, only the chapter's last open level returns its
	/// own id. If the last played level is this chapter's last level, every level returns the next
	/// chapter's last open level when that chapter is purchased. Otherwise only this chapter's last
	/// open level returns its own id. All other cases return empty.
	/// </summary>
	private string GetNextLevelId(LevelHeader level)
	{
		string result = string.Empty;
		if (GameModel.PaywallInfo.GetPaywallItemInfo(this.currentChapter.paywallId) == null)
		{
			return result;
		}
		if (this.currentChapter.ContainsLevel(GameModel.Player.LastLevelPlayedId) && GameModel.PaywallInfo.GetPaywallItemInfo(this.currentChapter.paywallId).purchased && !this.currentChapter.IsLastLevelInChapter(GameModel.Player.LastLevelPlayedId))
		{
			if (level.id == this.currentChapter.GetLastOpenLevel())
			{
				result = level.id;
				return result;
			}
		}
		else if (this.currentChapter.IsLastLevelInChapter(GameModel.Player.LastLevelPlayedId))
		{
			Chapter nextChapter = GameModel.Map.course.GetNextChapter(this.currentChapter.id);
			PaywallItem paywallItemInfo = GameModel.PaywallInfo.GetPaywallItemInfo(nextChapter.paywallId);
			if (paywallItemInfo != null && paywallItemInfo.purchased)
			{
				result = nextChapter.GetLastOpenLevel();
				return result;
			}
			if (this.currentChapter.IsLastLevelInChapter(GameModel.Player.LastLevelPlayedId) && level.id == this.currentChapter.GetLastOpenLevel())
			{
				result = level.id;
				return result;
			}
		}
		return result;
	}
}
