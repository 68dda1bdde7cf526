using System;
using Solnenia_MobileApiModels.Shared;

namespace CyvaLio.Settings
{
    public static class ApiSettings
    {
        /// <summary>
        /// The server the app talks to. The default is the server stand-in on this machine;
        /// tests point it at their own.
        /// </summary>
        public static string ApiUrlBase { get; set; } = "http://localhost:5080/";

        /// <summary>
        /// A production build refreshes only sign-ins that were made against production.
        /// </summary>
        public static bool IsProduction => true;

        public static EnvironmentType TargetEnvironment { get; set; } = EnvironmentType.Production;

        /// <summary>
        /// The parent of the share library's top-level categories.
        /// </summary>
        public static readonly Guid baseShareGuid = new Guid("5d1b9a52-0c43-4f1e-9b7a-2f6a1c3e8d00");
    }

    /// <summary>
    /// Set by the platform head from the installed package at start-up.
    /// </summary>
    public static class BuildInfo
    {
        public static string VersionName { get; set; }
        public static int VersionNumber { get; set; }
    }
}

namespace CyvaLio.Settings
{
    public static class PushNotificationSettings
    {
        /// <summary>
        /// The company the device registers for, as the server knows it.
        /// </summary>
        public const string CompanyId = "17";
    }
}
