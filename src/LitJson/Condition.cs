#region Header
/**
 * Condition.cs
 *   Stores the states for the automaton.
 **/
#endregion


namespace LitJson
{
    /// <summary>
    /// Parser states that track where in an array or object the reader is.
    /// </summary>
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
