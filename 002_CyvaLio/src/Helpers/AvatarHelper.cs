using System;
using System.Threading.Tasks;
using CyvaLio.Helpers.Interfaces;
using Xamarin.Forms;

namespace CyvaLio.Helpers
{
    /// <summary>
    /// The signed-in member's photo on the server.
    /// </summary>
    public static class AvatarHelper
    {
        /// <summary>
        /// Photos are cropped square and scaled to this many pixels a side before they go up.
        /// </summary>
        const float AvatarSize = 500;

        public static async Task SetNewAvatar(byte[] imageBytes)
        {
            var resized = DependencyService.Get<IResizeImageHelper>().CropAndResizeImageBytes(imageBytes, AvatarSize, AvatarSize, true);
            if (!await App.MobileApi.CustomerService.SetCustomerAvatar(resized))
            {
                throw new InvalidOperationException("The server did not take the photo.");
            }
        }

        public static async Task RemoveAvatar()
        {
            if (!await App.MobileApi.CustomerService.RemoveCustomerAvatar())
            {
                throw new InvalidOperationException("The server did not remove the photo.");
            }
        }
    }
}
