// Stand-in for Android.Text (Mono.Android): char sequences and spans, text change events,
// input types and filters, Html.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Android.Text
{
    public interface ICharSequence : Runtime.IJavaObject, IEnumerable<char>
    {
        int Length();
        char CharAt(int index);
    }

    public interface ISpannable : ICharSequence
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
    }

    public interface IEditable : ISpannable, ISpanned
    {
    }

    [Flags]
    public enum SpanTypes
    {
        ExclusiveExclusive = 33,
        ExclusiveInclusive = 34,
        InclusiveExclusive = 17,
        InclusiveInclusive = 18,
    }

    /// <summary>Text with spans (links, styles); the shell shows the plain text.</summary>
    public class SpannableString : Java.Lang.Object, ISpannable
    {
        private readonly string text;
        internal readonly List<(Java.Lang.Object what, int start, int end)> Spans = new List<(Java.Lang.Object, int, int)>();

        public SpannableString(string text)
        {
            this.text = text ?? string.Empty;
        }

        public SpannableString(ICharSequence text) : this(text?.ToString())
        {
        }

        public int Length() => text.Length;

        public char CharAt(int index) => text[index];

        /// <summary>
        /// Stores the span without its flags and without checking start and end, unlike Android,
        /// which throws when the range falls outside the text.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => Spans.Add((what, start, end));

        public IEnumerator<char> GetEnumerator() => text.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString() => text;
    }

    public class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        private readonly System.Text.StringBuilder text;

        public SpannableStringBuilder(string text)
        {
            this.text = new System.Text.StringBuilder(text ?? string.Empty);
        }

        public SpannableStringBuilder(ICharSequence text) : this(text?.ToString())
        {
        }

        public int Length() => text.Length;

        public char CharAt(int index) => text[index];

        /// <summary>
        /// Does nothing in this stub, so spans set on the builder are lost, unlike Android, which
        /// keeps them.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
        }

        public SpannableStringBuilder Append(string value)
        {
            text.Append(value);
            return this;
        }

        public SpannableStringBuilder Append(ICharSequence value) => Append(value?.ToString());

        public IEnumerator<char> GetEnumerator() => text.ToString().GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString() => text.ToString();
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            Text = text;
            Start = start;
            BeforeCount = beforeCount;
            AfterCount = afterCount;
        }

        public IEnumerable<char> Text { get; }

        public int Start { get; }

        public int BeforeCount { get; }

        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable)
        {
            Editable = editable;
        }

        public IEditable Editable { get; }
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        ClassNumber = 2,
        ClassPhone = 3,
        ClassDatetime = 4,
        NumberFlagSigned = 4096,
        NumberFlagDecimal = 8192,
        TextVariationPassword = 128,
        TextFlagCapCharacters = 4096,
        TextFlagMultiLine = 131072,
    }

    public interface IInputFilter : Runtime.IJavaObject
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public interface ISpanned : ICharSequence
    {
    }

    /// <summary>Keeps at most Max characters.</summary>
    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        public InputFilterLengthFilter(int max)
        {
            Max = max;
        }

        public int Max { get; }

        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            var keep = Max - (dest.Length() - (dend - dstart));
            if (keep >= end - start)
                return null;
            // Returns a plain string and may cut inside a surrogate pair, unlike Android, which
            // keeps the source's spans and steps back one character rather than split a pair.
            return new Java.Lang.String(keep <= 0 ? string.Empty : source.ToString().Substring(start, keep));
        }
    }

    public enum FromHtmlOptions
    {
        ModeLegacy = 0,
        ModeCompact = 63,
    }

    public static class Html
    {
        /// <summary>The text of the HTML: tags dropped, line breaks kept, entities decoded.</summary>
        public static ISpanned FromHtml(string source) => new SpannedString(System.Net.WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(source ?? string.Empty, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase), "<[^>]+>", string.Empty)));

        /// <summary>
        /// The flags are ignored and no spans are made, unlike Android, which applies the mode and
        /// turns tags such as links and bold into spans.
        /// </summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags) => FromHtml(source);
    }

    public class SpannedString : SpannableString, ISpanned
    {
        public SpannedString(string text) : base(text)
        {
        }
    }
}

namespace Android.Text.Style
{
    public class URLSpan : Java.Lang.Object
    {
        public URLSpan(string url)
        {
            URL = url;
        }

        public string URL { get; }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : Runtime.IJavaObject
    {
    }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static IMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions
    {
        WebUrls = 1,
        EmailAddresses = 2,
        PhoneNumbers = 4,
        MapAddresses = 8,
        All = 15,
    }

    public static class Linkify
    {
        /// <summary>
        /// Adds no links and always returns true, unlike Android, which returns true only when it
        /// found and linked some text.
        /// </summary>
        public static bool AddLinks(Widget.TextView text, MatchOptions mask) => true;
    }
}
