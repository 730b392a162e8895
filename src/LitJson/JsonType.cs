#region Header
/**
 * JsonType.cs
 *   Enumeration containing all valid JSON data types.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// Kinds of JSON values; None is an empty or unset value.
    /// </summary>
    public enum JsonType
    {
        None,

        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }
}
