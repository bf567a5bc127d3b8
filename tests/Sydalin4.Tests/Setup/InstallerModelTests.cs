/*
 * Runs the installer model's steps (license, install, finish and uninstall) against a per-test
 * temporary folder and a container holding the settings, product data and URL groups the model
 * reads. xUnit builds a new instance for each test, so the constructor sets up a fresh folder and
 * container and Dispose removes them. Where a step calls the web, ServeOnce points the relevant
 * address at a loopback listener and returns what that listener received.
 */
namespace Sydalin4.Tests.Setup
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading.Tasks;
    using Installer.DataModels;
    using Installer.Enums;
    using Installer.Helpers;
    using Installer.Models;
    using Unity;
    using Xunit;

    /// <summary>
    /// The setup's steps through InstallerModel; web addresses point at a listener on this machine.
    /// </summary>
    public class InstallerModelTests : IDisposable
    {
        /// <summary>
        /// Shared with ServeOnce, which adds one prefix and starts the listener; each test calls
        /// ServeOnce at most once, and Dispose closes it.
        /// </summary>
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// Unique per instance, so tests never share payload or install folders.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "setup-test-" + Guid.NewGuid().ToString("N"));
        private readonly InstallerSettingsDataModel _settings = new InstallerSettingsDataModel { IsEmail = true };
        /// <summary>
        /// Kept as a field so a test can set an address on it after registration, and the model
        /// sees the change through the same registered instance.
        /// </summary>
        private readonly UrlPack _urls = new UrlPack
        {
            Installer = new UrlPack.UrlInstaller(),
            Analytics = new UrlPack.UrlAnalytics(),
            Registry = new UrlPack.UrlRegistry()
        };

        public InstallerModelTests()
        {
            Directory.CreateDirectory(this._folder);
            IUnityContainer container = new UnityContainer();
            container.RegisterInstance(this._settings);
            container.RegisterInstance(new InstallerCustomDataModel
            {
                ApplicationName = "Sydalin 4",
                ManufacturerName = "Evderia",
                BundleId = BundleIdEnum.WIN_LUM,
                Extensions = new[] { ".lmnr", ".mplumpack" }
            });
            container.RegisterInstance(this._urls);
            // IoCContainer is set globally, so each test's constructor replaces the previous
            // test's container.
            IoCContainer.Init(container);
        }

        public void Dispose()
        {
            this._listener.Close();
            // The recursive delete removes whatever a test installed under the folder.
            Directory.Delete(this._folder, true);
        }

        [Fact]
        public void AcceptLicense_GoesToFolderStepWithMakerAndProductFolder()
        {
            var model = new InstallerModel();

            model.AcceptLicense();

            Assert.True(model.IsLicenseAccepted);
            Assert.Equal(InstallerStepEnum.Select, model.Step);
            // The default folder ends in ManufacturerName then ApplicationName from the registered
            // product data.
            Assert.EndsWith(Path.Combine("Evderia", "Sydalin 4"), model.InstallFolderPath);
        }

        [Fact]
        public void DeclineLicense_EndsSetup()
        {
            var model = new InstallerModel();

            model.DeclineLicense();

            Assert.False(model.IsLicenseAccepted);
            Assert.Equal(InstallerStepEnum.Exit, model.Step);
        }

        [Fact]
        public void Install_CopiesPayloadIntoChosenFolderAndReadsVersion()
        {
            string payload = Path.Combine(this._folder, "Payload");
            Directory.CreateDirectory(Path.Combine(payload, "Resources"));
            File.WriteAllText(Path.Combine(payload, "Sydalin4.exe"), "program");
            File.WriteAllText(Path.Combine(payload, "Resources", "a.png"), "art");
            var model = new InstallerModel { PayloadFolderPath = payload };
            model.AcceptLicense();
            model.InstallFolderPath = Path.Combine(this._folder, "Chosen");
            // The model reads the version from this address during Install; the XML's Version
            // element becomes AppVersion.
            Task<string> served = this.ServeOnce(address => this._settings.AppInstallInfo = address, "<AppInstallInfo><Version>4.1.0</Version></AppInstallInfo>");

            model.Install();

            Assert.False(model.IsError);
            Assert.Equal(InstallerStepEnum.Complete, model.Step);
            Assert.Equal(100, model.Progress);
            Assert.Equal("program", File.ReadAllText(Path.Combine(this._folder, "Chosen", "Sydalin4.exe")));
            Assert.Equal("art", File.ReadAllText(Path.Combine(this._folder, "Chosen", "Resources", "a.png")));
            Assert.Equal("4.1.0", model.AppVersion);
            // Waits up to five seconds for the listener task to end before Dispose closes the
            // listener.
            served.Wait(5000);
        }

        [Fact]
        public void Install_IntoFolderThatIsAFile_EndsOnErrorScreen()
        {
            string payload = Path.Combine(this._folder, "Payload");
            Directory.CreateDirectory(payload);
            File.WriteAllText(Path.Combine(payload, "Sydalin4.exe"), "program");
            string blocked = Path.Combine(this._folder, "Blocked");
            // A file sits where the install folder should be, so copying into it fails.
            File.WriteAllText(blocked, "a file, not a folder");
            // Nothing in this test listens at this address.
            this._settings.AppInstallInfo = "http://127.0.0.1:1/AppInstallInfo.xml";
            var model = new InstallerModel { PayloadFolderPath = payload, InstallFolderPath = blocked };

            model.Install();

            Assert.True(model.IsError);
            // Even on error the model reaches the Complete step; IsError tells the two outcomes
            // apart.
            Assert.Equal(InstallerStepEnum.Complete, model.Step);
            Assert.Null(model.AppVersion);
        }

        [Fact]
        public void Finish_WithAgreement_SendsEmailAndEndsSetup()
        {
            var model = new InstallerModel { Email = "user@example.com", UserName = "User", IsAgreement = true };
            Task<string> served = this.ServeOnce(address => this._urls.Analytics.EmailEvent = address, string.Empty);

            model.Finish();

            Assert.True(served.Wait(5000));
            // The body carries the e-mail form-encoded, with "@" written as "%40".
            Assert.Contains("email=user%40example.com", served.Result);
            Assert.Equal(InstallerStepEnum.Exit, model.Step);
        }

        [Fact]
        public void Uninstall_RemovesProgramFolderAndShowsUninstallDone()
        {
            string installed = Path.Combine(this._folder, "Installed");
            Directory.CreateDirectory(installed);
            File.WriteAllText(Path.Combine(installed, "Sydalin4.exe"), "program");
            var model = new InstallerModel { InstallFolderPath = installed };

            model.Uninstall();

            // Uninstall removes the folder together with its contents.
            Assert.False(Directory.Exists(installed));
            Assert.True(model.IsUninstall);
            Assert.False(model.IsError);
            Assert.Equal(InstallerStepEnum.Complete, model.Step);
        }

        /// <summary>
        /// Answers one request on a free loopback port with the given body; the task gives the
        /// request's body. The listener closes with the test, after the client has read the answer.
        /// </summary>
        private Task<string> ServeOnce(Action<string> setAddress, string answer)
        {
            // Port 0 lets the system pick a free port; the probe is stopped at once so
            // HttpListener can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            this._listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            this._listener.Start();
            // The address is handed to the caller before the listener waits, so the model can
            // reach it.
            setAddress($"http://127.0.0.1:{port}/");
            return Task.Run(() =>
            {
                // Blocks until the first request arrives; only that one is answered.
                HttpListenerContext context = this._listener.GetContext();
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                // The length is set before writing so the client knows where the answer ends;
                // closing the response sends it.
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
                return body;
            });
        }
    }
}
