/*
 * Returns the built-in license string for version 2023 or 2024, with 2024 as the default, and an
 * empty string otherwise.
 */
namespace BelviLix.Plugins.Application.EssentialObjects.License
{
    public static class EoLicense
    {
        public static string GetLicense(int version = 2024)
        {
            switch (version)
            {
                case 2023:
                    return "YOUR_EO_LICENSE_KEY_2023";
                case 2024:
                    return "YOUR_EO_LICENSE_KEY_2024";
            }

            return string.Empty;
        }
    }
}
