// Stand-in for Android.App.Application and its [Application] attribute (Mono.Android).
using System;
using Android.Content;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        public Application()
        {
        }

        public Application(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The running app's application object (the shell sets it before the first activity starts).</summary>
        public static Context Context => DeviceShell.Device.Application;

        public virtual void OnCreate()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class ApplicationAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Logo { get; set; }
        public string Theme { get; set; }
    }
}
