/*
 * Image bytes with a flag saying whether they need rotating.
 */
namespace CyvaLio.Models.Images
{
    public class ResizeImage
    {
        public byte[] Bytes { get; set; }
        public bool NeedsRotate { get; set; }
    }
}
