// Stand-in for Android.Views menus (Mono.Android): IMenu, IMenuItem, IContextMenu and
// MenuInflater, which fills a menu from the app's menu XML.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Android.Content;

namespace Android.Views
{
    public interface IMenuItem : Runtime.IJavaObject
    {
        int ItemId { get; }
        int GroupId { get; }
        string TitleFormatted { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        IContextMenuContextMenuInfo MenuInfo { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(int title);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetChecked(bool isChecked);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetShowAsAction(ShowAsAction actionEnum);
    }

    public interface IMenu : Runtime.IJavaObject
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(string title);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(int groupId, int itemId, int order, int titleRes);
        void RemoveItem(int id);
        void Clear();
    }

    public interface IContextMenu : IMenu
    {
        IContextMenu SetHeaderTitle(string title);
        IContextMenu SetHeaderTitle(int titleRes);
    }

    public interface IContextMenuContextMenuInfo : Runtime.IJavaObject
    {
    }

    [System.Flags]
    public enum ShowAsAction
    {
        Never = 0,
        IfRoom = 1,
        Always = 2,
        WithText = 4,
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; internal set; }
        public int GroupId { get; internal set; }
        public string TitleFormatted { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsChecked { get; private set; }
        public IContextMenuContextMenuInfo MenuInfo { get; internal set; }
        public IMenuItem SetTitle(string title)
        {
            TitleFormatted = title;
            return this;
        }

        public IMenuItem SetTitle(int title) => SetTitle(DeviceShell.Device.Resources.GetString(title));

        public IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            return this;
        }

        public IMenuItem SetEnabled(bool enabled)
        {
            IsEnabled = enabled;
            return this;
        }

        public IMenuItem SetChecked(bool isChecked)
        {
            IsChecked = isChecked;
            return this;
        }

        /// <summary>
        /// SetIcon and SetShowAsAction store nothing here, unlike Android, which keeps the icon and
        /// the action bar setting.
        /// </summary>
        public IMenuItem SetIcon(int iconRes) => this;

        public IMenuItem SetShowAsAction(ShowAsAction actionEnum) => this;

        public override string ToString() => TitleFormatted;
    }

    /// <summary>The items of an options or context menu, in order.</summary>
    public class Menu : Java.Lang.Object, IContextMenu
    {
        public readonly List<MenuItem> Items = new List<MenuItem>();

        public string HeaderTitle { get; private set; }

        internal IContextMenuContextMenuInfo MenuInfo { get; set; }

        public int Size() => Items.Count;

        public IMenuItem GetItem(int index) => Items[index];

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);

        public IMenuItem Add(string title) => Add(0, 0, 0, title);

        /// <summary>
        /// The order argument is ignored and items stay in insertion order, unlike Android, which
        /// sorts items by their order.
        /// </summary>
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem { GroupId = groupId, ItemId = itemId, MenuInfo = MenuInfo };
            item.SetTitle(title);
            Items.Add(item);
            return item;
        }

        public IMenuItem Add(int groupId, int itemId, int order, int titleRes) => Add(groupId, itemId, order, DeviceShell.Device.Resources.GetString(titleRes));

        public void RemoveItem(int id) => Items.RemoveAll(i => i.ItemId == id);

        public void Clear() => Items.Clear();

        public IContextMenu SetHeaderTitle(string title)
        {
            HeaderTitle = title;
            return this;
        }

        public IContextMenu SetHeaderTitle(int titleRes) => SetHeaderTitle(DeviceShell.Device.Resources.GetString(titleRes));
    }

    public class MenuInflater : Java.Lang.Object
    {
        private const string AndroidNs = "http://schemas.android.com/apk/res/android";

        public MenuInflater(Context context)
        {
        }

        public void Inflate(int menuRes, IMenu menu)
        {
            var resources = DeviceShell.Device.Resources;
            var document = resources.OpenXml(menuRes);
            // Every item element, nested or not, goes flat into this menu with group 0. Android
            // instead builds submenus, keeps group ids and also reads checkable, checked and icon.
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("item"))
            {
                var item = (MenuItem)menu.Add(0, resources.IdOf(element.GetAttribute("id", AndroidNs)), 0, resources.ResolveText(element.GetAttribute("title", AndroidNs)));
                if (element.GetAttribute("visible", AndroidNs) == "false")
                    item.SetVisible(false);
                if (element.GetAttribute("enabled", AndroidNs) == "false")
                    item.SetEnabled(false);
            }
        }
    }
}
