/*
 * Lists the two directions a separator can run: vertical or horizontal.
 */
namespace CyvaLio.Controls
{
    public enum SeparatorOrientation
    {
        Vertical,
        Horizontal
    }
}
