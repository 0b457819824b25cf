// Stand-in for MvvmLight's Android data binding (GalaSoft.MvvmLight.Helpers: Binding,
// Binding<TSource,TTarget>, BindingMode, SetBinding): a binding follows a property path from its
// source (INotifyPropertyChanged along the path, or a view's change event) to its target, and back
// for TwoWay.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using Android.Widget;

namespace GalaSoft.MvvmLight.Helpers
{
    public enum BindingMode
    {
        Default = 0,
        OneTime = 1,
        OneWay = 2,
        TwoWay = 3,
    }

    public abstract class Binding
    {
        public BindingMode Mode { get; protected set; }

        public abstract void Detach();

        public abstract void ForceUpdateValueFromSourceToTarget();

        public abstract void ForceUpdateValueFromTargetToSource();
    }

    public class Binding<TSource, TTarget> : Binding
    {
        private readonly PropertyPath source;
        private readonly PropertyPath target;
        private readonly TSource fallbackValue;
        private readonly TSource targetNullValue;
        private Func<TSource, TTarget> sourceToTarget;
        private Func<TTarget, TSource> targetToSource;
        private readonly List<Action> onSourceUpdate = new List<Action>();
        private bool updating;

        public Binding(Expression<Func<TSource>> sourcePropertyExpression, Expression<Func<TTarget>> targetPropertyExpression, BindingMode mode, TSource fallbackValue, TSource targetNullValue)
        {
            Mode = mode == BindingMode.Default ? BindingMode.OneWay : mode;
            this.fallbackValue = fallbackValue;
            this.targetNullValue = targetNullValue;
            source = new PropertyPath(sourcePropertyExpression.Body, OnSourceChanged);
            if (targetPropertyExpression != null)
            {
                target = new PropertyPath(targetPropertyExpression.Body, Mode == BindingMode.TwoWay ? OnTargetChanged : (Action)null);
                ForceUpdateValueFromSourceToTarget();
            }
        }

        /// <summary>The source's value (the fallback when its path cannot be followed, the null value when it is null).</summary>
        public TSource Value
        {
            get
            {
                if (!source.TryGetValue(out var value))
                    return fallbackValue;
                return value == null ? targetNullValue : (TSource)value;
            }
        }

        public Binding<TSource, TTarget> ConvertSourceToTarget(Func<TSource, TTarget> convert)
        {
            sourceToTarget = convert;
            ForceUpdateValueFromSourceToTarget();
            return this;
        }

        public Binding<TSource, TTarget> ConvertTargetToSource(Func<TTarget, TSource> convert)
        {
            targetToSource = convert;
            return this;
        }

        /// <summary>Runs the callback now, for the source's current value, and each time the source changes.</summary>
        public Binding<TSource, TTarget> WhenSourceChanges(Action callback)
        {
            onSourceUpdate.Add(callback);
            callback();
            return this;
        }

        public override void ForceUpdateValueFromSourceToTarget()
        {
            if (target == null || updating)
                return;
            updating = true;
            try
            {
                var value = Value;
                target.SetValue(sourceToTarget != null ? sourceToTarget(value) : ConvertOrDefault(value));
            }
            finally
            {
                updating = false;
            }
        }

        public override void ForceUpdateValueFromTargetToSource()
        {
            if (target == null || updating || !target.TryGetValue(out var value))
                return;
            updating = true;
            try
            {
                var converted = targetToSource != null ? targetToSource((TTarget)value) : ChangeType<TSource>(value);
                source.SetValue(converted);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
            }
            finally
            {
                updating = false;
            }
        }

        public override void Detach()
        {
            source.Detach();
            target?.Detach();
        }

        private void OnSourceChanged()
        {
            if (Mode != BindingMode.OneTime)
                ForceUpdateValueFromSourceToTarget();
            foreach (var callback in onSourceUpdate.ToArray())
                callback();
        }

        private void OnTargetChanged() => ForceUpdateValueFromTargetToSource();

        /// <summary>The source value as the target's type, or the type's default when it does not convert (a converter set later replaces it).</summary>
        private static TTarget ConvertOrDefault(object value)
        {
            try
            {
                return ChangeType<TTarget>(value);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                return default(TTarget);
            }
        }

        private static T ChangeType<T>(object value)
        {
            if (value is T typed)
                return typed;
            if (value == null)
                return default(T);
            if (typeof(T) == typeof(string))
                return (T)(object)value.ToString();
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (value is string text && text.Length == 0 && type.IsValueType)
                return default(T);
            return (T)Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
        }
    }

    /// <summary>A member path such as controller.Item.Name: read and written by reflection, watched at each step.</summary>
    internal class PropertyPath
    {
        private readonly object root;
        private readonly List<MemberInfo> members = new List<MemberInfo>();
        private readonly Action changed;
        private readonly List<Action> unsubscribe = new List<Action>();

