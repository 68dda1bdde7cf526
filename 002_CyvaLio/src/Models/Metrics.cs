/*
 * Keeps one shared Width and Height pair, created on the first read of Current.
 */
namespace CyvaLio.Models
{
    public class Metrics
    {
        static Metrics _current;

        public static Metrics Current => _current ?? (_current = new Metrics());
        protected Metrics() { }
        public double Width { get; set; }
        public double Height { get; set; }
    }


}
