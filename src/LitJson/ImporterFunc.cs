#region Header
/**
 * ImporterFunc.cs
 *   Delegates for data importers.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// Converts a parsed input value to a target type; the generic form is typed.
    /// </summary>
    internal delegate object ImporterFunc (object input);
    public delegate TValue ImporterFunc<TJson, TValue> (TJson input);
}
