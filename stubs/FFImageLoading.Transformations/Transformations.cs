// Stand-in for FFImageLoading.Transformations. Nothing is drawn here, so a transformation only
// holds its parameters.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    /// <summary>
    /// Crops the image to a circle with a border of the given width and "#RRGGBB" colour.
    /// </summary>
    public class CircleTransformation : ITransformation
    {
        public CircleTransformation()
        {
        }

        public CircleTransformation(double borderSize, string borderHexColor)
        {
            BorderSize = borderSize;
            BorderHexColor = borderHexColor;
        }

        public double BorderSize { get; set; }

        public string BorderHexColor { get; set; }
    }

    /// <summary>
    /// Rounds the corners with the given radius, cropping to the given width and height ratio.
    /// </summary>
    public class RoundedTransformation : ITransformation
    {
        public RoundedTransformation(double radius, double cropWidthRatio, double cropHeightRatio)
        {
            Radius = radius;
            CropWidthRatio = cropWidthRatio;
            CropHeightRatio = cropHeightRatio;
        }

        public double Radius { get; }

        public double CropWidthRatio { get; }

        public double CropHeightRatio { get; }
    }
}
