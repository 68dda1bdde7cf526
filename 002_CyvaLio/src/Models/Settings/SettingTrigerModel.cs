/*
 * Pairs a settings entry's name and parameter string with the command it runs.
 */
using System;
using Xamarin.Forms;

namespace CyvaLio.Models.Settings
{
    internal class SettingTrigerModel
    {
        public string Name { get; set; }
        public string Parameters { get; set; }
        public Command Action { get; set; }
    }
}
