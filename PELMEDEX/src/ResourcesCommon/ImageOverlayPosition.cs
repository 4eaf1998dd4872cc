namespace PELMEDEX.ResourcesCommon
{
    /// <summary>
    /// Where an overlay image sits on a base image: a corner, full cover, or none.
    /// </summary>
    public enum ImageOverlayPosition
    {
        None = 0,
        TopLeft = 1,
        TopRight = 2,
        BottomRight = 3,
        BottomLeft = 4,
        Fill = 5
    }
}
