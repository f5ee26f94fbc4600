/*
 * Supplies the texts of an About view: a product version from the entry assembly's description
 * attribute, a release line from the entry assembly's version number, and the version of the
 * running runtime. The support web and e-mail addresses are chosen once, in the constructor, from
 * the region stored under the SplashScreen settings, and they stay null when no region matches.
 */
using RalroTia.Contracts;
using System;
using System.Reflection;
using SellaVia;

namespace RalroTia.Windows.ViewModels.Host
{
    public class AboutViewModel
    {
        /// <summary>
        /// Reads the first AssemblyDescriptionAttribute declared on the entry assembly itself
        /// (inherit is false) and puts the product name in front of it.
        /// </summary>
        public string Version => "RalroTia " + ((AssemblyDescriptionAttribute)Assembly.GetEntryAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false)[0]).Description;
        public string Release => $"Release {Assembly.GetEntryAssembly().GetName().Version.ToString()} - 27.05.2026";
        public string Creators => "Creators of the program";
        public string Cooperation => "In cooperation with";
        public string Title => "About RalroTia";
        public string FrameworkVersion => $".NET Framework {Environment.Version.ToString()}";

        public string WebAdress { get; set; }
        public string EmailAdress { get; set; }

        public AboutViewModel()
        {
            // The stored region defaults to "UnitedKingdom". If the setting does not parse as
            // ERegion, both addresses stay null. TryParse also accepts numeric strings.
            var validRegionInSettings = Enum.TryParse((string)Setting.GetValue("SplashScreen", "Region", ERegion.UnitedKingdom.ToString()), out ERegion region);
            if (validRegionInSettings)
            {
                SetRegion(region);
            }
        }

        /// <summary>
        /// Only Australia and UnitedKingdom assign addresses; every other region leaves both
        /// properties null.
        /// </summary>
        private void SetRegion(ERegion region)
        {
            switch (region)
            {
                case ERegion.Australia:
                    WebAdress = "https://au.vendor.example/";
                    EmailAdress = "support.au@vendor.example";
                    break;
                case ERegion.UnitedKingdom:
                    WebAdress = "https://uk.vendor.example/";
                    EmailAdress = "info.uk@vendor.example";
                    break;
                default:
                    break;
            }
        }
    }
}
