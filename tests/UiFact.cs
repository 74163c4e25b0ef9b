using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace Tests
{
    /// <summary>
    /// A test that makes controls. Such tests run, constructor to Dispose, on one STA thread that lives
    /// for the whole run and pumps its messages, as the program has one UI thread: Mono posts every
    /// await continuation of Windows Forms to the thread that made the first control of the process.
    /// </summary>
    [XunitTestCaseDiscoverer("Tests.UiFactDiscoverer", "Tests")]
    public class UiFactAttribute : FactAttribute
    {
    }

    public class UiFactDiscoverer : IXunitTestCaseDiscoverer
    {
        private readonly IMessageSink diagnostics;

        public UiFactDiscoverer(IMessageSink diagnostics)
        {
            this.diagnostics = diagnostics;
        }

        public IEnumerable<IXunitTestCase> Discover(ITestFrameworkDiscoveryOptions options, ITestMethod method, IAttributeInfo attribute)
        {
            yield return new UiTestCase(diagnostics, options.MethodDisplayOrDefault(), options.MethodDisplayOptionsOrDefault(), method);
        }
    }

    public class UiTestCase : XunitTestCase
    {
        private static readonly Lazy<SynchronizationContext> ui = new Lazy<SynchronizationContext>(StartUiThread);

        [Obsolete("Called by the de-serializer", true)]
        public UiTestCase()
        {
        }

        public UiTestCase(IMessageSink diagnostics, TestMethodDisplay display, TestMethodDisplayOptions options, ITestMethod method)
            : base(diagnostics, display, options, method)
        {
        }

        public override Task<RunSummary> RunAsync(IMessageSink diagnostics, IMessageBus bus, object[] args, ExceptionAggregator aggregator, CancellationTokenSource cancellation)
        {
            var result = new TaskCompletionSource<RunSummary>();
            ui.Value.Post(_ => base.RunAsync(diagnostics, bus, args, aggregator, cancellation).ContinueWith(run =>
            {
                if (run.IsFaulted) result.SetException(run.Exception.InnerExceptions);
                else result.SetResult(run.Result);
            }), null);
            return result.Task;
        }

        /// <summary>Its first control makes Mono's marshalling control; a post that comes back proves it.</summary>
        private static SynchronizationContext StartUiThread()
        {
            SynchronizationContext context = null;
            using (var ready = new ManualResetEvent(false))
            {
                var thread = new Thread(() =>
                {
                    context = new WindowsFormsSynchronizationContext();
                    SynchronizationContext.SetSynchronizationContext(context);
                    context.Post(_ => ready.Set(), null);
                    Application.Run();
                }) { IsBackground = true, Name = "UI" };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                if (!ready.WaitOne(30000))
                    throw new InvalidOperationException("a control was made off the UI thread before it started");
                // As in the program, the message loop ends before the end: the test domain is
                // unloaded, its objects finalized, only after the UI thread has left X11.
                AppDomain.CurrentDomain.DomainUnload += (s, e) =>
                {
                    context.Post(_ => Application.ExitThread(), null);
                    thread.Join(10000);
                };
            }
            return context;
        }
    }
}
