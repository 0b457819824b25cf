// Stand-in for Xamarin.Android's Java.Lang binding (Mono.Android): the Java base object and the
// exception types the app uses.
using System;

namespace Java.Lang
{
    public class Object : IDisposable, Android.Runtime.IJavaObject
    {
        public Object()
        {
        }

        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
        {
        }

        /// <summary>
        /// This is always zero in this stub, while Xamarin.Android returns the JNI handle of the
        /// Java object.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Nothing is released here, while Xamarin.Android frees the Java reference that backs the
        /// object.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(bool value) => new Boxed(value);
        public static implicit operator Object(int value) => new Boxed(value);
        public static implicit operator Object(long value) => new Boxed(value);
        public static implicit operator Object(double value) => new Boxed(value);

        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator bool(Object value) => (bool)((Boxed)value).Value;
        public static explicit operator int(Object value) => (int)((Boxed)value).Value;
        public static explicit operator long(Object value) => (long)((Boxed)value).Value;
        public static explicit operator double(Object value) => (double)((Boxed)value).Value;
    }

    public class String : Object, Android.Text.ICharSequence
    {
        private readonly string value;

        public int Length() => value.Length;

        public char CharAt(int index) => value[index];

        public System.Collections.Generic.IEnumerator<char> GetEnumerator() => value.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public String(string value)
        {
            this.value = value ?? string.Empty;
        }

        public override string ToString() => value;

        public override bool Equals(object obj) => obj is String other && other.value == value;

        public override int GetHashCode() => value?.GetHashCode() ?? 0;
    }

    /// <summary>A .NET value (bool, int, a model object ...) where Java wants an object, as the binding's conversions make.</summary>
    public sealed class Boxed : Object
    {
        public Boxed(object value)
        {
            Value = value;
        }

        public object Value { get; }

        public override string ToString() => Value?.ToString();

        public override bool Equals(object obj) => obj is Boxed other ? Equals(Value, other.Value) : Equals(Value, obj);

        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }

    public class Exception : System.Exception
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }

        public Exception(string message, System.Exception inner) : base(message, inner)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }

        public RuntimeException(string message, System.Exception inner) : base(message, inner)
        {
        }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message)
        {
        }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException()
        {
        }

        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    public interface IRunnable : Android.Runtime.IJavaObject
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        private readonly Action action;

        public Runnable(Action action)
        {
            this.action = action;
        }

        public virtual void Run() => action?.Invoke();
    }
}

namespace Java.Lang
{
    public class ClassLoader : Object
    {
    }

    public class Class : Object
    {
        public Class(System.Type type)
        {
            Type = type;
        }

        public System.Type Type { get; }

        /// <summary>
        /// This is the .NET full type name here, while Java's getName gives the Java class name.
        /// </summary>
        public string Name => Type.FullName;

        public string SimpleName => Type.Name;

        public ClassLoader ClassLoader => new ClassLoader();

        public static Class FromType(System.Type type) => new Class(type);
    }
}
