/*
 * Lists three text styles, Short, String and Long, for turning date-times into text.
 */
namespace CyvaLio.Converters
{
    public enum DatetimeToHumanTextStyle
    {
        Short,
        String,
        Long
    }
}