        public PropertyPath(Expression body, Action changed)
        {
            this.changed = changed;
            var steps = new Stack<MemberInfo>();
            var expression = body;
            while (true)
            {
                if (expression is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked || unary.NodeType == ExpressionType.TypeAs))
                {
                    expression = unary.Operand;
                }
                else if (expression is MemberExpression member)
                {
                    steps.Push(member.Member);
                    if (member.Expression == null)
                        break;
                    expression = member.Expression;
                }
                else
                {
                    break;
                }
            }

            if (expression is ConstantExpression constant)
                root = constant.Value;
            else if (!(expression is MemberExpression))
                throw new ArgumentException("A binding path must be a chain of fields and properties: " + body);
            members.AddRange(steps);
            Subscribe();
        }

        private static object Read(object owner, MemberInfo member) =>
            member is PropertyInfo property ? property.GetValue(owner) : ((FieldInfo)member).GetValue(owner);

        private static bool IsStatic(MemberInfo member) =>
            member is PropertyInfo property ? property.GetGetMethod(true).IsStatic : ((FieldInfo)member).IsStatic;

        /// <summary>The object holding the last member, or false when a step on the way is null.</summary>
        private bool TryGetOwner(out object owner)
        {
            owner = root;
            for (var i = 0; i < members.Count - 1; i++)
            {
                owner = Read(IsStatic(members[i]) ? null : owner, members[i]);
                if (owner == null)
                    return false;
            }

            return root != null || IsStatic(members[0]) || members.Count > 1;
        }

        public bool TryGetValue(out object value)
        {
            value = null;
            if (!TryGetOwner(out var owner))
                return false;
            var last = members[members.Count - 1];
            value = Read(IsStatic(last) ? null : owner, last);
            return true;
        }

        public void SetValue(object value)
        {
            if (!TryGetOwner(out var owner))
                return;
            var last = members[members.Count - 1];
            if (last is PropertyInfo property)
            {
                if (property.CanWrite)
                    property.SetValue(owner, value);
            }
            else
            {
                ((FieldInfo)last).SetValue(owner, value);
            }
        }

        /// <summary>Watches every object along the path: INotifyPropertyChanged for the next member, a view's change event for its last property.</summary>
        private void Subscribe()
        {
            if (changed == null)
                return;
            var owner = root;
            for (var i = 0; i < members.Count; i++)
            {
                var member = members[i];
                if (!IsStatic(member) && owner == null)
                    break;
                if (owner is INotifyPropertyChanged notifying)
                {
                    var name = member.Name;
                    var rest = i < members.Count - 1;
                    PropertyChangedEventHandler handler = (sender, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                        {
                            if (rest)
                                Resubscribe();
                            changed();
                        }
                    };
                    // The source keeps this handler, and through it the binding, alive for as long
                    // as the source lives; MvvmLight's bindings are held only weakly, which is why
                    // apps must keep their own reference to each binding there, but not here.
                    notifying.PropertyChanged += handler;
                    unsubscribe.Add(() => notifying.PropertyChanged -= handler);
                }
                else if (i == members.Count - 1)
                {
                    SubscribeView(owner, member.Name);
                }

                if (i < members.Count - 1)
                    owner = Read(IsStatic(member) ? null : owner, member);
            }
        }

        private void SubscribeView(object owner, string property)
        {
            if (owner is TextView text && property == nameof(TextView.Text))
            {
                EventHandler<Android.Text.TextChangedEventArgs> handler = (sender, e) => changed();
                text.TextChanged += handler;
                unsubscribe.Add(() => text.TextChanged -= handler);
                if (owner is CompoundButton)
                    return;
            }

            if (owner is CompoundButton button && property == nameof(CompoundButton.Checked))
            {
                EventHandler<CompoundButton.CheckedChangeEventArgs> handler = (sender, e) => changed();
                button.CheckedChange += handler;
                unsubscribe.Add(() => button.CheckedChange -= handler);
            }
        }

        private void Resubscribe()
        {
            Detach();
            Subscribe();
        }

        public void Detach()
        {
            foreach (var action in unsubscribe)
                action();
            unsubscribe.Clear();
        }
    }

    public static class Extensions
    {
        public static Binding<TSource, TTarget> SetBinding<TSource, TTarget>(
            this object target,
            Expression<Func<TSource>> sourcePropertyExpression,
            Expression<Func<TTarget>> targetPropertyExpression = null,
            BindingMode mode = BindingMode.Default,
            TSource fallbackValue = default(TSource),
            TSource targetNullValue = default(TSource)) =>
            new Binding<TSource, TTarget>(sourcePropertyExpression, targetPropertyExpression, mode, fallbackValue, targetNullValue);

        public static Binding<TSource, TSource> SetBinding<TSource>(
            this object source,
            Expression<Func<TSource>> sourcePropertyExpression,
            BindingMode mode = BindingMode.Default,
            TSource fallbackValue = default(TSource),
            TSource targetNullValue = default(TSource)) =>
            new Binding<TSource, TSource>(sourcePropertyExpression, null, mode, fallbackValue, targetNullValue);
    }
}
