/*
 * Keeps a flat list of CPropertyItem entries and exposes them through ICustomTypeDescriptor. A
 * component-model consumer sees one string property per entry, named by its desc. Every other
 * descriptor query goes to TypeDescriptor with custom type descriptors bypassed, which keeps those
 * calls from coming back into this class.
 */
using MagiQpdSrv;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace QProductProperties
{
    class CPropertyProduct : ICustomTypeDescriptor
    {
        protected List<CPropertyItem> m_props;

        /// <summary>
        /// Built once, on the first GetProperties call. Properties must therefore be added before
        /// that call to appear in it.
        /// </summary>
        protected PropertyDescriptorCollection m_ProductProps;

        public CPropertyProduct() {
            m_props = new List<CPropertyItem>();
        }

        #region ICustomTypeDescriptor Members
        public String GetClassName() {
            var tName = TypeDescriptor.GetClassName(this, true);
            return tName;
        }

        public AttributeCollection GetAttributes() {
            return TypeDescriptor.GetAttributes(this, true);           }

        public string GetComponentName() {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter() {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent() {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty() {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType) {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes) {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents() {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// The attribute filter is not applied; the same cached collection is returned.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes) {
            return GetProperties();
        }

        public PropertyDescriptorCollection GetProperties() {
            // Each entry gets a descriptor named by its desc, with a null attribute array. Entries
            // with equal desc give descriptors that read the same value.
            if (m_ProductProps == null) {
                m_ProductProps = new PropertyDescriptorCollection(null);

                CategoryAttribute[] categoryAttrs = null;
                foreach (CPropertyItem continfoColl in m_props) {
                    m_ProductProps.Add(new CProductPropertyDescriptor(continfoColl.desc, categoryAttrs));
                }
            }

            return m_ProductProps;
        }

        public object GetPropertyOwner(PropertyDescriptor pd) {
            return this;
        }
        #endregion

        #region other methods
        public void addProperties(List<CPropertyItem> props) {
            m_props.AddRange(props);
        }

        /// <summary>
        /// The first entry with a matching desc wins. An empty string is returned when none
        /// matches.
        /// </summary>
        public string propertyValueStr(string propName) {
            foreach (CPropertyItem item in m_props) {
                if (item.desc == propName) {
                    return item.txtValue;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Every entry with a matching desc is updated, not only the first.
        /// </summary>
        public void setPropertyValueStr(string propName, string value) {
            foreach (CPropertyItem item in m_props) {
                if (item.desc == propName) {
                    item.txtValue = value;
                }
            }
        }
        #endregion
    }
}
