/*
 * Shows the saved theme and font size in a radio group and a combo box, and on Apply sets the
 * DevExpress skin, writes the font into the application's configuration file and saves both
 * choices through FileInfoHelper. The constructor loads the saved choices into the controls.
 * selectIndex remembers the font index that was last loaded or applied, so Apply prompts for a
 * restart only when the font index has changed. UpdateAppConfig loads the XML configuration, has
 * UpdateSettingNode edit or add one setting under the DevExpress AppSettings section, and then
 * saves the file.
 */
using DevExpress.LookAndFeel;
using MileVo;
using BrireToCamModel.Entitys;
using System;
using System.Windows.Forms;
using System.Xml;

namespace SelneLix.Views
{
    public partial class ThemeSetting : BaseForm
    {
        /// <summary>
        /// Font-size index from the saved settings, or from the last Apply; Apply compares against
        /// it to decide whether to show the restart notice.
        /// </summary>
        private int selectIndex = 0;

        public ThemeSetting()
        {
            InitializeComponent();
            SoftwareTopicSetting e_SoftwareTopic = FileInfoHelper.GetModelFromFile<SoftwareTopicSetting>(FileInfoHelper.GetSoftwareTopicConfigFileName());
            // When no saved settings come back, the controls keep their designer values.
            if (e_SoftwareTopic != null)
            {
                switch (e_SoftwareTopic.softwareTopic)
                {
                    case BrireToCamModel.Enums.E_SoftwareTopic.Default:
                        radioGroup1.SelectedIndex = 0;
                        break;
                    case BrireToCamModel.Enums.E_SoftwareTopic.SevenClassic:
                        radioGroup1.SelectedIndex = 1;
                        break;
                    // Each saved topic is mapped to its radio position, in the order the items
                    // were added in the designer.
                    case BrireToCamModel.Enums.E_SoftwareTopic.DevExpressDark:
                        radioGroup1.SelectedIndex = 2;
                        break;
                    case BrireToCamModel.Enums.E_SoftwareTopic.VisualStudio2013Blue:
                        radioGroup1.SelectedIndex = 3;
                        break;
                    default:
                        break;
                }
                comboBoxEdit1.SelectedIndex = e_SoftwareTopic.FontSizeSelectIndex;
                selectIndex = e_SoftwareTopic.FontSizeSelectIndex;
            }
        }

        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            // Setting DialogResult on a modally shown form closes it without saving anything.
            this.DialogResult = DialogResult.Cancel;
        }

        private void btn_Reset_Click(object sender, EventArgs e)
        {
            // Only the controls are reset; nothing is written until Apply is clicked.
            radioGroup1.SelectedIndex = 0;
            comboBoxEdit1.SelectedIndex = 0;
        }

        private void btn_Apply_Click(object sender, EventArgs e)
        {
            SkinStyle skinStyle;
            switch (radioGroup1.SelectedIndex)
            {
                case 0:
                    skinStyle = SkinStyle.WXI;
                    break;
                case 1:
                    skinStyle = SkinStyle.SevenClassic;
                    break;
                case 2:
                    skinStyle = SkinStyle.DevExpressDark;
                    break;
                case 3:
                    skinStyle = SkinStyle.VisualStudio2013Blue;
                    break;
                // Covers the case where no radio item is selected (index -1).
                default:
                    skinStyle = SkinStyle.WXI;
                    break;
            }
            // The skin takes effect at once, but the font is only written to the configuration
            // file here.
            UserLookAndFeel.Default.SetSkinStyle(skinStyle);
            // Combo items step by 4pt starting at 9pt, so index 2 gives 9 + 2*4 = 17, matching the
            // "17pt" item; the setting value becomes "Tahoma;17".
            int fontSize = 9 + comboBoxEdit1.SelectedIndex * 4;
            UpdateAppConfig(fontSize.ToString());

            FileInfoHelper.SaveModelToFile(new SoftwareTopicSetting()
            {
                softwareTopic = (BrireToCamModel.Enums.E_SoftwareTopic)radioGroup1.SelectedIndex,
                FontSizeSelectIndex = comboBoxEdit1.SelectedIndex,
            }, FileInfoHelper.GetSoftwareTopicConfigFileName());
            // The notice appears only when the font index differs from the one last loaded or
            // applied, and selectIndex is then updated so a repeated Apply stays silent.
            if (selectIndex != comboBoxEdit1.SelectedIndex)
            {
                FormShowHelper.ShowMessage("字体更改成功，重启后生效", "提示", MessageBoxButtons.OK);
                selectIndex = comboBoxEdit1.SelectedIndex;
            }

        }


        public static void UpdateAppConfig(string fontSize)
        {
            // Uses the configuration file path of the current AppDomain; failures are written to
            // the console and swallowed, so the caller never sees them.
            string configFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(configFile);

                // 更新设置
                UpdateSettingNode(xmlDoc, "DefaultAppFont", @"Tahoma;" + fontSize);

                xmlDoc.Save(configFile);
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred: " + ex.Message);
            }
        }


        private static void UpdateSettingNode(XmlDocument xmlDoc, string settingName, string valueText)
        {
            // Without the DevExpress AppSettings section nothing is changed, and the file is saved
            // back unchanged.
            XmlNode settingsNode = xmlDoc.SelectSingleNode("//applicationSettings/DevExpress.LookAndFeel.Design.AppSettings");
            if (settingsNode == null)
                return;

            // settingName is inserted directly into the XPath expression to find the matching
            // setting element.
            XmlNode settingNode = settingsNode.SelectSingleNode($"setting[@name='{settingName}']");
            if (settingNode == null)
            {
                // 如果节点不存在，新建节点
                settingNode = xmlDoc.CreateElement("setting");
                // Builds a setting element with name and serializeAs="String" attributes and a
                // value child holding valueText.
                settingNode.Attributes.Append(xmlDoc.CreateAttribute("name")).Value = settingName;
                settingNode.Attributes.Append(xmlDoc.CreateAttribute("serializeAs")).Value = "String";
                XmlNode valueNode = xmlDoc.CreateElement("value");
                valueNode.InnerText = valueText;
                settingNode.AppendChild(valueNode);
                settingsNode.AppendChild(settingNode);
            }
            else
            {
                // 更新节点的值
                XmlNode valueNode = settingNode.SelectSingleNode("value");
                // An existing setting that has no value child is left as it is.
                if (valueNode != null)
                {
                    valueNode.InnerText = valueText;
                }
            }
        }

    }
}
