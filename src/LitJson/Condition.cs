/*
 * Internal enum of JSON contexts: in array, in object, property, value, not-a-property.
 */
namespace LitJson
{
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }
}
