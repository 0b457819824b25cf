using System;

namespace elsaRa.Mobile.UI.Droid.Support
{
    /// <summary>
    /// A conversion from a binding's source type to its target type, passed to a binding as Convert.
    /// </summary>
    internal class BindingValueConverter<TSource, TTarget>
    {
        private readonly Func<TSource, TTarget> convert;

        public BindingValueConverter(Func<TSource, TTarget> convert)
        {
            this.convert = convert;
        }

        public TTarget Convert(TSource value)
        {
            return convert(value);
        }
    }
}
