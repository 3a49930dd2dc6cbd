using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;

namespace CheckForUpdates.ViewModels
{
    /// <summary>
    /// View model base.
    /// </summary>
    /// <seealso cref="INotifyPropertyChanged" />
    /// <seealso cref="IDataErrorInfo" />
    public abstract class VMBase : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets an error message indicating what is wrong with this instance.
        /// <note type="note">Not supported, use IDataErrorInfo.this[propertyName] instead.</note>
        /// </summary>
        /// <exception cref="NotSupportedException">Always</exception>
        string IDataErrorInfo.Error
        {
            // Bindings with ValidatesOnDataErrors read only the indexer. Any caller that reads
            // Error gets this exception, so per-property messages are the only error channel.
            get
            {
                throw new NotSupportedException("IDataErrorInfo.Error is not supported, use IDataErrorInfo.this[propertyName] instead.");
            }
        }

        /// <summary>
        /// Gets a value indicating whether throw on invalid property name.
        /// </summary>
        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

        /// <summary>
        /// Gets the <see cref="System.String"/> with the specified property name.
        /// </summary>
        /// <value>
        /// The <see cref="System.String"/>.
        /// </value>
        string IDataErrorInfo.this[string propertyName]
        {
            // Every binding validation query goes through OnValidate, which throws for a null or
            // empty name.
            get { return this.OnValidate(propertyName); }
        }

        /// <summary>
        /// Sets the property value and triggers the PropertyChanged event
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertySelector">Expression tree contains the property definition</param>
        /// <param name="value">The property value</param>
        protected void SetPropertyValue<T>(Expression<Func<T>> propertySelector, T value)
        {
            // The selector must be a plain member access such as () => Name. Any other body, e.g.
            // one with a conversion, makes PropertyName throw InvalidOperationException.
            var propertyName = this.PropertyName(propertySelector);
            this.SetPropertyValue<T>(propertyName, value);
        }

        /// <summary>
        /// Sets the value of a property
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName">The name of the property to set</param>
        /// <param name="value">The property value</param>
        protected void SetPropertyValue<T>(string propertyName, T value)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("Invalid property name", propertyName);
            }

            // The new value is stored without comparing it to the old one, so PropertyChanged
            // fires even when nothing changed.
            this.propertyValues[propertyName] = value;
            this.NotifyPropertyChanged(propertyName);
        }

        /// <summary>  Gets the specified property value</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertySelector"> Expression tree contains the property definition</param>
        /// <returns></returns>
        protected T PropertyValue<T>(Expression<Func<T>> propertySelector)
        {
            var propertyName = this.PropertyName(propertySelector);
            return this.PropertyValue<T>(propertyName);
        }

        /// <summary>
        /// Gets the value of the property
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyName">Name of the property</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">Invalid property name</exception>
        protected T PropertyValue<T>(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("Invalid property name", propertyName);
            }

            object inputValue;
            // A property read before it was ever set yields default(T). That default is stored,
            // and later reads return it until SetPropertyValue replaces it.
            if (!this.propertyValues.TryGetValue(propertyName, out inputValue))
            {
                inputValue = default(T);
                this.propertyValues.Add(propertyName, inputValue);
            }

            // Throws InvalidCastException if the stored object is not exactly T. For example, an
            // int stored and then read as long fails to unbox.
            return (T)inputValue;
        }

        /// <summary>  Gets the error message for the property with the given name.</summary>
        /// <param name="propertyName"> The name of the property whose error message to get.</param>
        /// <returns></returns>
        protected virtual string OnValidate(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentException("Invalid property name", propertyName);
            }

            string error = string.Empty;
            // No type argument can be inferred here, so this call binds to the private object
            // overload. That overload can fall back to reading the property through
            // TypeDescriptor.
            var value = this.PropertyValue(propertyName);
            var results = new List<ValidationResult>(1);
            // Checks only the DataAnnotations attributes on the named property. An empty string
            // returned means valid.
            bool result = Validator.TryValidateProperty(value, new ValidationContext(this, null, null) { MemberName = propertyName }, results);

            if (!result)
            {
                // When several attributes fail, only the first message is reported.
                error = results.First().ErrorMessage;
            }

            return error;
        }

        /// <summary>  Notifies that the property value has been changed</summary>
        /// <param name="propertyName">  Name of the property</param>
        protected void NotifyPropertyChanged(string propertyName)
        {
            // The delegate is copied first, so a handler removed on another thread between the
            // null test and the call cannot cause a NullReferenceException.
            var eh = this.PropertyChanged;
            if (eh != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                eh(this, e);
            }
        }

        /// <summary>  Notifies that the property value has been changed</summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertySelector">  Expression tree contains the property definition</param>
        protected void NotifyPropertyChanged<T>(Expression<Func<T>> propertySelector)
        {
            var eh = this.PropertyChanged;
            if (eh != null)
            {
                // The name is resolved only when a handler is attached, so a bad selector throws
                // only while someone listens.
                var propertyName = this.PropertyName(propertySelector);
                eh(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>  Extracts the property name from the expression</summary>
        /// <param name="expression"> Expression tree contains the property definition</param>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException"></exception>
        private string PropertyName(LambdaExpression expression)
        {
            var memberExpression = expression.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new InvalidOperationException();
            }

            return memberExpression.Member.Name;
        }

        /// <summary>  Return the property value assigned to the property</summary>
        /// <param name="propertyName"> Name of the property</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">Invalid property name</exception>
        private object PropertyValue(string propertyName)
        {
            object propertyValue;
            if (!this.propertyValues.TryGetValue(propertyName, out propertyValue))
            {
                // A property not held in the dictionary is read through the descriptor on each
                // call, so a property backed by its own field is validated at its current value.
                var propertyDescriptor = TypeDescriptor.GetProperties(this.GetType()).Find(propertyName, false);

                if (propertyDescriptor == null)
                {
                    // A name with no public property on the runtime type throws here.
                    throw new ArgumentException("Invalid property name", propertyName);
                }

                propertyValue = propertyDescriptor.GetValue(this);
            }

            return propertyValue;
        }

        /// <summary>  Warns the developer if this Object does not have  a public property with the specified name. This method  does not exist in a Release build.</summary>
        /// <param name="propertyName"> Name of the property</param>
        /// <exception cref="Exception">Invalid property name: + propertyName</exception>
        [Conditional("DEBUG")]
        private void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;

                if (this.ThrowOnInvalidPropertyName)
                    throw new Exception(msg);
            }
        }

        /// <summary>  The propertyValues dictionary is used to string the properties' value.</summary>
        private readonly Dictionary<string, object> propertyValues = new Dictionary<string, object>();
    }
}
