/*
 * Wraps DevExpress input boxes, message boxes and a splash wait form so that every caller gets
 * translated texts through ToMultiLanguage. ShowLoadingForm either opens a WaitingForm or updates
 * the one already visible, and each call arms a shared one-shot timer that closes the form after
 * the given number of seconds. CloseLoadingForm stops that timer and closes the form. ShowMessage
 * calls CloseLoadingForm first, so any open wait form goes away before a message box appears. The
 * two loading methods share a static timer and a busy flag.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraSplashScreen;
using Log;
using Globalization;
using SelneLix.Loading;
using MileVo;
using System.Timers;

namespace SelneLix
{
    public class FormShowHelper
    {
        /// <summary>
        /// Created on the first ShowLoadingForm call and shared by later ones. Because AutoReset is
        /// false, it fires once per Start, so every show or refresh restarts the countdown.
        /// </summary>
        private static System.Timers.Timer timer;
        /// <summary>
        /// ShowLoadingForm and CloseLoadingForm poll this flag in 10 ms sleeps so only one of them
        /// runs its body at a time. Each resets it in finally, so an exception does not leave later
        /// callers waiting forever.
        /// </summary>
        private static bool executing = false;

        public static string ShowInputBox(string prompt, string title, string defaultResponse = "")
        {
            return XtraInputBox.Show(prompt.ToMultiLanguage(), title.ToMultiLanguage(), defaultResponse.ToMultiLanguage());
        }

        public static DialogResult ShowMessage(string text, string caption = "提示", MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            CloseLoadingForm();

            return XtraMessageBox.Show(text.ToMultiLanguage(), caption.ToMultiLanguage(), buttons);
        }
        public static string GetNewFileName(string prompt, string title, string defaultResponse, string folderPath)
        {
            // Starts empty, so the first pass shows no warning. On later passes it holds the
            // rejected name, which the warning reports before asking again.
            string newName = "";
            bool isExist;

            do
            {
                if (!string.IsNullOrWhiteSpace(newName))
                {
                    ShowMessage(string.Format("[{0}]文件名在目录中已存在,请重新输入!".ToMultiLanguage(), newName), "提示");
                }

                newName = ShowInputBox(prompt, title, defaultResponse);

                // The loop repeats until CheckSameNameFile reports no file with the entered name,
                // offering defaultResponse each time.
                isExist = FileInfoHelper.CheckSameNameFile(folderPath, newName);

            } while (isExist);

            return newName;
        }
        public static void ShowErrorMessage(Exception ex, string title = null)
        {
            var msg = ex.Message;
            // A message that starts with a number in braces, such as "{12} ...", is replaced
            // entirely by the translated text for 12. Any text after the braces is dropped; other
            // messages are shown unchanged.
            if (!string.IsNullOrEmpty(msg) && Regex.IsMatch(msg, @"^{(\d+)}"))
            {
                msg = Convert.ToInt32(Regex.Match(msg, @"^{(\d+)}").Groups[1].Value).ToMultiLanguage();
            }

            ShowMessage(msg, "错误".ToMultiLanguage());

            // The exception is logged after the user closes the message box, under title or a
            // default label.
            LogTool.WriteLog((title ?? "异常"), ex);
        }

        /// <summary>
        /// 弹出模态窗口，居中
        /// </summary>
        public static DialogResult ShowDialog(Form subForm,
            FormBorderStyle borderStyle = FormBorderStyle.FixedDialog,
            Color? backColor = null,
            Form parentForm = null,
            Size? scale = null,
            bool isMaxForm = false, bool isMinForm = false)
        {
            subForm.FormBorderStyle = borderStyle;
            subForm.MaximizeBox = isMaxForm;
            subForm.MinimizeBox = isMinForm;
            subForm.StartPosition = FormStartPosition.CenterParent;
            subForm.ShowIcon = false;
            subForm.TopLevel = true;

            // scale is a percentage of the primary screen. For example, 1920x1080 with scale 50x80
            // gives 960x864, and integer division truncates any fraction.
            if (scale.HasValue)
            {
                var area = Screen.PrimaryScreen;
                subForm.Size = new Size { Width = area.Bounds.Width * scale.Value.Width / 100, Height = area.Bounds.Height * scale.Value.Height / 100 };
            }

            return subForm.ShowDialog(parentForm);
        }

        public static void ShowLoadingForm(string caption, string description)
        {
            ShowLoadingForm(null, caption.ToMultiLanguage(), description.ToMultiLanguage());
        }
        public static void ShowLoadingForm(Form form, string caption = null, string description = null, int second = 60, bool locked = false)
        {
            while (executing)
            {
                Thread.Sleep(10);
            }
            executing = true;
            try
            {
                if (timer == null)
                {
                    timer = new System.Timers.Timer
                    {
                        Enabled = false,
                        Interval = 1000,
                        AutoReset = false
                    };
                    timer.Elapsed += Timer_Elapsed;
                }

                // If a wait form is already visible, no second form is opened; only its texts are
                // replaced and the countdown restarted.
                if (SplashScreenManager.Default?.IsSplashFormVisible ?? false)
                {
                    timer.Stop();
                    // An empty caption keeps the one already shown.
                    if (!string.IsNullOrEmpty(caption.ToMultiLanguage()))
                    {
                        SplashScreenManager.Default.SetWaitFormCaption(caption.ToMultiLanguage());
                    }
                    SplashScreenManager.Default.SetWaitFormDescription(description.ToMultiLanguage() ?? "加载中...".ToMultiLanguage());
                    // second is in seconds, so the default of 60 gives an interval of 60000 ms
                    // before the form closes automatically.
                    timer.Interval = second * 1000;
                    timer.Start();
                }
                else
                {
                    if (form == null)
                    {
                        SplashScreenManager.ShowForm(typeof(WaitingForm), false, true);
                    }
                    else
                    {
                        // When locked is true, the parent form stays locked while the wait form is
                        // up.
                        SplashScreenManager.ShowForm(form, typeof(WaitingForm), false, true, true, locked ? ParentFormState.Locked : ParentFormState.UsualMode);
                    }
                    // The texts go to the wait form just shown; a second wait form would be refused.
                    SplashScreenManager.Default.SetWaitFormCaption(caption.ToMultiLanguage());
                    SplashScreenManager.Default.SetWaitFormDescription(description.ToMultiLanguage() ?? "加载中...".ToMultiLanguage());
                    timer.Interval = second * 1000;
                    timer.Start();
                }
            }
            finally
            {
                executing = false;
            }
        }

        public static void CloseLoadingForm()
        {
            while (executing)
            {
                Thread.Sleep(10);
            }
            executing = true;
            try
            {
                // Stopping the timer first keeps a pending countdown from closing a wait form
                // opened later.
                timer?.Stop();

                if (SplashScreenManager.Default?.IsSplashFormVisible ?? false)
                {
                    SplashScreenManager.CloseForm();
                }
            }
            finally
            {
                executing = false;
            }
        }

        /// <summary>
        /// Fires once, second seconds after the last show or refresh. Because SynchronizingObject
        /// is unset, it runs on a thread-pool thread.
        /// </summary>
        private static void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            CloseLoadingForm();
        }
    }
}
