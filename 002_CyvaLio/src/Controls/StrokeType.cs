/*
 * Lists the three line styles a stroke can take: solid, dotted or dashed.
 */
namespace CyvaLio.Controls
{
    public enum StrokeType
    {
        Solid,
        Dotted,
        Dashed
    }
}
