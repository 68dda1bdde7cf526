/*
 * Declares one call that crops and resizes image bytes to a width and height, optionally rotating
 * them.
 */
namespace CyvaLio.Helpers.Interfaces
{
    public interface IResizeImageHelper
    {
        byte[] CropAndResizeImageBytes(byte[] byteArray, float width, float height, bool needsRotate);
    }
}
