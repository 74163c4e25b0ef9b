/*
 * Modal progress dialog that runs a background job. When shown, it restarts the elapsed-time
 * display and starts MyWork, whose DoWork raises OnDoWork on a worker thread. Progress reports
 * update the bar and close the form with OK at 100%. Completion stores any error and closes with
 * Cancel or OK, and ShowDialog rethrows the stored error after the dialog returns. SetMessage and
 * SetProgress marshal to the UI thread so the job can call them. Handlers must be attached to
 * OnDoWork before ShowDialog, because the worker starts on Shown.
 */
using SelneLix.Views;
using Globalization;
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace SelneLix
{
    /// <summary>
    /// 后台任务的处理方法，在工作线程中运行
    /// </summary>
    public delegate void DoWorkHandler(DoWorkEventArgs e);

    /// <summary>
    /// 带进度的加载窗口：显示后在后台线程运行 OnDoWork，进度到 100% 或任务结束时自行关闭
    /// </summary>
    public partial class LoadingForm : BaseForm
    {
        private DateTime startTime = DateTime.Now;
        /// <summary>
        /// Set in the completion handler and read by ShowDialog after the dialog closes.
        /// </summary>
        private Exception workError;

        /// <summary>
        /// 后台任务（通过 ReportProgress 报告进度，可取消时检查 CancellationPending）
        /// </summary>
        public BackgroundWorker MyWork { get; }

        /// <summary>
        /// 后台任务内容
        /// </summary>
        public event DoWorkHandler OnDoWork;

        /// <summary>
        /// Shortcut for a form whose job cannot be cancelled, so the cancel button is hidden.
        /// </summary>
        public LoadingForm(string caption, string text) : this(caption, text, null, false)
        {
        }

        /// <param name="caption">标题</param>
        /// <param name="text">提示信息</param>
        /// <param name="cancelText">取消按钮的文本，为空时使用默认文本</param>
        /// <param name="canCancel">是否可以取消</param>
        public LoadingForm(string caption, string text, string cancelText, bool canCancel)
        {
            InitializeComponent();
            this.Text = caption;
            lblMessage.Text = text;
            if (!string.IsNullOrEmpty(cancelText))
            {
                btnCancel.Text = cancelText;
            }
            // Button visibility and WorkerSupportsCancellation both follow canCancel, so the
            // button is shown only when CancelAsync is allowed.
            btnCancel.Visible = canCancel;

            MyWork = new BackgroundWorker
            {
                WorkerReportsProgress = true,
                WorkerSupportsCancellation = canCancel
            };
            // OnDoWork is read when the worker runs, not when it is constructed.
            MyWork.DoWork += (sender, e) => OnDoWork?.Invoke(e);
            MyWork.ProgressChanged += MyWork_ProgressChanged;
            MyWork.RunWorkerCompleted += MyWork_RunWorkerCompleted;
        }

        /// <summary>
        /// 显示窗口直到任务结束；任务中的异常在窗口关闭后抛出
        /// </summary>
        public new DialogResult ShowDialog()
        {
            // Blocks until CloseForm sets DialogResult and closes the form.
            DialogResult result = base.ShowDialog();
            if (workError != null)
            {
                // Rethrowing through ExceptionDispatchInfo keeps the job's original stack trace.
                ExceptionDispatchInfo.Capture(workError).Throw();
            }
            return result;
        }

        private void LoadingForm_Shown(object sender, EventArgs e)
        {
            ResetTime();
            timerElapsed.Start();
            MyWork.RunWorkerAsync();
        }

        private void MyWork_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            SetProgress(e.ProgressPercentage);
            // A report of 100 closes the dialog even if DoWork has not returned yet.
            if (e.ProgressPercentage >= 100)
            {
                CloseForm(DialogResult.OK);
            }
        }

        private void MyWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            workError = e.Error;
            CloseForm(e.Cancelled ? DialogResult.Cancel : DialogResult.OK);
        }

        private void CloseForm(DialogResult result)
        {
            // The guard makes closing happen only once when both a 100% report and completion
            // arrive.
            if (IsDisposed || !Visible)
            {
                return;
            }
            timerElapsed.Stop();
            this.DialogResult = result;
            Close();
        }

        /// <summary>
        /// 设置提示信息（可在工作线程中调用）
        /// </summary>
        public void SetMessage(string message)
        {
            RunOnUI(() => lblMessage.Text = message);
        }

        /// <summary>
        /// 重新开始计时
        /// </summary>
        public void ResetTime()
        {
            startTime = DateTime.Now;
            RunOnUI(ShowElapsedTime);
        }

        /// <summary>
        /// 设置进度 0~100（可在工作线程中调用）
        /// </summary>
        public void SetProgress(int value)
        {
            // Clamped to 0..100, so 150 shows as 100 and -5 shows as 0.
            RunOnUI(() => progressShow.EditValue = Math.Max(0, Math.Min(100, value)));
        }

        /// <summary>
        /// BeginInvoke queues the action without waiting. Calls made after the form is disposed are
        /// dropped.
        /// </summary>
        private void RunOnUI(Action action)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        private void timerElapsed_Tick(object sender, EventArgs e)
        {
            ShowElapsedTime();
        }

        private void ShowElapsedTime()
        {
            TimeSpan span = DateTime.Now - startTime;
            // The hh field is the TimeSpan hours component (0 to 23), so whole days are not shown.
            lblTime.Text = string.Format("{0}{1:hh\\:mm\\:ss}", "已用时间：".ToMultiLanguage(), span);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // CancelAsync only sets CancellationPending. The job must check it and set e.Cancel
            // for completion to report Cancelled. Disabling the button prevents repeated requests.
            if (MyWork.IsBusy && MyWork.WorkerSupportsCancellation)
            {
                btnCancel.Enabled = false;
                lblMessage.Text = "正在取消...".ToMultiLanguage();
                MyWork.CancelAsync();
            }
        }
    }
}
