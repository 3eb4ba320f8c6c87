/*
 * Enumeration of the value types a parameter can hold, with None as zero.
 */
namespace CreativeSpore.SuperTilemapEditor
{
    public enum eParameterType
    {
        None = 0,
        Bool = 1,
        Int = 2,
        Float = 3,
        Object = 4,
        String = 5,
    }
}
