// Stand-in for Xamarin.Android's Java.Util binding (Mono.Android): java.util.Locale.
using System.Globalization;

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language, string country = "")
        {
            // Null becomes empty here; Java's Locale constructor throws NullPointerException on
            // null.
            Language = language ?? string.Empty;
            Country = country ?? string.Empty;
        }

        public static Locale Default
        {
            get
            {
                var culture = CultureInfo.CurrentCulture;
                var region = culture.Name.Contains("-") ? culture.Name.Substring(culture.Name.IndexOf('-') + 1) : string.Empty;
                return new Locale(culture.TwoLetterISOLanguageName, region);
            }
        }

        public string Language { get; }

        public string Country { get; }

        public override string ToString() => Country.Length == 0 ? Language : Language + "_" + Country;
    }
}
