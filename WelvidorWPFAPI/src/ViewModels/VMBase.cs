using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace Welvidor.WPFAPI.ViewModels
{
    /// <summary>
    /// Base of the view models: keeps property values, tells bound views when a property changes,
    /// and gives each property's error text through OnValidate.
    /// </summary>
    public class VMBase : INotifyPropertyChanged, IDataErrorInfo
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The value kept under the property's name; a value never set gives the type's default.
        /// </summary>
        protected T PropertyValue<T>(Expression<Func<T>> property)
        {
            return values.TryGetValue(PropertyName(property), out object value) ? (T)value : default(T);
        }

        /// <summary>
        /// Keeps the value under the property's name; tells the view only when it changes.
        /// </summary>
        protected void SetPropertyValue<T>(Expression<Func<T>> property, T value)
        {
            SetPropertyValue<T>(PropertyName(property), value);
        }

        /// <summary>
        /// The value kept under the given name, by default the calling property's.
        /// </summary>
        protected T PropertyValue<T>([CallerMemberName] string propertyName = null)
        {
            return values.TryGetValue(propertyName, out object value) ? (T)value : default(T);
        }

        /// <summary>
        /// Keeps the value under the calling property's name; tells the view only when it changes.
        /// </summary>
        protected void SetPropertyValue(object value, [CallerMemberName] string propertyName = null)
        {
            SetPropertyValue<object>(propertyName, value);
        }

        /// <summary>
        /// Keeps the value under the given name; tells the view only when it changes.
        /// </summary>
        protected void SetPropertyValue<T>(string propertyName, T value)
        {
            if (values.TryGetValue(propertyName, out object old) && Equals(old, value))
                return;
            values[propertyName] = value;
            OnPropertyChanged(propertyName);
        }

        private static string PropertyName<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }

        /// <summary>
        /// Set while the view model is shown and in use; commands and callbacks wait for it.
        /// </summary>
        public bool InUse
        {
            get => PropertyValue(() => InUse);
            set => SetPropertyValue(() => InUse, value);
        }

        public string Error => string.Empty;

        public string this[string columnName] => OnValidate(columnName);

        /// <summary>
        /// The error text for a property, empty when it is valid.
        /// </summary>
        protected virtual string OnValidate(string propertyName)
        {
            return string.Empty;
        }

        /// <summary>
        /// True when every public property of the view model is valid.
        /// </summary>
        protected bool ValidateProperties()
        {
            return GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0)
                .All(p => string.IsNullOrEmpty(OnValidate(p.Name)));
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void NotifyPropertyChanged(string propertyName) => OnPropertyChanged(propertyName);

        protected void NotifyPropertyChanged<T>(Expression<Func<T>> property) => OnPropertyChanged(PropertyName(property));
    }
}
