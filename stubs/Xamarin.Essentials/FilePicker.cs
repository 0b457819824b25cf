// Stands in for Xamarin.Essentials' FilePicker: the device's file picker, which the device shell
// answers with its pick command (back cancels, giving null).
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class FilePicker
    {
        public static async Task<FileResult> PickAsync()
        {
            var path = await DeviceShell.Device.BeginPick();
            return path == null ? null : new FileResult(path);
        }
    }

    public class FileResult
    {
        public FileResult(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }

        public string FileName => Path.GetFileName(FullPath);

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }
}
