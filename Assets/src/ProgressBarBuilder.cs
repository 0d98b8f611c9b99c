/*
 * Creates a ProgressBar under a card's transform and fills it with starCount stars, each playing
 * an SWF star animation, laid out in a row centred on startPosition. BuildProgressBar has to add
 * the ProgressBar component before BuildStars, which registers each star with it. It marks the
 * first star current only after all stars exist.
 */
using UnityEngine;
using Braredex.SWF;

public class ProgressBarBuilder {

    private const float STAR_OFFSET = 60f;

    private int starCount;
    private GameObject progressBar;
    private ProgressBar progressBarComponent;
    private CardComponent card;
    /// <summary>
    /// Local position of the row's centre inside the progress bar object.
    /// </summary>
    private Vector3 startPosition = new Vector3(0f, -295f, 0f);

    public ProgressBarBuilder(CardComponent card, int starCount) {
        this.starCount = starCount;
        this.card = card;
    }

    public ProgressBar BuildProgressBar() {
        progressBar = new GameObject("ProgressBar");
        progressBar.transform.parent = card.transform;
        progressBarComponent = progressBar.AddComponent<ProgressBar>();
        BuildStars();
        // Needs a starCount of at least 1, because SetCurrentStar reads stars[0].
        progressBarComponent.SetCurrentStar();
        return progressBarComponent;
    }

    void BuildStars() {
        // Centres the row. Five stars span 60 * 4 = 240, so startX is -120 and the stars sit at
        // -120, -60, 0, 60 and 120.
        float totalWidth = STAR_OFFSET * (starCount - 1);
        float startX = startPosition.x - totalWidth / 2f;
        Vector3 starPosition = new Vector3(startX, startPosition.y, startPosition.z);
        FileAsset starAsset = (FileAsset)Resources.Load("ProgressBar/progress_bar_star.swf");

        for (int i = 0; i < starCount; i++) {
            GameObject star = new GameObject("star_" + i);
            Transform starTransform = star.transform;
            AnimationPlayer player = star.AddComponent<AnimationPlayer>();
            SwfWrapper wrapper = star.AddComponent<SwfWrapper>();
            // Every star starts on the blue animation until ProgressBar recolours it.
            player.SetData(starAsset, "Blue small idle");
            wrapper.swfAnimation = player;
            wrapper.SortingLayerName = "Interactive";
            starTransform.parent = progressBar.transform;
            starTransform.localPosition = starPosition;
            starPosition.x += STAR_OFFSET;
            progressBarComponent.AddStar(star);
        }
    }
}
