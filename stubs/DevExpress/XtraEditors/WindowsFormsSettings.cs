// Stand-in for DevExpress.XtraEditors.WindowsFormsSettings: the application font read from the .config's DefaultAppFont.
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace DevExpress.XtraEditors
{
    public static class WindowsFormsSettings
    {
        /// <summary>Font of the XtraForms created afterwards (their controls take it over); null keeps the Windows Forms font.</summary>
        public static Font DefaultFont { get; set; }

        /// <summary>
        /// Reads the applicationSettings section DevExpress.LookAndFeel.Design.AppSettings of the
        /// program's .config: DefaultAppFont "name;size" becomes DefaultFont. A missing file,
        /// section or setting, or an unreadable value, changes nothing.
        /// </summary>
        public static void LoadApplicationSettings()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
                XmlNode value = xmlDoc.SelectSingleNode("//applicationSettings/DevExpress.LookAndFeel.Design.AppSettings/setting[@name='DefaultAppFont']/value");
                string[] parts = value?.InnerText.Split(';');
                if (parts != null && parts.Length == 2 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float size) && size > 0)
                {
                    DefaultFont = new Font(parts[0], size);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
