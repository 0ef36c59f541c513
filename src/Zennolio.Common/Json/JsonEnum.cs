namespace Zennolio.Common.Json
{
    /// <summary>
    /// Json data types
    /// </summary>
    public enum JsonPropertyType
    {
        /// <summary>
        /// The order gives the implicit values 0 to 5, so inserting a member shifts every later
        /// value.
        /// </summary>
        String,
        Object,
        Array,
        Number,
        Bool, 
        Null,
    }

    /// <summary>
    /// Custom delegate used to set json properties in a more friendly way
    /// </summary>
    /// <param name="Property">The property to be set</param>
    public delegate void SetProperties(JsonObject Property);
}
