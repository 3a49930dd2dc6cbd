/*
 * A single labelled text input for an edit dialog, holding a topic label, the entered value and
 * display settings such as an optional prefix, multi-line mode and input length limit. Every
 * setting is stored through the base class property store, so each change raises a notification.
 * Validation applies only to Value. It runs the delegate passed to the constructor, if any, on the
 * prefixed value from ValueMerged, and otherwise defers to the base class.
 */
using System;

using ConfigurationFileManager.Utils;
using ConfigurationFileManager.ViewModels;

namespace ConfigurationFileManager.ViewModels
{
  public class CEditFieldVM : CVMBase
  {
    /// <summary>
    /// The other constructor runs first and sets all defaults. Only then is the validator stored,
    /// which is allowed here because the field is readonly and this is still construction.
    /// </summary>
    public CEditFieldVM(Func<string, string> execVal, string topic, string val)
      : this(topic, val)
    {
      this.execValidation = execVal;
    }

    public CEditFieldVM(string topic, string val)
    {
      // A topic is required, while the value may be null or empty.
      if (string.IsNullOrEmpty(topic))
      {
        throw new ArgumentException("Empty/null not allowed", "topic");
      }

      this.MultiLineValue = false;
      this.Topic = topic;
      this.Value = val;
      this.IsEditable = true;
      this.ValuePrefixVisible = false;
      this.ValuePrefix = string.Empty;
      this.MaxInputLen = 0;    // unlimited
    }

    public bool IsEditable
    {
      get { return PropertyValue(() => IsEditable); }
      set { SetPropertyValue(() => IsEditable, value); }
    }

    public string Topic
    {
      get { return PropertyValue(() => Topic); }
      set { SetPropertyValue(() => Topic, value); }
    }

    public string Value
    {
      get { return PropertyValue(() => Value); }
      set { SetPropertyValue(() => Value, value);}
    }

    /// <summary>
    /// Adds the prefix only when it is both visible and non-empty, so "AB" and "12" become "AB12".
    /// With the prefix hidden, the result is just "12".
    /// </summary>
    public string ValueMerged
    {
      get
      {
        var val = this.Value;

        if (this.ValuePrefixVisible && !string.IsNullOrEmpty(this.ValuePrefix))
        {
          val = this.ValuePrefix + val;
        }

        return val;
      }
    }

    public string ValuePrefix
    {
      get { return PropertyValue(() => ValuePrefix); }
      set { SetPropertyValue(() => ValuePrefix, value); }
    }

    public bool ValuePrefixVisible
    {
      get { return PropertyValue(() => ValuePrefixVisible); }
      set { SetPropertyValue(() => ValuePrefixVisible, value); }
    }

    public bool MultiLineValue
    {
      get { return PropertyValue(() => MultiLineValue); }
      set { SetPropertyValue(() => MultiLineValue, value); }
    }

    public int MaxInputLen
    {
      get { return PropertyValue(() => MaxInputLen); }
      set { SetPropertyValue(() => MaxInputLen, value); }
    }
    /// <summary>
    /// Any other property reports no error, so only the edited text is checked.
    /// </summary>
    protected override string OnValidate(string propertyName)
    {
      if (propertyName != "Value")
      {
        return string.Empty;
      }

      if (this.execValidation != null)
      {
        // The validator sees the full prefixed value rather than only what the user typed, so
        // length and uniqueness checks apply to the final code.
        return this.execValidation(this.ValueMerged);
      }

      return base.OnValidate(propertyName);
    }

    private readonly Func<string, string> execValidation;
  }
}
