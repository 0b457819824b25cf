/*
 * Groups error source values, so callers write ErrorSource.Source plus the member name.
 */
namespace elsaRa.Mobile.AppBusinessServices.Enums
{
    public static class ErrorSource
    {
        public enum Source
        {
            AppDomainError,
            AndroidUIError,
            ImageHelper,
            ImageLoader,
            WebError,
            Log
        }
    }
}
