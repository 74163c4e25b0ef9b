/*
 * Starts the application by registering handlers for unhandled exceptions, then loading editor
 * settings, the log path, the user information and the language library, applying a saved skin if
 * one is found, showing WaitingForm as a splash screen and finally running MainForm on the message
 * loop. Everything before Application.Run runs once on the STA main thread, and the two handlers
 * at the end only report exceptions.
 */
using DevExpress.LookAndFeel;
using DevExpress.XtraSplashScreen;
using MileVo;
using BrireToCamModel.Entitys;
using BrireToCamModel.Enums;
using BrireToCamModel.Settings;
using Globalization;
using Log;
using System;
using System.Threading;
using System.Windows.Forms;

namespace SelneLix
{
    internal static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // 未处理异常：界面线程的异常提示并记录，其它线程的异常记录后提示
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            // Both handlers are attached before any settings are loaded, so an exception thrown by
            // a later startup step in Main still reaches CurrentDomain_UnhandledException.
            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // 字体：主题设置窗口写入 .config 的 DefaultAppFont
            DevExpress.XtraEditors.WindowsFormsSettings.LoadApplicationSettings();

            // 日志写在程序的 logs 文件夹
            LogTool.LogsPath = GlobalSettings.ApplyInfo.LogsPath;

            // 本机用户信息（语言、上次保存路径等），MainForm_Load 读取
            GlobalSettings.UserInfo = FileInfoHelper.GetUserInfo();

            // 语言库须在第一个窗体显示之前加载
            GlobalLanguage.Load(GlobalSettings.CurrentLanguage);

            // 应用保存的主题
            SoftwareTopicSetting softwareTopic = FileInfoHelper.GetModelFromFile<SoftwareTopicSetting>(FileInfoHelper.GetSoftwareTopicConfigFileName());
            // When no topic model is returned, SetSkinStyle is not called and the skin already in
            // effect stays.
            if (softwareTopic != null)
            {
                UserLookAndFeel.Default.SetSkinStyle(GetSkinStyle(softwareTopic.softwareTopic));
            }

            // 启动画面，MainForm_Load 完成后关闭
            SplashScreenManager.ShowForm(typeof(SelneLix.Loading.WaitingForm), false, true);

            // Application.Run blocks on the message loop until MainForm closes, so code placed
            // after it does not run while the program is in use.
            Application.Run(new MainForm());
        }

        /// <summary>
        /// 主题对应的皮肤，与主题设置窗口的选项一致
        /// </summary>
        private static SkinStyle GetSkinStyle(E_SoftwareTopic softwareTopic)
        {
            // Each of the three named topics maps to the skin of the same name; any other enum
            // value falls back to WXI.
            switch (softwareTopic)
            {
                case E_SoftwareTopic.SevenClassic:
                    return SkinStyle.SevenClassic;
                case E_SoftwareTopic.DevExpressDark:
                    return SkinStyle.DevExpressDark;
                case E_SoftwareTopic.VisualStudio2013Blue:
                    return SkinStyle.VisualStudio2013Blue;
                default:
                    return SkinStyle.WXI;
            }
        }

        /// <summary>
        /// Because CatchException mode is set, the program keeps running after this message is
        /// shown.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            FormShowHelper.ShowErrorMessage(e.Exception, "未处理的异常");
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is typed object and need not be an Exception; such a value is only
            // written to the log as text, without a message box.
            if (e.ExceptionObject is Exception ex)
            {
                FormShowHelper.ShowErrorMessage(ex, "未处理的异常");
            }
            else
            {
                LogTool.WriteLog("未处理的异常:" + e.ExceptionObject);
            }
        }
    }
}
