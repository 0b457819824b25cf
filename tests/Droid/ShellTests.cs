/*
 * Runs the device shell against the small two-activity test app and checks the text it prints
 * back. Each test gets its own temporary resource folder, an emptied lifecycle log and a new shell
 * started on StartActivity. Run empties the shared StringWriter before each command, so it returns
 * only what that command printed. Dispose resets the thread's synchronization context and deletes
 * the folder.
 */
using System;
using System.IO;
using DeviceShell;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid
{
    /// <summary>The device shell driving an app: commands act on views, activities go through their stack.</summary>
    public class ShellTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID in "N" form gives every test instance its own folder, so tests never
        /// overwrite each other's layouts; Dispose deletes it recursively.
        /// </summary>
        private readonly string resources = Path.Combine(Path.GetTempPath(), "shell-tests-" + Guid.NewGuid().ToString("N"));
        private readonly StringWriter output = new StringWriter();
        private readonly Shell shell;

        public ShellTests()
        {
            TestApp.WriteResources(resources);
            // Lifecycle is static and shared by every test, so it is emptied before the shell
            // starts; otherwise the order check would also see calls left from earlier tests.
            TestApp.Lifecycle.Clear();
            shell = new Shell(output);
            // The resources must already be on disk here, because the shell is given the folder to
            // read layouts and strings from.
            shell.Start(typeof(StartActivity).Assembly, typeof(TestResource), typeof(StartActivity), resources);
        }

        public void Dispose()
        {
            // Clears the thread's synchronization context so that none set while this test ran
            // carries over to later tests on the same thread.
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
            Directory.Delete(resources, true);
        }

        private string Run(string command)
        {
            // Truncating the builder keeps text from earlier commands out of the result, so a
            // Contains check can only match this command's output.
            output.GetStringBuilder().Clear();
            shell.Execute(command);
            return output.ToString();
        }

        [Fact]
        public void CommandsDriveAnActivityForResultRoundTrip()
        {
            Run("type txtName Bob");
            Assert.Contains("toast: Please agree", Run("tap btnGo"));
            Assert.Contains("chkAgree CheckBox \"I agree\" [x]", Run("check chkAgree"));

            // Addresses the button by its shown text "Go", which the layout takes from @string/Go,
            // rather than by its id.
            var second = Run("tap Go");
            Assert.Contains("== SecondActivity \"Second\"", second);
            Assert.Contains("txtGreeting TextView \"Hello Bob\"", second);

            Assert.Contains("buttons: [No] [Yes]", Run("tap btnOk"));
            var back = Run("dialog Yes");
            Assert.Contains("== StartActivity", back);
            Assert.Contains("toast: Answer yes", back);

            // Second has finished, so backing out of Start leaves no activity at all.
            Assert.Contains("(no activity: the app has closed)", Run("back"));
        }

        [Fact]
        public void SelectingAListRowRaisesItemClick()
        {
            Assert.Contains("toast: Picked Beta", Run("select lstItems 1"));
        }

        [Fact]
        public void ActivitiesGoThroughTheirLifecycleInOrder()
        {
            Run("check chkAgree");
            Run("tap btnGo");
            Run("tap btnOk");
            Run("dialog Yes");

            // Start pauses before Second is created and stops only after. The result reaches Start
            // before it resumes, and Second is destroyed last.
            Assert.Equal(new[]
            {
                "App.OnCreate", "Start.OnCreate", "Start.OnResume",
                "Start.OnPause", "Second.OnCreate", "Start.OnStop",
                "Start.OnActivityResult", "Start.OnResume", "Second.OnDestroy",
            }, TestApp.Lifecycle);
        }
    }
}
