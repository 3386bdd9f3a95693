namespace Microsoft.MSRA.MS2.LLK.Data
{
    /// <summary>
    /// The kind of a picture's property value.
    /// </summary>
    public enum Property_Kind
    {
        Text
    }
}
