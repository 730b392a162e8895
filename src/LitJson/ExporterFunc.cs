#region Header
/**
 * ExporterFunc.cs
 *   Delegates for data exporters.
 **/
#endregion

namespace LitJson
{
    /// <summary>
    /// Writes one object to JSON; the generic form is the public typed version.
    /// </summary>
    internal delegate void ExporterFunc (object obj, JsonWriter writer);
    public delegate void ExporterFunc<T> (T obj, JsonWriter writer);
}
