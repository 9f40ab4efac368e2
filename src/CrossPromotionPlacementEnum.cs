/// <summary>
/// Names a promotion placement and holds one promotion's settings: its image, timing and date
/// limits, session display rules and an optional background colour.
/// </summary>
public enum CrossPromotionPlacementEnum
{
    APP_LAUNCH,
}

public struct CrossPromotionData
{
    public bool Enabled;
    public UnityEngine.Texture2D Texture2d;
    public double Timeout;
    public long StartDate;
    public long ExpiryDate;
    public string ImageUrl;
    public string AffirmativeAction;
    public long SessionDisplayInterval;
    public long DisplayFromSession;

    /// <summary>
    /// Null leaves the colour unset.
    /// </summary>
    public UnityEngine.Color? BackgroundColor;
}
