#region Header
/**
 * JsonToken.cs
 *   Internal representation of the tokens used by the lexer and the parser.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// Token kinds returned by the reader; None means no token has been read yet.
    /// </summary>
    public enum JsonToken
    {
        None,

        ObjectStart,
        PropertyName,
        ObjectEnd,
        ArrayStart,
        ArrayEnd,

        Int,
        Long,
        Double,
        String,
        Boolean,
        Null
    }
}
