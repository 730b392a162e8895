#region Header
/**
 * WrapperFactory.cs
 *   Delegate for wrapper factory methods.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// Creates the empty wrapper that parsed values are loaded into.
    /// </summary>
    public delegate IJsonWrapper WrapperFactory ();
}
