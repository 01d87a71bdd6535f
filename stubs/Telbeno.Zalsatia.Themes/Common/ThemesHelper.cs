// Stand-in for the product's framework library Telbeno.Zalsatia.Themes, which can't be had: reads
// the current user's Office theme from the registry.
namespace Telbeno.Zalsatia.Themes.Common
{
    using Microsoft.Win32;

    /// <summary>
    /// Office theme helpers.
    /// </summary>
    public static class ThemesHelper
    {
        /// <summary>
        /// Answers the Office theme of the current user (1 blue, 2 silver, 3 black) and sets the
        /// Office version it was found under; answers -1 when there is none.
        /// </summary>
        public static int GetOfficeTheme(ref string officeVersion)
        {
            using (RegistryKey office = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office"))
            {
                if (office == null)
                {
                    return -1;
                }

                foreach (string version in office.GetSubKeyNames())
                {
                    using (RegistryKey common = office.OpenSubKey(version + @"\Common"))
                    {
                        object theme = common == null ? null : common.GetValue("Theme");
                        if (theme is int)
                        {
                            officeVersion = version;
                            return (int)theme;
                        }
                    }
                }
            }

            return -1;
        }
    }
}
