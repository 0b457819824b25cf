/*
 * Holds shared converters for MVVM Light bindings that map view visibility states to booleans,
 * dates to display strings and strings to an emptiness flag; each is a static field reused by
 * every binding that references it.
 */
using System;
using Android.Views;
using GalaSoft.MvvmLight.Helpers;

namespace elsaRa.Mobile.UI.Droid.Support;

internal static partial class ValueConverters
{
    // BoolToVisibility (false to Gone, not Invisible) is the extension method in ValueConverters.BoolToVisibility.cs.

    public static BindingValueConverter<ViewStates, bool> VisibilityToBool = new(v => v == ViewStates.Visible);

    /// <summary>
    /// Invisible and Gone both give true, because any state other than Visible counts as hidden.
    /// </summary>
    public static BindingValueConverter<ViewStates, bool> VisibilityToBoolInvert = new(v => v != ViewStates.Visible);

    public static BindingValueConverter<DateTime, string> DateTimeToStringConvertor = new(d => d.ToString());

    /// <summary>
    /// A null date gives an empty string rather than null.
    /// </summary>
    public static BindingValueConverter<DateTime?, string> NullableDateTimeToStringConvertor = new(d => d == null ? string.Empty : d.ToString());

    public static BindingValueConverter<string, bool> StringNullOrEmpty = new(s => string.IsNullOrEmpty(s));
}
