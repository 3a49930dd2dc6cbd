/*
 * Holds one attribute's ID, name, value and CLR type, and all value and type access goes through a
 * single lock. Once the Type setter has assigned a type, that type is fixed and any different type
 * throws. The setters treat this rule differently: SetValue<T> and SetValue(object, Type) assign
 * the type and so can throw, SetValue(object) infers a type only while none is fixed, and
 * TrySetValue<T> reports a mismatch by returning false.
 */
using RenriRix.Utils.QPD.Extensions;
using System;

namespace RenriRix.Utils.QPD.Data
{
    public class ProductAttribute
    {
        /// <summary>
        /// Set the first time the Type setter stores a type different from the current one.
        /// </summary>
        private bool TypeIsSet;
        private Type Type_m;


        protected object Value;

        public ProductAttribute(short attrId) : this(attrId, eaid.GetMCName(attrId))
        {
        }

        /// <summary>
        /// Field initializers run before constructor bodies, so this lock already exists when the
        /// three-argument constructor assigns Type. The lock is reentrant on one thread, which lets
        /// SetValue&lt;T&gt; call the Type setter and GetValue&lt;T&gt; while holding it.
        /// </summary>
        private readonly object valueAndTypeLock = new object();
        public ProductAttribute(short attrId, string name)
        {
            this.AttributeID = attrId;
            this.AttributeName = name;
        }

        public ProductAttribute(short attrId, string name, Type type)
                                : this(attrId, name)
        {
            this.Type = type;
        }

        public short AttributeID { get; set; }

        public string AttributeName { get; set; }

        /// <summary>
        /// These read Type, so an attribute with no type reads as object, which counts as complex:
        /// a class that is neither simple nor an array.
        /// </summary>
        public bool IsSimpleType => this.Type.IsSimpleTypeInQpd();

        public bool IsComplexType => this.Type.IsComplexTypeInQpd();

        public bool IsArray => this.Type.IsArrayInQpd();

        public bool IsSimpleTypeArray => this.Type.IsSimpleTypeArrayInQpd();

        public bool IsComplexTypeArray => this.Type.IsComplexTypeArrayInQpd();

        /// <summary>Tells if any value has been set.
        /// If the value was explicitly set to null, it will still return false.</summary>
        public bool IsValueSet => Value != null;

        public void Clear()
        {
            Value = null;
        }


        public System.Type Type
        {
            get
            {
                lock (valueAndTypeLock)
                {
                    // Reading Type before any set stores typeof(object) without fixing it; a later
                    // assignment of typeof(object) then counts as no change and leaves the type
                    // unfixed.
                    if (Type_m == null)
                    {
                        Type_m = typeof(object);
                    }
                    return Type_m;
                }
            }
            set
            {
                lock (valueAndTypeLock)
                {
                    if (Type_m != value)
                    {
                        if (TypeIsSet)
                        {
                            throw new Exception("The type cannot be changed after it is determined.");
                        }
                        TypeIsSet = true;
                        Type_m = value;
                    }
                }

            }
        }

        public System.Type ElementType => this.Type.GetElementTypeInQpd();


        public override bool Equals(object other)
        {
            ProductAttribute temp = other as ProductAttribute;
            if (temp == null)
            {
                return false;
            }
            return this.Equals(temp);
        }

        public bool Equals(ProductAttribute other)
        {
            return (this.AttributeID == other.AttributeID)
                   && (this.AttributeName == other.AttributeName)
                   && (this.IsValueEqual(other));
        }

        public bool IsValueEqual(ProductAttribute other)
        {
            var thisValue = this.GetValue<object>();
            var otherValue = other.GetValue<object>();
            var thisIsNull = null == thisValue;
            var otherIsNull = null == otherValue;
            // Values count as equal only when the types match, both or neither value is null, and
            // CompareUtils.AreEqual agrees.
            return (this.Type.Equals(other.Type))
                   && (thisIsNull == otherIsNull)
                   && (CompareUtils.AreEqual(this, other));
        }

        /// <summary> Overrides base.GetHashCode.</summary>
        /// <returns>The hash code of the instance.</returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


        /// <exception cref="InvalidCastException">
        /// If the value was saved in an incompatible format into the
        /// <see cref="ProductAttribute"/>.
        /// </exception>
        /// <returns>
        /// Returns the value of this attribute, with a cast to an specified type. May
        /// return <see langword="null"/> if the value hasn't been set.
        /// </returns>
        public T GetValue<T>()
        {
            lock (valueAndTypeLock)
            {
                // An unset value gives default(T), e.g. 0 for int; a stored boxed int read as long
                // fails because the cast unboxes.
                return this.Value == null ? default(T) : (T)this.Value;
            }
        }

        public T SetValue<T>(T value)
        {
            lock (valueAndTypeLock)
            {
                this.Type = typeof(T);
                this.Value = value;
                return this.GetValue<T>();
            }

        }

        public object SetValue(object value)
        {
            lock (valueAndTypeLock)
            {
                if (!this.TypeIsSet)
                {
                    // The runtime type is stored without setting TypeIsSet, so after SetValue("a")
                    // a later SetValue<int>(5) can still switch the type to int.
                    this.Type_m = (value != null) ? value.GetType() : typeof(object);
                }
                this.Value = value;
                return this.Value;
            }
        }

        public object SetValue(object value, Type type)
        {
            lock (valueAndTypeLock)
            {
                this.Type = type;
                this.Value = value;
                return this.Value;
            }
        }

        public bool TrySetValue<T>(T value)
        {
            lock (valueAndTypeLock)
            {
                var oldValue = this.Value;
                try
                {
                    // An unfixed type becomes T; a fixed type must accept T. For example, a type
                    // of object accepts TrySetValue<int>(3), while a type of int rejects a string
                    // and leaves the value untouched.
                    if (!this.TypeIsSet)
                    {
                        this.Type = typeof(T);
                    }
                    else if (!this.Type.IsAssignableFrom(typeof(T)))
                    {
                        return false;
                    }
                    this.Value = value;
                    // Success is confirmed by reading the value back; if anything throws, the old
                    // value is restored and false is returned.
                    return (value == null) || this.GetValue<T>().Equals(value);
                }
                catch (Exception)
                {
                }
                this.Value = oldValue;
                return false;
            }
        }

        public override string ToString()
        {
            // Produces text like "[12] 'Name' = (System.Int32) 5".
            return string.Format("[{0}] '{1}' = ({2}) {3}",
                this.AttributeID, this.AttributeName, this.Type, this.Value);
        }
    }
}
