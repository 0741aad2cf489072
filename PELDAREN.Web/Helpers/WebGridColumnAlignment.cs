/*
 * Horizontal alignment of a grid column's cells: left or centred.
 */
namespace PELDAREN.Helpers
{
    public enum WebGridColumnAlignment
    {
        Left,
        Center
    }
}
