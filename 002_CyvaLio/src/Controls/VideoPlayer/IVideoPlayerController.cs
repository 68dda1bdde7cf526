/*
 * Defines three playback states and a controller contract with a settable status and a settable
 * duration.
 */
using System;

namespace CyvaLio.Controls.VideoPlayer
{
    public enum VideoStatus { NotReady, Playing, Paused }
    
    public interface IVideoPlayerController
    {
        VideoStatus Status { get; set; }
        TimeSpan Duration { get; set; }
    }
}
