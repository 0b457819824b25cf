/*
 * Adapts a delegate to an Android click listener, so a lambda can be used wherever a
 * View.IOnClickListener is required. A null delegate is rejected when the listener is built.
 */
namespace elsaRa.Mobile.UI.Droid.AdapterBaseClasses
{
    using System;
    using Android.Views;

    internal class ClickListener : Java.Lang.Object, View.IOnClickListener
    {
        private readonly Action<View> listener;

        public ClickListener(Action<View> listener)
        {
            this.listener = listener ?? throw new NullReferenceException("listener");
        }

        public void OnClick(View v)
        {
            listener.Invoke(v);
        }
    }
}
