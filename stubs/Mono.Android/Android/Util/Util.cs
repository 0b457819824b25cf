// Stand-in for Android.Util (Mono.Android): IAttributeSet (a layout element's attributes),
// DisplayMetrics and Log (written to standard error).
using System;
using System.Xml;

namespace Android.Util
{
    public interface IAttributeSet : Runtime.IJavaObject
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespaceUri, string name);
    }

    /// <summary>The attributes of one element of a layout file.</summary>
    internal class AttributeSet : Java.Lang.Object, IAttributeSet
    {
        public const string AndroidNs = "http://schemas.android.com/apk/res/android";
        private readonly XmlElement element;

        public AttributeSet(XmlElement element)
        {
            this.element = element;
        }

        public string TagName => element.Name;

        public int AttributeCount => element.Attributes.Count;

        public string GetAttributeName(int index) => element.Attributes[index].LocalName;

        public string GetAttributeValue(int index) => element.Attributes[index].Value;

        public string GetAttributeValue(string namespaceUri, string name) =>
            element.HasAttribute(name, namespaceUri ?? string.Empty) ? element.GetAttribute(name, namespaceUri ?? string.Empty) : null;
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// These are fixed values here, unlike Android, which fills them in from the actual
        /// display.
        /// </summary>
        public int HeightPixels { get; set; } = 1280;
        public float Density { get; set; } = 2f;
    }

    public static class Log
    {
        public static int Error(string tag, string msg) => Write("E", tag, msg);

        private static int Write(string level, string tag, string msg)
        {
            Console.Error.WriteLine(level + "/" + tag + ": " + msg);
            // Always returns 0, unlike Android's Log, which returns the number of bytes written.
            return 0;
        }
    }
}
