/*
 * Defines the name/value rows with display metadata and exposes a list of them to a Windows Forms
 * property grid. PropertyManageCls implements ICustomTypeDescriptor, so the grid asks it for
 * properties and gets one CustomPropertyDescriptor per Property, marked not browsable when Visible
 * is false. When the user edits a row, the descriptor's SetValue checks the number format and the
 * Property's condition, and shows a message box on failure. Otherwise it assigns Property.Value,
 * whose setter runs PropertyChangedReaction before the descriptor raises PropertyValueChanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BrabeRex;

namespace BelviLix.Plugins.SH.UI
{
    /// <summary>
    /// A single grid row: name, value, category, display name and validation rule, plus a source
    /// object handed to PropertyChangedReaction on every Value change.
    /// </summary>
    public class Property
    {
        /// <summary>
        /// Any skips the format check in CustomPropertyDescriptor.SetValue; Int and Double require
        /// the text to parse as that type.
        /// </summary>
        public enum ValueTypeEnum
        {
            Any = -1,
            Int = 0,
            Double = 1
        }

        public Property(String sName, object sValue)
            : this(sName, sValue, null)
        {
        }

        public Property(String sName, object sValue, object sourceObject)
        {
            _name = sName;
            _value = sValue;
            _sourceObject = sourceObject;
        }

        /// <summary>
        /// Unlike the two shorter constructors, this one sets ReadOnly and Visible; the others
        /// leave them at false and true.
        /// </summary>
        public Property(String sName, object sValue, bool sReadonly, bool sVisible, object sourceObject = null)
        {
            _name = sName;
            _value = sValue;
            _readonly = sReadonly;
            _visible = sVisible;
            _sourceObject = sourceObject;
        }

        private String _name = String.Empty;

        public String Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private bool _visible = true;
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }

        private String _category = String.Empty;
        public String Category
        {
            get { return _category; }
            set { _category = value; }
        }

        private String _displayname = String.Empty;
        public String DisplayName
        {
            get { return _displayname; }
            set { _displayname = value; }
        }

        private ValueTypeEnum _valueType = ValueTypeEnum.Any;
        public ValueTypeEnum ValueType
        {
            get { return _valueType; }
            set { _valueType = value; }
        }


        private System.ComponentModel.TypeConverter _converter;
        public System.ComponentModel.TypeConverter Converter
        {
            get { return _converter; }
            set { _converter = value; }
        }

        ///	<summary>
        ///	Determines the object value.
        ///	</summary>
        private Object _value;
        /// <summary>
        /// Every assignment calls PropertyChangedReaction with the source object, including
        /// assignments made while rows are being built. Setting Value is how edits reach the
        /// source, and there is no check that the value actually changed.
        /// </summary>
        public Object Value
        {
            get { return _value; }
            set
            {
                _value = value;
                if (PropertyChangedReaction != null)
                {
                    PropertyChangedReaction(_sourceObject, this);
                }
            }
        }

        private bool _readonly;
        public bool ReadOnly
        {
            get { return _readonly; }
            set { _readonly = value; }
        }

        ///	<summary>
        ///	Determines the custom editor object.
        ///	</summary>
        private Object _editor;
        public virtual Object Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }

        private ConditionMatch _conditionMatch = null;
        public ConditionMatch Condition
        {
            get { return _conditionMatch; }
            set
            {
                _conditionMatch = value;
            }
        }

        private String _conditionStr = null;
        public String ConditionStr
        {
            get { return _conditionStr; }
            set
            {
                _conditionStr = value;
            }
        }

        private object _sourceObject = null;
        public object SourceObject
        {
            get { return _sourceObject; }
            set { _sourceObject = value; }
        }

        /// <summary>
        /// Localized text that SetValue shows when input does not parse as the row's ValueType.
        /// </summary>
        public string WrongFormatString()
        {
            return BrabeRex.SHCommonSettings.SHResourceManager.GetString("UI_WrongFormatString");
        }

        /// <summary>
        /// Returns true when no condition is set. On a mismatch, failStr gets the localized
        /// out-of-range text followed by ':' and ConditionStr when one exists, e.g. the text plus
        /// ":&gt;0".
        /// </summary>
        public bool IsConditonMatch(string value,ref string failStr)
        {
            if (_conditionMatch != null)
            {
                if(!_conditionMatch.IsMatch(value))
                {
                    failStr = BrabeRex.SHCommonSettings.SHResourceManager.GetString("UI_ValueNotInRange");
                    if (_conditionStr != null)
                    {
                        failStr += ":" + _conditionStr;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Callback run by the Value setter; ConvertToRootInfo is one handler assigned here.
        /// </summary>
        public ValueChanged PropertyChangedReaction
        {
            get;
            set;
        }

    }

    /// <summary>
    /// Given to the property grid as its object; the grid reads rows through the
    /// ICustomTypeDescriptor members below instead of through reflection.
    /// </summary>
    public class PropertyManageCls : System.Collections.CollectionBase, System.ComponentModel.ICustomTypeDescriptor
    {
        /// <summary>
        /// Appends a row unless one with the same Name and Category is already present; in that
        /// case the existing row is kept and the new one is dropped. Null is ignored. The list is
        /// copied out and refilled, so the order is unchanged.
        /// </summary>
        public void Add(Property value)
        {
            int realIndex = -1;
            if (value != null)
            {
                if (this.List.Count > 0)
                {
                    System.Collections.Generic.IList<Property> tempValues = new System.Collections.Generic.List<Property>();
                    for (int i = 0; i < this.List.Count; i++)
                    {
                        Property curnameProperty = this.List[i] as Property;
                        if (value.Name == curnameProperty.Name && curnameProperty.Category == value.Category)
                        {
                            realIndex = i;
                        }
                        tempValues.Add(curnameProperty);
                    }
                    if (realIndex == -1)
                    {
                        tempValues.Add(value);
                    }
                    this.List.Clear();
                    foreach (Property returnvalue in tempValues)
                    {
                        this.List.Add(returnvalue);
                    }
                }
                else
                {
                    this.List.Add(value);
                }

            }
        }

        /// <summary>
        /// Null and an empty list are skipped before the removal, which matches by reference since
        /// Property does not override Equals.
        /// </summary>
        public void Remove(Property value)
        {
			if (value != null &&  this.List.Count > 0)
			{
				this.List.Remove(value);
			}
        }

        public Property this[int index]
        {
            get { return (Property)this.List[index]; }
            set { this.List[index] = value; }
        }
        
        /// <summary>
        /// Handed to every descriptor built in GetProperties, so each grid edit that passes
        /// validation reports the changed Property here.
        /// </summary>
        public PropertyChanged PropertyValueChanged
        {
            set;
            get;
        }

        #region ICustomTypeDescriptor 成员

        /// <summary>
        /// Apart from GetProperties(Attribute[]) and GetPropertyOwner, these members defer to
        /// TypeDescriptor's defaults. The true argument keeps TypeDescriptor from calling back into
        /// this custom descriptor.
        /// </summary>
        public System.ComponentModel.AttributeCollection GetAttributes()
        {
            return System.ComponentModel.TypeDescriptor.GetAttributes(this, true);
        }

        public string GetClassName()
        {
            return System.ComponentModel.TypeDescriptor.GetClassName(this, true);
        }

        public string GetComponentName()
        {
            return System.ComponentModel.TypeDescriptor.GetComponentName(this, true);
        }

        public System.ComponentModel.TypeConverter GetConverter()
        {
            return System.ComponentModel.TypeDescriptor.GetConverter(this, true);
        }

        public System.ComponentModel.EventDescriptor GetDefaultEvent()
        {
            return System.ComponentModel.TypeDescriptor.GetDefaultEvent(this, true);
        }

        public System.ComponentModel.PropertyDescriptor GetDefaultProperty()
        {
            return System.ComponentModel.TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return System.ComponentModel.TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public System.ComponentModel.EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return System.ComponentModel.TypeDescriptor.GetEvents(this, attributes, true);
        }

        public System.ComponentModel.EventDescriptorCollection GetEvents()
        {
            return System.ComponentModel.TypeDescriptor.GetEvents(this, true);
        }

        public System.ComponentModel.PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // One descriptor per row in list order, with a Browsable attribute that mirrors
            // Visible.
            System.ComponentModel.PropertyDescriptor[] newProps = new System.ComponentModel.PropertyDescriptor[this.Count];
            for (int i = 0; i < this.Count; i++)
            {
                Property prop = this[i];
                
                List<Attribute> attributeList = new List<Attribute>();
                attributeList.Add(new System.ComponentModel.BrowsableAttribute(prop.Visible));

                // The descriptor keeps a reference to the Property itself, so grid edits write
                // into the same object the collection holds.
                newProps[i] = new CustomPropertyDescriptor(ref prop, attributeList.ToArray());
                ((CustomPropertyDescriptor)newProps[i]).PropertyValueChanged = PropertyValueChanged;
            }
            return new System.ComponentModel.PropertyDescriptorCollection(newProps);
        }

        public System.ComponentModel.PropertyDescriptorCollection GetProperties()
        {
            return System.ComponentModel.TypeDescriptor.GetProperties(this, true);
        }

        /// <summary>
        /// Returning this makes the collection the component passed to the descriptors' GetValue
        /// and SetValue, which ignore it and use their own Property.
        /// </summary>
        public object GetPropertyOwner(System.ComponentModel.PropertyDescriptor pd)
        {
            return this;
        }
        #endregion
    }

    /// <summary>
    /// Adapts one Property to PropertyDescriptor: every read goes to the wrapped Property, and the
    /// component argument from the grid is ignored.
    /// </summary>
    public class CustomPropertyDescriptor : System.ComponentModel.PropertyDescriptor
    {
        private Property m_Property;
        public CustomPropertyDescriptor(ref Property myProperty, Attribute[] attrs) : base(myProperty.Name, attrs)
        {
            m_Property = myProperty;
        }

        public PropertyChanged PropertyValueChanged
        {
            set;
            get;
        }

        #region PropertyDescriptor specific

        /// <summary>
        /// Reset is never offered, and ResetValue does nothing.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override Type ComponentType
        {
            get { return null; }
        }

        public override object GetValue(object component)
        {
            return m_Property.Value;
        }

        public override string Description
        {
            get { return m_Property.Name; }
        }

        public override string Category
        {
            get { return m_Property.Category; }
        }

        /// <summary>
        /// Falls back to Name when no display name is set.
        /// </summary>
        public override string DisplayName
        {
            get { if (m_Property.DisplayName=="") return m_Property.Name; return m_Property.DisplayName; }
        }

        public override bool IsReadOnly
        {
            get { return m_Property.ReadOnly; }
        }

        public override bool IsBrowsable
        {
            get { return m_Property.Visible; }
        }

        public override void ResetValue(object component)
        {
           
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        /// <summary>
        /// Validates in two stages before writing: the text must parse as the ValueType, then the
        /// Property's condition must match. Either failure shows a message box and leaves the value
        /// as it was. For example, "3.5" is rejected for Int, and 0 against a "&gt;0" condition
        /// gives the out-of-range message.
        /// </summary>
        public override void SetValue(object component, object value)
        {

            if (m_Property.ValueType == Property.ValueTypeEnum.Int)
            {
                try
                {
                    int nCheckValue = Convert.ToInt32(value.ToString());
                }
                catch (System.Exception ex)
                {
                   
                    System.Windows.Forms.MessageBox.Show(m_Property.WrongFormatString());

                    return;
                }
            }
            else if (m_Property.ValueType == Property.ValueTypeEnum.Double)
            {
                try
                {
                    Double nCheckValue = Convert.ToDouble(value.ToString());
                }
                catch (System.Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(m_Property.WrongFormatString());

                    return;
                }
            }

            string failStr=null;
            if (m_Property.IsConditonMatch(value.ToString(),ref failStr))
            {
                // Value's setter runs PropertyChangedReaction before PropertyValueChanged is
                // raised, so listeners see the source already updated.
                m_Property.Value = value;
                if (PropertyValueChanged != null)
                {
                    this.PropertyValueChanged(m_Property);
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show(failStr);
            }
        }

        /// <summary>
        /// The grid takes its choices from this converter, such as the ComboBoxItemTypeConvert
        /// tables built for root types and levels.
        /// </summary>
        public override System.ComponentModel.TypeConverter Converter
        {
            get
            {
                return m_Property.Converter;
            }
        }

        public override Type PropertyType
        {
            // Taken from the current value's runtime type, falling back to object when the value
            // is null.
            get { return m_Property.Value != null ? m_Property.Value.GetType() : typeof(object); }
        }

        public override object GetEditor(Type editorBaseType)
        {
            // A custom editor set on the Property takes precedence; otherwise the base
            // descriptor's lookup is used.
            if (m_Property.Editor != null)
                return m_Property.Editor;
            return base.GetEditor(editorBaseType);

        }
        #endregion
    }
}
