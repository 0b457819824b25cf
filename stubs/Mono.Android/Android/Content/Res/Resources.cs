// Stand-in for Android.Content.Res.Resources (Mono.Android): the app's resources, read from its
// generated Resource class (ids) and the resource files embedded in its assembly as "res/<dir>/<file>"
// (layouts, menus, values); the platform's few resources (Android.Resource) come from this assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Android.Util;

namespace Android.Content.Res
{
    public class NotFoundException : Java.Lang.Exception
    {
        public NotFoundException(string message) : base(message)
        {
        }
    }

    public class Resources : Java.Lang.Object
    {
        private const string AndroidNs = "http://schemas.android.com/apk/res/android";
        private readonly Dictionary<int, (string kind, string name, bool platform)> names = new Dictionary<int, (string, string, bool)>();
        private readonly Dictionary<string, int> ids = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, int> exactIds = new Dictionary<string, int>();
        private readonly Dictionary<string, Func<Stream>> files = new Dictionary<string, Func<Stream>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        private readonly Dictionary<string, string[]> arrays = new Dictionary<string, string[]>();
        private readonly Dictionary<string, string> colors = new Dictionary<string, string>();
        private readonly Dictionary<string, string> labels = new Dictionary<string, string>();

        private Resources()
        {
        }

        public string PackageName { get; private set; } = "app";

        public string VersionName { get; private set; } = "1.0";

        public int VersionCode { get; private set; } = 1;

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        /// <summary>Reads the app's resources: ids from resourceClass (its nested Id, Layout, String ... classes), files from the embedded "res/..." entries.</summary>
        public static Resources Load(Assembly app, Type resourceClass, string resourceDirectory = null)
        {
            var resources = new Resources();
            resources.AddIds(typeof(Android.Resource), true);
            resources.AddFiles(typeof(Resources).Assembly);
            if (resourceClass != null)
                resources.AddIds(resourceClass, false);
            if (app != null)
                resources.AddFiles(app);
            if (resourceDirectory != null)
                resources.AddFiles(resourceDirectory);
            resources.ReadValues();
            resources.ReadManifest();
            return resources;
        }

        /// <summary>The app's generated Resource class: a type named Resource holding a nested Layout or Id class.</summary>
        public static Type FindResourceClass(Assembly app, string preferredNamespace)
        {
            var candidates = app.GetTypes().Where(t => t.Name == "Resource" && t.GetNestedTypes().Any(n => n.Name == "Layout" || n.Name == "Id")).ToList();
            return candidates.FirstOrDefault(t => t.Namespace == preferredNamespace) ?? candidates.FirstOrDefault();
        }

        private void AddIds(Type resourceClass, bool platform)
        {
            foreach (var nested in resourceClass.GetNestedTypes())
            {
                var kind = nested.Name.ToLowerInvariant();
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var id = (int)field.GetValue(null);
                    names[id] = (kind, field.Name, platform);
                    ids[(platform ? "android:" : string.Empty) + kind + "/" + field.Name] = id;
                    exactIds[(platform ? "android:" : string.Empty) + kind + "/" + field.Name] = id;
                }
            }
        }

