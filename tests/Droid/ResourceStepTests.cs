/*
 * Runs the resource build script with bash against a temporary project directory and checks what
 * it writes. With resources present, it should produce a C# Resource class in the given namespace,
 * whose nested classes and constants follow the resource file names and ids. With no resources, it
 * should write nothing. Each test instance has its own directory, which Dispose removes with
 * everything in it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

namespace elsaRa.Mobile.Tests.Droid
{
    /// <summary>The build's resource step (006 build-resources.sh): resources through aapt into the C# Resource class.</summary>
    public class ResourceStepTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID-based name per test instance, so tests never share files; the directory
        /// itself is created only by Write or by the test.
        /// </summary>
        private readonly string project = Path.Combine(Path.GetTempPath(), "resource-step-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(project))
                Directory.Delete(project, true);
        }

        /// <summary>The script in the checkout this test file was compiled from (tests/Droid/ -> 006_elsaRaMobileUIDroid/).</summary>
        private static string Script([CallerFilePath] string thisFile = "") =>
            Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "..", "..", "006_elsaRaMobileUIDroid", "build-resources.sh"));

        /// <summary>
        /// Passes the script three arguments: the project directory, the output folder relative to
        /// it (obj/gen) and the namespace for the generated class. Standard output and error are
        /// joined so that a failing run can show both in the assertion message; the exit code is
        /// the result.
        /// </summary>
        private int RunStep(out string output)
        {
            var start = new ProcessStartInfo("bash", "\"" + Script() + "\" \"" + project + "\" obj/gen Test.Ns")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            using (var process = Process.Start(start))
            {
                output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }

        private void Write(string relative, string text)
        {
            var path = Path.Combine(project, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        /// <summary>
        /// Application resource ids from aapt start with the 0x7f package byte, so each check fixes
        /// only that prefix. The constant names must keep the files' casing, Login and MainMenu,
        /// inside the Layout and Menu classes.
        /// </summary>
        [Fact]
        public void ResourcesBecomeTheResourceClassWithTheFileNamesCasing()
        {
            Write("Resources/layout/Login.xml", "<LinearLayout xmlns:android=\"http://schemas.android.com/apk/res/android\"><Button android:id=\"@+id/btnLogin\" /></LinearLayout>");
            Write("Resources/menu/MainMenu.xml", "<menu xmlns:android=\"http://schemas.android.com/apk/res/android\"><item android:id=\"@+id/menuExit\" /></menu>");
            Write("Resources/values/strings.xml", "<resources><string name=\"are_you_sure\">Are you sure?</string></resources>");

            Assert.True(RunStep(out var output) == 0, output);
            var code = File.ReadAllText(Path.Combine(project, "obj/gen/Resource.Designer.cs"));

            Assert.Contains("namespace Test.Ns", code);
            Assert.Matches(@"class Layout\s*\{\s*public const int Login = 0x7f", code);
            Assert.Matches(@"class Menu\s*\{\s*public const int MainMenu = 0x7f", code);
            Assert.Contains("public const int btnLogin = 0x7f", code);
            Assert.Contains("public const int are_you_sure = 0x7f", code);
        }

        [Fact]
        public void NoResourcesSkipsTheStep()
        {
            // Only an empty project directory exists here; the script must still exit 0 and must
            // not write Resource.Designer.cs.
            Directory.CreateDirectory(project);

            Assert.Equal(0, RunStep(out _));
            Assert.False(File.Exists(Path.Combine(project, "obj/gen/Resource.Designer.cs")));
        }
    }
}
