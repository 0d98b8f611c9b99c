/*
 * Plain set of text appearance fields; ScoreTextSettings fills in one preset.
 */
using UnityEngine;

public class StandaloneTextSettings
{
    public Color fontColor;
    public float characterSize;
    public int fontSize;
    public TextAnchor textAnchor;
    public TextAlignment textAlignment;
}
