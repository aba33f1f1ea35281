/*
 * Hosts the auto-save service on a free loopback net.tcp port and calls it through a duplex
 * channel that carries a callback object. It subscribes, saves a rule, reads the rule back by its
 * unique ID and waits for the pushed callback. Values leave the worker thread through captured
 * locals, and the thread's Wait returns before they are asserted.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using System.Threading.Tasks;
using EncoreClientLibrary.Interfaces;
using EncoreClientLibrary.Types;
using EncoreClientLibrary.WCFService;
using Xunit;

namespace EncoreClientLibrary.Tests
{
    public class WcfServiceTests
    {
        /// <summary>
        /// Records the last pushed rule and sets the event, so the test can block until the service
        /// calls back.
        /// </summary>
        private class AutoSaveCallback : IAutoSaveWCFCallback
        {
            public readonly ManualResetEventSlim Received = new ManualResetEventSlim();
            public AutoSave Pushed;

            public void OnAutoSave(EventTypeEnum eventType, AutoSave autoSave)
            {
                Pushed = autoSave;
                Received.Set();
            }
        }

        [Fact]
        public void AutoSaveServiceAnswersOverNetTcpAndPushesItsCallback()
        {
            Assert.NotNull(Agent.AutoSaves);
            // Binding to port 0 lets the system choose a free port; the listener is stopped at
            // once so the service host can take that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var address = new Uri("net.tcp://127.0.0.1:" + port + "/AutoSave");
            // The host and the client share this binding, so both ends agree on no security.
            var binding = new NetTcpBinding(SecurityMode.None);
            var callback = new AutoSaveCallback();
            var rule = new AutoSave { Folder = Path.Combine(Agent.BaseDir, "WcfSaved"), FromAddr = "ops@shore.example", Subject = "Over WCF", Enabled = true };
            AutoSave answer = null;

            // Under Mono, opening a host or calling a channel leaves a completed ambient transaction on that thread, on
            // which SQLite connections then fail: the exchange runs on a thread of its own.
            Task.Factory.StartNew(() =>
            {
                var host = new ServiceHost(typeof(AutoSaveWCF), address);
                host.AddServiceEndpoint(typeof(IAutoSaveWCF), binding, "");
                // Fault details are included so a server-side exception reaches the test with its
                // message.
                host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
                host.Open();
                try
                {
                    // The instance context wraps the callback, and the service calls its
                    // OnAutoSave for pushed events.
                    var factory = new DuplexChannelFactory<IAutoSaveWCF>(new InstanceContext(callback), binding, new EndpointAddress(address));
                    IAutoSaveWCF service = factory.CreateChannel();
                    // Subscribing comes before the save so the save's notification reaches this
                    // callback.
                    Assert.True(service.Subscribe());
                    service.SaveAutoSave(rule);
                    answer = service.GetAutoSaveByUniqueID(rule.UniqueID);
                    // Allows up to 20 seconds for the push; a timeout fails the assert inside the
                    // task.
                    Assert.True(callback.Received.Wait(TimeSpan.FromSeconds(20)));
                    factory.Close();
                }
                finally
                {
                    host.Close();
                }
            }, TaskCreationOptions.LongRunning).Wait();

            // Reached only after Wait has returned, so the worker's writes to answer and callback
            // are complete.
            Assert.Equal("ops@shore.example", answer.FromAddr);
            Assert.Equal("Over WCF", callback.Pushed.Subject);
        }
    }
}
