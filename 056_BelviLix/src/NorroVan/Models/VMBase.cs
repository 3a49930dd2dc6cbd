/*
 * Base for view-models that keep property values in a per-instance dictionary keyed by property
 * name and report changes through INotifyPropertyChanged. Property getters call PropertyValue<T>,
 * which inserts default(T) for a name not yet stored. Setters call SetPropertyValue, which
 * overwrites the entry and raises PropertyChanged every time. Validation runs through the
 * IDataErrorInfo indexer, where OnValidate reads the value and checks that property's
 * DataAnnotations attributes with Validator. Expression overloads accept a lambda such as () =>
 * Name and resolve it to the member name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace NorroVan.Models
{
    public abstract class VMBase : INotifyPropertyChanged, IDataErrorInfo
    {
        #region Constructors
        /// <summary>
        /// propertyValues is set by a field initializer, so it exists before this body stores
        /// InUse.
        /// </summary>
        public VMBase()
        {
            this.InUse = true;
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region IDataErrorInfo Members
        /// <summary>
        /// Only the per-property indexer reports errors.
        /// </summary>
        string IDataErrorInfo.Error
        {
            get
            {
                 throw new NotSupportedException("IDataErrorInfo.Error is not supported, use IDataErrorInfo.this[propertyName] instead.");
            }
        }

        public bool InUse
        {
            get => PropertyValue<bool>(nameof(InUse));
            set => SetPropertyValue(nameof(InUse), value);
            
        }

        /// <summary>
        /// The private setter is not called in this class, so the value stays false unless a
        /// subclass overrides it; VerifyPropertyName reads it.
        /// </summary>
        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

        string IDataErrorInfo.this[string propertyName]
        {
            get { return this.OnValidate(propertyName); }
        }
        #endregion

        #region Public Methods
        protected void SetPropertyValue<T>(Expression<Func<T>> propertySelector, T value)
        {
            string propertyName = this.PropertyName(propertySelector);
            this.SetPropertyValue(propertyName, value);
        }

        /// <summary>
        /// Stores the value as object without comparing it to the old one, so PropertyChanged fires
        /// even when nothing changed. A null or empty name throws ArgumentException.
        /// </summary>
        protected void SetPropertyValue<T>(string propertyName, T value)
        {
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentException("Invalid property name", propertyName);
            this.propertyValues[propertyName] = value;
            this.NotifyPropertyChanged(propertyName);
        }

        protected T PropertyValue<T>(Expression<Func<T>> propertySelector)
        {
            string propertyName = this.PropertyName(propertySelector);
            return this.PropertyValue<T>(propertyName);
        }

        /// <summary>
        /// A missing name gets default(T) added, so later reads and validation find it; the first
        /// read of an unset bool returns false and stores false. The cast throws
        /// InvalidCastException when the name was stored with another type.
        /// </summary>
        protected T PropertyValue<T>(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentException("Invalid property name", propertyName);
            object val;
            if (!this.propertyValues.TryGetValue(propertyName, out val))
            {
                val = default(T);
                this.propertyValues.Add(propertyName, val);
            }
            return (T)val;
        }

        /// <summary>
        /// Provides a basic property validation mechanism
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        protected virtual string OnValidate(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentException("Invalid property name", propertyName);

            string msg = string.Empty;
            // A missing entry is read through the property descriptor on each call. Only the first
            // error message is returned, and empty means valid.
            var value = this.PropertyValue(propertyName);
            var results = new List<ValidationResult>(1);
            var result = Validator.TryValidateProperty(value, new ValidationContext(this, null, null) { MemberName = propertyName }, results);
            if (!result)
            {
                var validationResult = results.First();
                msg = validationResult.ErrorMessage;
            }
            return msg;
        }

        /// <summary>
        /// Returns false at the first validatable property with an error message. Returns true when
        /// all pass or when no property has a validation attribute.
        /// </summary>
        protected virtual bool ValidateProperties()
        {
            var propertyDescriptors = this.ValidatableProperties();
            foreach (PropertyDescriptor pd in propertyDescriptors)
            {
                if (!string.IsNullOrEmpty(this.OnValidate(pd.Name)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The array starts sized for all properties. Each property carrying an attribute derived
        /// from ValidationAttribute is added once, because the break stops at the first such
        /// attribute, and the array is then shrunk to the count. Example: 10 properties with 2
        /// marked [Required] give a 10-slot array cut to 2.
        /// </summary>
        protected virtual PropertyDescriptorCollection ValidatableProperties()
        {
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(this);
            PropertyDescriptor[] validatableProperties = new PropertyDescriptor[0];
            Array.Resize<PropertyDescriptor>(ref validatableProperties, properties.Count);
            int valPropCount = 0;
            foreach (PropertyDescriptor pd in properties)
            {
                foreach (Attribute attr in pd.Attributes)
                {
                    Type attrType = attr.GetType();
                    if (attrType.IsSubclassOf(typeof(ValidationAttribute)))
                    {
                        validatableProperties.SetValue(pd, valPropCount);
                        valPropCount++;
                        break;
                    }
                }
            }
            Array.Resize<PropertyDescriptor>(ref validatableProperties, valPropCount);
            return new PropertyDescriptorCollection(validatableProperties);
        }



        /// <summary>
        /// The handler is copied to a local before the null check, so an unsubscribe between the
        /// test and the call cannot null it.
        /// </summary>
        protected void NotifyPropertyChanged(string propertyName)
        {
            var eh = this.PropertyChanged;
            if (eh != null)
            {
                var e = new PropertyChangedEventArgs(propertyName);
                eh(this, e);
            }
        }

        /// <summary>
        /// Public counterpart. With no argument, CallerMemberName supplies the calling member's
        /// name, as in the Data setter of SimpleItemData&lt;T&gt;.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The name is resolved only when someone is subscribed.
        /// </summary>
        protected void NotifyPropertyChanged<T>(Expression<Func<T>> propertySelector)
        {
            var eh = this.PropertyChanged;
            if (eh != null)
            {
                string propertyName = this.PropertyName(propertySelector);
                eh(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The lambda body must be a member access; anything else, such as () =&gt; a + b, throws
        /// InvalidOperationException.
        /// </summary>
        private string PropertyName(LambdaExpression expression)
        {
            MemberExpression memberExpression = expression.Body as MemberExpression;
            if (memberExpression == null)
                throw new InvalidOperationException();

            return memberExpression.Member.Name;
        }

        /// <summary>
        /// Unlike PropertyValue&lt;T&gt;, this does not insert a missing entry itself. The property
        /// getter it calls may insert one when that property is dictionary-backed, and an unknown
        /// name throws ArgumentException.
        /// </summary>
        private object PropertyValue(string propertyName)
        {
            object val;
            if (!this.propertyValues.TryGetValue(propertyName, out val))
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(this.GetType()).Find(propertyName, false);
                if (property == null)
                    throw new ArgumentException("Invalid property name", propertyName);
                val = property.GetValue(this);
            }
            return val;
        }

        /// <summary>
        /// Conditional("DEBUG") removes calls to this method from builds without DEBUG defined. An
        /// unknown name throws only when ThrowOnInvalidPropertyName is true.
        /// </summary>
        [Conditional("DEBUG")]
        void VerifyPropertyName(string propertyName)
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
        #endregion
        /// <summary>
        /// Per-instance store backing all dictionary properties of this class and its subclasses;
        /// entries are added or overwritten but never removed.
        /// </summary>
        private readonly Dictionary<string, object> propertyValues = new Dictionary<string, object>();
    }
}
