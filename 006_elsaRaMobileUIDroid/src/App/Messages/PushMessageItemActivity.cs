using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Widget;
using elsaRa.Mobile.CommonData.Models;
using elsaRa.Mobile.UI.Droid.ActivityBaseClasses;
using Newtonsoft.Json;

namespace elsaRa.Mobile.UI.Droid.App.Messages
{
    /// <summary>
    /// The items a push message carries (serialized under PushMessageItemKey), with the message's
    /// target under PushMessageTargetKey, one row per item with its quantity.
    /// </summary>
    [Activity]
    class PushMessageItemActivity : ActivityBase
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PushMessageItems);

            var items = JsonConvert.DeserializeObject<List<PushMessageItem>>(Intent.GetStringExtra("PushMessageItemKey")) ?? new List<PushMessageItem>();
            FindViewById<TextView>(Resource.Id.txtPushMessageTarget).Text = Intent.GetStringExtra("PushMessageTargetKey");
            var rows = items.Select(x => x.ItemNo + " - " + x.ItemDesc + "  x" + x.Qty).ToList();
            FindViewById<ListView>(Resource.Id.lstPushMessageItems).Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, rows);
            SetResult(Result.Ok);
        }
    }
}
