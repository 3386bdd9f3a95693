namespace Microsoft.MSRA.MS2.LLK.Logic
{
    /// <summary>
    /// The state of a cell: BLANK (0) is empty, ENTITY holds a block.
    /// </summary>
    enum Status
    {
        BLANK = 0,
        ENTITY
    }

    /// <summary>
    /// The piece of a link path; each value is a 48-pixel frame of LinkLines.png.
    /// </summary>
    enum LinkPathType
    {
        Horizon = 0,
        Vertical = 1,
        TopLeft = 2,
        TopRight = 3,
        BottomLeft = 4,
        BottomRight = 5,
        HorizonBar = Horizon
    }
}
