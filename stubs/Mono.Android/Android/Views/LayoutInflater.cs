// Stand-in for Android.Views.LayoutInflater (Mono.Android): builds views from the app's layout
// XML, an element a view (framework widgets by name, the app's own views by class name).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public static LayoutInflater FromContext(Context context) => From(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>
        /// When there is a root but attachToRoot is false, Android still gives the view layout
        /// parameters built from the root, and this stub does not.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var document = DeviceShell.Device.Resources.OpenXml(resource);
            var element = document.DocumentElement;
            if (element.Name == "merge")
            {
                if (root == null)
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                AddChildren(element, root);
                return root;
            }

            var view = CreateView(element);
            if (view is ViewGroup group)
                AddChildren(element, group);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }

            return view;
        }

        private void AddChildren(XmlElement parent, ViewGroup group)
        {
            foreach (var element in parent.ChildNodes.OfType<XmlElement>())
            {
                switch (element.Name)
                {
                    case "include":
                        // Only the include's id is carried over, unlike Android, which also
                        // applies the include's visibility and layout attributes.
                        var included = Inflate(DeviceShell.Device.Resources.IdOf(element.GetAttribute("layout")), group, false);
                        var id = element.GetAttribute("id", AttributeSet.AndroidNs);
                        if (id.Length > 0)
                            included.Id = DeviceShell.Device.Resources.IdOf(id);
                        if (included != group)
                            group.AddView(included);
                        break;
                    case "requestFocus":
                        // Ignored here, unlike Android, which asks the enclosing view to take
                        // focus.
                        break;
                    case "fragment":
                        AddFragment(element, group);
                        break;
                    default:
                        var view = CreateView(element);
                        group.AddView(view);
                        if (view is ViewGroup childGroup)
                            AddChildren(element, childGroup);
                        break;
                }
            }
        }

        /// <summary>A &lt;fragment&gt; element: the fragment is added to the activity in a frame carrying the element's id.</summary>
        private void AddFragment(XmlElement element, ViewGroup group)
        {
            var frame = new Widget.FrameLayout(Context, new AttributeSet(element));
            group.AddView(frame);
            var name = element.GetAttribute("name", AttributeSet.AndroidNs);
            if (name.Length == 0)
                name = element.GetAttribute("class");
            var fragment = (App.Fragment)Activator.CreateInstance(FindType(name), true);
            if (Context is App.Activity activity)
                activity.FragmentManager.BeginTransaction().Add(frame.Id, fragment, element.GetAttribute("tag", AttributeSet.AndroidNs)).Commit();
        }

        private View CreateView(XmlElement element)
        {
            var name = element.Name == "view" ? element.GetAttribute("class") : element.Name;
            var type = FindType(name);
            var attrs = new AttributeSet(element);
            var ctor = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
            if (ctor == null)
                throw new InflateException("Binary XML file: Error inflating class " + name);
            try
            {
                return (View)ctor.Invoke(new object[] { Context, attrs });
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw new InflateException("Binary XML file: Error inflating class " + name, e.InnerException);
            }
        }

        /// <summary>Framework views by simple name (Android.Widget, Android.Views), others by full class name in any loaded assembly.</summary>
        internal static Type FindType(string name)
        {
            lock (Types)
            {
                if (Types.TryGetValue(name, out var known))
                    return known;
                // Unlike Android, a dotted name that is not found falls back to its last segment
                // under Android.Widget, and the cache and type lookups ignore case.
                var candidates = name.Contains(".")
                    ? new[] { name, "Android.Widget." + name.Substring(name.LastIndexOf('.') + 1) }
                    : new[] { "Android.Widget." + name, "Android.Views." + name };
                Type type = null;
                foreach (var candidate in candidates)
                {
                    type = AppDomain.CurrentDomain.GetAssemblies()
                        .Select(a => a.GetType(candidate, false, true))
                        .FirstOrDefault(t => t != null);
                    if (type != null)
                        break;
                }

                if (type == null)
                    throw new InflateException("Binary XML file: Error inflating class " + name);
                Types[name] = type;
                return type;
            }
        }
    }
}
