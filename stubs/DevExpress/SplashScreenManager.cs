// Stand-in for DevExpress.XtraSplashScreen.SplashScreenManager: a wait form on its own UI thread.
using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace DevExpress.XtraSplashScreen
{
    public enum ParentFormState { Locked, UsualMode }

    /// <summary>
    /// Shows one wait (splash) form at a time on a thread of its own, so it keeps painting while the
    /// caller's UI thread is busy; a second form asked for while one is shown is refused. Every
    /// member may be called from any thread. A form type given to ShowForm must be a Form with a
    /// public parameterless constructor; if it has public SetCaption(string) /
    /// SetDescription(string) methods, the wait-form texts are passed to them.
    /// </summary>
    public class SplashScreenManager
    {
        private static readonly object sync = new object();
        private static SplashScreenManager current;

        private readonly Form form;
        private readonly Thread thread;

        private SplashScreenManager(Func<Form> create, Rectangle? parentBounds)
        {
            // Mono posts every await continuation of a Windows Forms thread to the thread that first
            // made a WindowsFormsSynchronizationContext. Making one here, on the caller's thread,
            // keeps that the caller's UI thread and not this form's thread, which ends with the form.
            // A UI thread with no context yet (Program.Main before Application.Run) gets it installed,
            // or Mono loses the await continuations of its event handlers once the splash has run.
            WindowsFormsSynchronizationContext context = new WindowsFormsSynchronizationContext();
            if (SynchronizationContext.Current == null && !Thread.CurrentThread.IsThreadPoolThread)
                SynchronizationContext.SetSynchronizationContext(context);
            Form made = null;
            using (ManualResetEvent shown = new ManualResetEvent(false))
            {
                thread = new Thread(() =>
                {
                    made = create();
                    made.StartPosition = FormStartPosition.Manual;
                    made.ShowInTaskbar = false;
                    made.TopMost = true;
                    Rectangle area = parentBounds ?? Screen.PrimaryScreen.WorkingArea;
                    made.Location = new Point(area.X + (area.Width - made.Width) / 2, area.Y + (area.Height - made.Height) / 2);
                    made.Shown += (s, e) => shown.Set();
                    Application.Run(made);
                });
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                shown.WaitOne();
            }
            form = made;
        }

        /// <summary>The manager of the form now shown, or null when none is shown.</summary>
        public static SplashScreenManager Default
        {
            get { lock (sync) { return current; } }
        }

        public bool IsSplashFormVisible
        {
            get { lock (sync) { return current == this; } }
        }

        public static void ShowForm(Type type, bool useFadeIn, bool useFadeOut)
        {
            Show(() => (Form)Activator.CreateInstance(type), null);
        }

        public static void ShowForm(Form parentForm, Type type, bool useFadeIn, bool useFadeOut, bool throwExceptionIfAlreadyOpened, ParentFormState parentFormState)
        {
            Show(() => (Form)Activator.CreateInstance(type), BoundsOf(parentForm));
        }

        /// <summary>Closes the shown form; does nothing when none is shown.</summary>
        public static void CloseForm()
        {
            SplashScreenManager closing;
            lock (sync)
            {
                closing = current;
                current = null;
            }
            closing?.Close();
        }

        public void SetWaitFormCaption(string caption)
        {
            Send("SetCaption", caption);
        }

        public void SetWaitFormDescription(string description)
        {
            Send("SetDescription", description);
        }

        private static Rectangle? BoundsOf(Form parentForm)
        {
            return parentForm == null ? (Rectangle?)null : parentForm.Bounds;
        }

        private static void Show(Func<Form> create, Rectangle? parentBounds)
        {
            lock (sync)
            {
                if (current != null)
                {
                    throw new InvalidOperationException("A splash form is already shown.");
                }
                current = new SplashScreenManager(create, parentBounds);
            }
        }

        private void Send(string methodName, string text)
        {
            if (!IsSplashFormVisible)
            {
                return;
            }
            MethodInfo method = form.GetType().GetMethod(methodName, new[] { typeof(string) });
            if (method == null)
            {
                return;
            }
            OnFormThread(() => method.Invoke(form, new object[] { text }));
        }

        private void Close()
        {
            // Disposed, not closed: Mono ignores a form's Close while a modal dialog (the connect
            // dialog, a message box) is the active form, and the wait form would stay.
            OnFormThread(form.Dispose);
            thread.Join(5000);
        }

        /// <summary>Runs the action on the form's thread; gives up when that thread ends before it runs.</summary>
        private void OnFormThread(Action action)
        {
            try
            {
                IAsyncResult call = form.BeginInvoke(action);
                while (!call.AsyncWaitHandle.WaitOne(50) && thread.IsAlive)
                {
                }
            }
            catch (ObjectDisposedException)
            {
                // closed meanwhile by another thread
            }
            catch (InvalidOperationException)
            {
            }
        }
    }
}
