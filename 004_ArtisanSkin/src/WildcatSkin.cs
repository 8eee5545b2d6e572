/*
 * A Rhino skin that renames the application "Artisan", supplies its icon from embedded resources
 * and hides the menu bar once the main window exists. Two private helpers read current-user
 * registry settings: a color string by value name, and a theme parsed from a stored word. Both
 * turn any failure into a fixed default.
 */
using System;
using Microsoft.Win32;
using Rhino.Runtime;
using ArtisanSkin.Properties;

namespace ArtisanSkin
{
    internal enum Theme

    {
        Light,
        Dark,
        Pink,
        Orange,
        Custom
    }

    public class WildcatSkin : Skin
    {
        protected override string ApplicationName
        {
            get { return "Artisan"; }
        }

        protected override System.Drawing.Bitmap MainRhinoIcon
        {
            // The resource icon is converted to a new bitmap on every read of this property.
            get { return Resources.tortelor_icono_2m8_icon.ToBitmap(); }
        }

        protected override void OnMainFrameWindowCreated()
        {
            // Hides Rhino's menu bar before the base handler runs.
            Rhino.ApplicationSettings.AppearanceSettings.MenuVisible = false;
            base.OnMainFrameWindowCreated();
        }

        private String GetColor(string id)
        {
            try
            {
                string color = string.Empty;
                RegistryKey registry = Registry.CurrentUser;
                // OpenSubKey returns null for an absent key, so the next call throws and the catch
                // returns "#000000"; a missing value fails the same way at ToString.
                registry = registry.OpenSubKey("Software", /* isWritable = */ true);
                registry = registry.OpenSubKey("TorteLor", /* isWritable = */ true);
                registry = registry.OpenSubKey("3.0", /* isWritable = */ true);
                color = registry.GetValue(id).ToString();
                return color;
            }
            catch (Exception ex)
            {
                return "#000000";
            }
        }

        private Theme GetTheme()
        {
            try
            {
                string theme = string.Empty;
                RegistryKey registry = Registry.CurrentUser;
                registry = registry.OpenSubKey("Software", /* isWritable = */ true);
                registry = registry.OpenSubKey("Artisan", /* isWritable = */ true);
                // Here absent keys yield Dark, but a missing "theme" value still throws and
                // reaches the catch.
                if (registry == null) return Theme.Dark;
                registry = registry.OpenSubKey("5.0", /* isWritable = */ true);
                if (registry == null) return Theme.Dark;
                theme = registry.GetValue("theme").ToString();
                // Matching is exact and case-sensitive, so "dark" or "LIGHT" fall through to Dark,
                // and Light is never returned.
                if (theme == "DARK") return Theme.Dark;
                if (theme == "PINK") return Theme.Pink;
                if (theme == "ORANGE") return Theme.Orange;
                if (theme == "CUSTOM") return Theme.Custom;
                else return Theme.Dark;
            }
            catch (Exception ex)
            {
                return Theme.Dark;
            }
        }
    }
}
