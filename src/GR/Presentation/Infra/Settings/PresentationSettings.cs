/*
 * Exposes the saved printer settings from the application settings store. Assigning a new value
 * saves the whole store immediately, so the choice persists across runs.
 */
using System.Drawing.Printing;
using Properties = global::Presentation.Infra.Properties;

namespace GR.Presentation.Infra.Settings
{
    public static class PresentationSettings
    {
        public static PrinterSettings PrinterSettings
        {
            get { return Properties.Settings.Default.PrinterSettings; }
            set
            {
                Properties.Settings.Default.PrinterSettings = value;
                Properties.Settings.Default.Save();
            }
        }
    }
}