        private void AddFiles(Assembly assembly)
        {
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.StartsWith("res/") || n == "AndroidManifest.xml"))
            {
                var resourceName = name;
                var key = (assembly == typeof(Resources).Assembly ? "android:" : string.Empty) + name.Replace('\\', '/');
                files[key] = () => assembly.GetManifestResourceStream(resourceName);
            }
        }

        /// <summary>Resource files from a folder laid out as res/ (layout/, values/ ...), with AndroidManifest.xml beside them.</summary>
        private void AddFiles(string directory)
        {
            foreach (var file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories))
            {
                var relative = file.Substring(directory.Length).TrimStart('/', '\\').Replace('\\', '/');
                var path = file;
                files[relative == "AndroidManifest.xml" ? relative : "res/" + relative] = () => File.OpenRead(path);
            }
        }

        private void ReadValues()
        {
            // Only the unqualified res/values/ folder is read, so values-fr and other qualified
            // folders are never used, unlike Android, which picks values by configuration. Only
            // string, string-array or array, and color elements are kept.
            foreach (var file in files.Where(f => f.Key.StartsWith("res/values/")).ToList())
            {
                var document = Load(file.Value);
                foreach (XmlElement element in document.DocumentElement.ChildNodes.OfType<XmlElement>())
                {
                    var name = element.GetAttribute("name");
                    switch (element.Name)
                    {
                        case "string":
                            strings[name] = Unescape(element.InnerText);
                            break;
                        case "string-array":
                        case "array":
                            arrays[name] = element.ChildNodes.OfType<XmlElement>().Select(e => Unescape(e.InnerText)).ToArray();
                            break;
                        case "color":
                            colors[name] = element.InnerText.Trim();
                            break;
                    }
                }
            }
        }

        private void ReadManifest()
        {
            if (!files.TryGetValue("AndroidManifest.xml", out var open))
                return;
            var manifest = Load(open).DocumentElement;
            PackageName = manifest.GetAttribute("package");
            VersionName = manifest.GetAttribute("versionName", AndroidNs);
            int.TryParse(manifest.GetAttribute("versionCode", AndroidNs), out var code);
            VersionCode = code;
        }

        private static XmlDocument Load(Func<Stream> open)
        {
            var document = new XmlDocument();
            using (var stream = open())
                document.Load(stream);
            return document;
        }

        private static string Unescape(string text)
        {
            text = text.Trim();
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
                text = text.Substring(1, text.Length - 2);
            var builder = new StringBuilder();
            for (var i = 0; i < text.Length; i++)
            {
                if (text[i] == '\\' && i + 1 < text.Length)
                {
                    i++;
                    builder.Append(text[i] == 'n' ? '\n' : text[i] == 't' ? '\t' : text[i]);
                }
                else
                {
                    builder.Append(text[i]);
                }
            }

            return builder.ToString();
        }

        internal string KindOf(int id) => names.TryGetValue(id, out var entry) ? entry.kind : null;

        /// <summary>The id's name without package or kind ("txtServer"), or null.</summary>
        public string NameOf(int id) => names.TryGetValue(id, out var entry) ? entry.name : null;

        public string GetResourceName(int id)
        {
            if (!names.TryGetValue(id, out var entry))
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return (entry.platform ? "android" : PackageName) + ":" + entry.kind + "/" + entry.name;
        }

        /// <summary>The id an XML reference names ("@+id/x", "@id/x", "@string/x", "@android:id/x"); 0 when it names none.</summary>
        public int IdOf(string reference)
        {
            if (string.IsNullOrEmpty(reference) || reference[0] != '@')
                return 0;
            var key = reference.Substring(1).Replace("+", string.Empty);
            return exactIds.TryGetValue(key, out var id) || ids.TryGetValue(key, out id) ? id : 0;
        }

        /// <summary>The XML file of a layout, menu or xml resource.</summary>
        internal XmlDocument OpenXml(int id)
        {
            if (!names.TryGetValue(id, out var entry))
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            var key = (entry.platform ? "android:" : string.Empty) + "res/" + entry.kind + "/" + entry.name + ".xml";
            if (!files.TryGetValue(key, out var open))
                throw new NotFoundException("File " + key + " from resource ID #0x" + id.ToString("x"));
            return Load(open);
        }

        /// <summary>The file of a drawable or raw resource.</summary>
        public Stream OpenRawResource(int id)
        {
            if (names.TryGetValue(id, out var entry))
            {
                // Only files directly under the unqualified folder match, so drawable-hdpi and
                // other qualified folders are never picked, where Android chooses by density. If
                // several extensions share the name, the first in enumeration order wins.
                var prefix = (entry.platform ? "android:" : string.Empty) + "res/" + entry.kind + "/" + entry.name + ".";
                foreach (var file in files)
                {
                    if (file.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                        return file.Value();
                }
            }

            throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        /// <summary>Resolves "@string/x" (and plain text) as a layout attribute gives it.</summary>
        public string ResolveText(string value)
        {
            if (value == null)
                return null;
            if (value.StartsWith("@string/") || value.StartsWith("@android:string/"))
            {
                var id = IdOf(value);
                return id == 0 ? value : GetString(id);
            }

            return Unescape(value);
        }

        internal string LabelOf(Type type) => ResolveText(type.GetCustomAttribute<App.ActivityAttribute>()?.Label) ?? type.Name;

        public string GetString(int id)
        {
            var name = NameOf(id);
            if (KindOf(id) == "string" && name != null && strings.TryGetValue(name, out var value))
                return value;
            throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
        }

        /// <summary>Formats like Java's String.format for the %s/%d/%n$s forms the strings use.</summary>
        public string GetString(int id, params Java.Lang.Object[] formatArgs) => Format(GetString(id), formatArgs);

        /// <summary>
        /// Only the s, d, f and % conversions are handled, with an optional n$ index, and width and
        /// flags are dropped. With 42, %5d gives "42" where Java pads it to "   42". %n is left as
        /// typed, and a missing argument prints null where Java throws.
        /// </summary>
        internal static string Format(string format, object[] args)
        {
            var next = 0;
            return Regex.Replace(format, @"%(?:(\d+)\$)?([-#+ 0,(]*\d*(?:\.\d+)?)([sdf%])", match =>
            {
                if (match.Groups[3].Value == "%")
                    return "%";
                var index = match.Groups[1].Success ? int.Parse(match.Groups[1].Value) - 1 : next++;
                var arg = index < args.Length ? args[index] : null;
                if (match.Groups[3].Value == "f" && double.TryParse(arg?.ToString(), out var number))
                {
                    var precision = match.Groups[2].Value.Contains(".") ? match.Groups[2].Value.Substring(match.Groups[2].Value.IndexOf('.') + 1) : "6";
                    return number.ToString("F" + precision);
                }

                return arg?.ToString() ?? "null";
            });
        }

        public string[] GetStringArray(int id)
        {
            var name = NameOf(id);
            if (name != null && arrays.TryGetValue(name, out var value))
                return value;
            throw new NotFoundException("Array resource ID #0x" + id.ToString("x"));
        }

        public Graphics.Color GetColor(int id)
        {
            var name = NameOf(id);
            if (KindOf(id) == "color" && name != null)
            {
                // Every platform color other than White comes back black here, where Android
                // returns that color's own value.
                if (names[id].platform)
                    return name == "White" ? Graphics.Color.White : Graphics.Color.Black;
                if (colors.TryGetValue(name, out var value))
                    return ParseColor(value);
            }

            throw new NotFoundException("Color resource ID #0x" + id.ToString("x"));
        }

        /// <summary>
        /// The theme is ignored here, while Android uses it to resolve theme attributes.
        /// </summary>
        public Graphics.Color GetColor(int id, Theme theme) => GetColor(id);

        internal Graphics.Color ParseColor(string value)
        {
            if (value.StartsWith("@color/") || value.StartsWith("@android:color/"))
                return GetColor(IdOf(value));
            return Graphics.Color.ParseColor(value);
        }

        public class Theme : Java.Lang.Object
        {
        }
    }
}
