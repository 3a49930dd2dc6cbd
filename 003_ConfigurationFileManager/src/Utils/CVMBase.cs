using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace ConfigurationFileManager.Utils
{
  /// <summary>
  /// Base of the view models: property values kept by name, change notification and data error
  /// checks through OnValidate.
  /// </summary>
  public abstract class CVMBase : INotifyPropertyChanged, IDataErrorInfo
  {
    private readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public event PropertyChangedEventHandler PropertyChanged;

    public string Error
    {
      get { return string.Empty; }
    }

    public string this[string columnName]
    {
      get { return this.OnValidate(columnName); }
    }

    /// <summary>
    /// A value never set gives the type's default.
    /// </summary>
    protected T PropertyValue<T>(Expression<Func<T>> property)
    {
      object value;
      if (this.values.TryGetValue(PropertyName(property), out value))
      {
        return (T)value;
      }

      return default(T);
    }

    /// <summary>
    /// Raises PropertyChanged only when the value changes.
    /// </summary>
    protected void SetPropertyValue<T>(Expression<Func<T>> property, T value)
    {
      string name = PropertyName(property);
      object old;
      if (this.values.TryGetValue(name, out old) && Equals(old, value))
      {
        return;
      }

      this.values[name] = value;
      this.OnPropertyChanged(name);
    }

    protected void OnPropertyChanged(string propertyName)
    {
      PropertyChangedEventHandler handler = this.PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Returns the error text for a property, empty when it is valid.
    /// </summary>
    protected virtual string OnValidate(string propertyName)
    {
      return string.Empty;
    }

    private static string PropertyName<T>(Expression<Func<T>> property)
    {
      return ((MemberExpression)property.Body).Member.Name;
    }
  }
}
