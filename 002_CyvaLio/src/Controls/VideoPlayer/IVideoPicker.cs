/*
 * Declares one asynchronous call whose task result is a video file string.
 */
using System.Threading.Tasks;

namespace CyvaLio.Controls.VideoPlayer
{
    public interface IVideoPicker
    {
        Task<string> GetVideoFileAsync();
    }
}
