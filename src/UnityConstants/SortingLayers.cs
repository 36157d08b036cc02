/*
 * Holds the Default and Interface sorting layer values as int constants.
 */
namespace UnityConstants
{
    public static class SortingLayers
    {
        public const int Default = 0;

        public const int Interface = -1779621447;
    }
}
