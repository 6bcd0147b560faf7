/*
 * Enum of JSON value kinds, keeping Int, Long and Double separate.
 */
namespace LitJson
{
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
