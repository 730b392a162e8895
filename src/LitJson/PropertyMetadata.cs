#region Header
/**
 * PropertyMetadata.cs
 *   Stores information about JSON serializable properties.
 **/
#endregion


using System;
using System.Reflection;


namespace LitJson
{
    /// <summary>
    /// Cached reflection data for one serializable member; IsField tells a field from a property.
    /// </summary>
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }
}
