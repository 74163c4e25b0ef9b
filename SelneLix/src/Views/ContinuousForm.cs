/*
 * Edits the continuous-collection settings kept in the file named by GetContinuousConfigFileName.
 * The constructor loads them, Load copies them into the editors, and OK validates them, writes
 * them back and then sets this run's start state. Callers read Config after ShowDialog returns OK.
 * On Cancel nothing is written, and Config keeps the loaded values.
 */
using MileVo;
using BrireToCamModel.Entitys;
using BrireToCamModel.Enums;
using Globalization;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace SelneLix.Views
{
    /// <summary>
    /// 连续采集设置：保存目录、次数、时间和间隔，保存在 continuous.json
    /// </summary>
    public partial class ContinuousForm : BaseForm
    {
        /// <summary>
        /// 连续采集配置（确定后包含本次的结束时间）
        /// </summary>
        public ContinuousSetting Config { get; private set; }

        public ContinuousForm()
        {
            InitializeComponent();
            // A null result from the file falls back to defaults, so Config is never null after
            // construction.
            Config = FileInfoHelper.GetModelFromFile<ContinuousSetting>(FileInfoHelper.GetContinuousConfigFileName()) ?? new ContinuousSetting();
        }

        private void ContinuousForm_Load(object sender, EventArgs e)
        {
            // Adds one ListItem per E_TimeUnit value, in ascending value order, each showing its
            // localized description.
            cboTimeUnit.Properties.Items.AddRange(Enum.GetValues(typeof(E_TimeUnit)).Cast<E_TimeUnit>()
                .Select(i => (object)new ListItem(i, GetDescription(i).ToMultiLanguage())).ToArray());
            // The enum value is used as a list index, which matches only when the values run 0, 1,
            // 2 like the positions; for example, value 1 selects the second item.
            cboTimeUnit.SelectedIndex = (int)Config.TimeUnit;

            btnSaveDirectory.Text = Config.SaveDirectory;
            chkUnlimitedNumber.Checked = Config.UnlimitedNumber;
            txtCollectNumber.Text = Config.CollectNumber.ToString();
            chkUnlimitedTime.Checked = Config.UnlimitedTime;
            txtContinuousTime.Text = Config.ContinuousTime.ToString();
            txtWaitSeconds.Text = Config.CompletedWaitSeconds.ToString();
            // These are set directly because assigning false to an unchecked box raises no
            // CheckedChanged.
            txtCollectNumber.Enabled = !Config.UnlimitedNumber;
            txtContinuousTime.Enabled = cboTimeUnit.Enabled = !Config.UnlimitedTime;
        }

        private static string GetDescription(E_TimeUnit unit)
        {
            FieldInfo field = typeof(E_TimeUnit).GetField(unit.ToString());
            // Uses the member's Description attribute if present, otherwise its name.
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? unit.ToString();
        }

        private void btnSaveDirectory_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                // The dialog starts at the current folder only if that folder still exists.
                if (!string.IsNullOrEmpty(btnSaveDirectory.Text) && Directory.Exists(btnSaveDirectory.Text))
                {
                    dialog.SelectedPath = btnSaveDirectory.Text;
                }
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    btnSaveDirectory.Text = dialog.SelectedPath;
                }
            }
        }

        private void chkUnlimitedNumber_CheckedChanged(object sender, EventArgs e)
        {
            txtCollectNumber.Enabled = !chkUnlimitedNumber.Checked;
        }

        private void chkUnlimitedTime_CheckedChanged(object sender, EventArgs e)
        {
            txtContinuousTime.Enabled = cboTimeUnit.Enabled = !chkUnlimitedTime.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The folder must already exist; it is not created here.
            if (string.IsNullOrEmpty(btnSaveDirectory.Text) || !Directory.Exists(btnSaveDirectory.Text))
            {
                FormShowHelper.ShowMessage("请选择保存目录", "提示", MessageBoxButtons.OK);
                return;
            }
            // All three numbers are checked and saved even when an unlimited box is ticked. Count
            // and duration must be at least 1, while the wait may be 0. Parsing stops at the first
            // failure.
            if (!int.TryParse(txtCollectNumber.Text, out int collectNumber) || collectNumber <= 0
                || !int.TryParse(txtContinuousTime.Text, out int continuousTime) || continuousTime <= 0
                || !int.TryParse(txtWaitSeconds.Text, out int waitSeconds) || waitSeconds < 0)
            {
                FormShowHelper.ShowMessage("输入值有误", "提示", MessageBoxButtons.OK);
                return;
            }

            Config.SaveDirectory = btnSaveDirectory.Text;
            Config.UnlimitedNumber = chkUnlimitedNumber.Checked;
            Config.CollectNumber = collectNumber;
            Config.UnlimitedTime = chkUnlimitedTime.Checked;
            Config.ContinuousTime = continuousTime;
            // EditValue is the ListItem selected from those added in Load, and its Value is cast
            // back to the enum.
            Config.TimeUnit = (E_TimeUnit)((ListItem)cboTimeUnit.EditValue).Value;
            Config.CompletedWaitSeconds = waitSeconds;
            // This write comes before CompletedCount and ExpirationTime are reset, so the file
            // gets their earlier values.
            FileInfoHelper.SaveModelToFile(Config, FileInfoHelper.GetContinuousConfigFileName());

            // 本次连续采集从 0 次开始，到结束时间为止
            Config.CompletedCount = 0;
            // The end time is now plus the duration in the chosen unit; for example, 30 Minute at
            // 10:00 gives 10:30. Any other unit counts as seconds. It is set even when
            // UnlimitedTime is ticked.
            switch (Config.TimeUnit)
            {
                case E_TimeUnit.Minute:
                    Config.ExpirationTime = DateTime.Now.AddMinutes(continuousTime);
                    break;
                case E_TimeUnit.Hour:
                    Config.ExpirationTime = DateTime.Now.AddHours(continuousTime);
                    break;
                default:
                    Config.ExpirationTime = DateTime.Now.AddSeconds(continuousTime);
                    break;
            }

            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Nothing is saved, and Config keeps what the constructor loaded.
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
