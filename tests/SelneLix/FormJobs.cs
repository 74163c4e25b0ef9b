using BrireToCamModel.Enums;
using FS2XCameras;
using ImgView;
using MileVo;
using SelneLix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests.SelneLix
{
    /// <summary>What the main window's job tests share: the message loop, designer fields, the connect as ConnectForm does it.</summary>
    internal static class FormJobs
    {
        /// <summary>Runs the UI thread's message loop until the condition holds or the time is up; tells whether it holds.</summary>
        public static bool Pump(Func<bool> until, int milliseconds = 30000)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!until() && DateTime.UtcNow < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return until();
        }

        /// <summary>Pumps until the condition holds; fails the test when the time is up first.</summary>
        public static void WaitUntil(Func<bool> condition, int milliseconds = 30000)
        {
            Assert.True(Pump(condition, milliseconds), "timed out");
        }

        /// <summary>Runs the UI thread's message loop for a while, so Load, Shown and posted work run.</summary>
        public static void ProcessEvents(int milliseconds) => Pump(() => false, milliseconds);

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public static IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var c in Descendants(child)) yield return c;
            }
        }

        /// <summary>Chooses the selection tool on an image tile as a user does, with its button (无, 点, 矩形), which must be drawn: owned by the strip.</summary>
        public static void ChooseTool(Control tile, SelectionType tool)
        {
            var tools = Descendants(tile).OfType<ImageViewWithTools>().Single();
            var strip = Descendants(tools).OfType<ToolStrip>().Single();
            var button = strip.Items[Array.IndexOf(new[] { SelectionType.None, SelectionType.Point, SelectionType.Rectangular }, tool)];
            Assert.Same(strip, button.Owner);
            button.PerformClick();
            Assert.Equal(tool, tools.imageView.Tool);
        }

        /// <summary>A data file of the MileVo tests.</summary>
        public static string Fixture(string name, [CallerFilePath] string source = "")
            => Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(source)), "MileVo", name);

        /// <summary>ConnectForm's connect: InitCamera, on CameraOpened InitCameraConfig, add, MainForm.CameraServiceChange.</summary>
        public static void ConnectAsConnectForm(MainForm form, CameraService service)
        {
            var change = (Action<E_ServiceChangeType, CameraService>)Delegate.CreateDelegate(typeof(Action<E_ServiceChangeType, CameraService>), form, "CameraServiceChange");
            service.Camera = FS2XEnumerate.InitCamera(service.CameraInfo);
            service.Camera.CameraOpened += () =>
            {
                service.InitCameraConfig();
                CamerasHelper.CameraServices.Add(service);
                change(E_ServiceChangeType.Added, service);
            };
            service.OpenCamera();
        }
    }
}
