/*
 * Option sets for capturing and storing media. The base holds a target directory, a file name and
 * optional size and quality limits, and its protected constructor means only the subclasses can be
 * created. The camera and video subclasses add a default camera and a save-on-capture flag that
 * starts as true. Video options also default to high quality and a ten-minute length.
 */
using System;

namespace CyvaLio.Services.Media
{
	public class MediaStorageOptions
	{
		protected MediaStorageOptions()
		{

		}

		public string Directory { get; set; }
		public string Name { get; set; }

		public int? MaxPixelDimension { get; set; }
		public int? PercentQuality { get; set; }
	}

	public class CameraMediaStorageOptions : MediaStorageOptions
	{
		public CameraMediaStorageOptions()
		{
            SaveMediaOnCapture = true;
        }

		public CameraDevice DefaultCamera { get; set; }

		public bool SaveMediaOnCapture { get; set; }
	}

	public class VideoMediaStorageOptions : MediaStorageOptions
	{
		public VideoMediaStorageOptions()
		{
			Quality = VideoQuality.High;
			DesiredLength = TimeSpan.FromMinutes(10);
			SaveMediaOnCapture = true;
		}

		public CameraDevice DefaultCamera { get; set; }

		public bool SaveMediaOnCapture { get; set; }

		public TimeSpan DesiredLength { get; set; }

		public VideoQuality Quality { get; set; }
	}
}
