/*
 * Describes one named product property to component-model consumers as a read-only string. The
 * display name is the property name and the description is empty.
 */
using System;
using System.ComponentModel;

namespace QProductProperties
{
    class CProductPropertyDescriptor : PropertyDescriptor
    {

        public CProductPropertyDescriptor(string name, Attribute[] attrs) 
            : base(name, attrs) {
        }

        public override bool CanResetValue(object component) {
            return (component is CPropertyProduct);
        }

        public override Type ComponentType {
            get { return typeof(CPropertyProduct); }
        }

        public override object GetValue(object component) {
            if (component is CPropertyProduct) {
                CPropertyProduct cPropColl = component as CPropertyProduct;
                // Returns the text of the first property whose desc equals Name. A component that
                // is not a CPropertyProduct reads as an empty string.
                return cPropColl.propertyValueStr(this.Name);
            }
            return string.Empty;
        }

        public override bool IsReadOnly {
            get { return true; }
        }

        public override Type PropertyType {
            get { return typeof(string); }
        }

        public override void ResetValue(object component) {
            if (component is CPropertyProduct) {
                CPropertyProduct cPropColl = component as CPropertyProduct;
                cPropColl.setPropertyValueStr(this.Name, "");
            }
        }

        public override bool ShouldSerializeValue(object component) {
            return true;
        }

        public override void SetValue(object component, object value) {
            if (component is CPropertyProduct) {
                CPropertyProduct cPropColl = component as CPropertyProduct;
                cPropColl.setPropertyValueStr(this.Name, "");
            }
        }

        public override string Description {
            get { return string.Empty; }
        }

        public override string DisplayName {
            get { return Name; }
        }
    }
}
