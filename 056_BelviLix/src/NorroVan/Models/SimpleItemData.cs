/*
 * Item view-model for lists. A base item holds display texts, state flags, a model object and ids,
 * and a generic subclass wraps one typed value and tracks whether it differs from a baseline. Most
 * base properties are stored through VMBase's name-keyed dictionary, so each set raises
 * PropertyChanged. Id and UniqueId are plain auto-properties that raise nothing. Equality and
 * hashing use UniqueId first, then Id, then reference identity. In the generic item, assigning
 * Data runs an optional uniqueness check and compares the value with the current one, then reports
 * IsChanged, calls UpdateAssociated and sends an UpdateDependency message before raising
 * PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Linq;
using NorroVan.Utils;

namespace NorroVan.Models
{
    public class SimpleItemData : VMBase, IItemVM, ICloneable, IComparable, IEquatable<SimpleItemData>
    {
        #region Constructors
        /// <summary>
        /// The overloads chain down to the default constructor, which runs first and fills every
        /// stored value with its default. Each later overload then overwrites only the values it
        /// receives, so omitted texts stay string.Empty.
        /// </summary>
        public SimpleItemData(string text1, string text2, string text3)
            : this(text1, text2)
        {
            this.Text3 = text3;
        }

        public SimpleItemData(string text1, string text2)
            : this(text1)
        {
            this.Text2 = text2;
        }

        public SimpleItemData(string text)
            : this()
        {
            this.Text1 = text;
        }

        public SimpleItemData(string text, long id)
            : this(text)
        {
            this.Id = id;
        }

        public SimpleItemData(string text1, string text2, long id)
            : this(text1, id)
        {
            this.Text2 = text2;
        }

        public SimpleItemData(string text1, string text2, string text3, long id)
            : this(text1, text2, id)
        {
            this.Text3 = text3;
        }

        public SimpleItemData(string text1, string text2, string text3, string text4, long id)
            : this(text1, text2, text3, id)
        {
            this.Text4 = text4;
        }
        #endregion

        #region Default constructor
        /// <summary>
        /// Every value is set explicitly, so texts start as string.Empty rather than null;
        /// ApplyFilter calls ToLower on Text1 and Text2 without a null test. ValueBool is not set
        /// here, so its first read returns false through the PropertyValue default.
        /// </summary>
        public SimpleItemData()
        {
            this.IsActive = true;
            this.IsEnabled = true;
            this.IsHighlighted = false;
            this.IsSelected = false;
            this.IsEditable = true;
            this.Text1 = string.Empty;
            this.Text2 = string.Empty;
            this.Text3 = string.Empty;
            this.Text4 = string.Empty;
            this.IsVisible = true;
            this.Role = 0;
            this.Priority = 0;
            this.Id = 0;
            this.UniqueId = Guid.Empty;
            this.ValueDouble = 0;
        }
        #endregion


        #region Events        
        /// <summary>
        /// These events are raised only when IsActive or IsSelected actually changes value. Setting
        /// the same value still raises PropertyChanged but not these events.
        /// </summary>
        public event EventHandler ActiveStateChanged;
        public event EventHandler SelectedStateChanged;
        #endregion


        #region Public Methods
        /// <summary>
        /// Shows the item when filterString occurs in Text1 or Text2, ignoring case by lowering
        /// both sides; for example, filter "ab" matches Text2 "CAB". An empty filter shows every
        /// item because every string contains the empty string, and a null filter throws.
        /// </summary>
        public virtual void ApplyFilter(string filterString)
        {
            bool visible = this.Text1.ToLower().Contains(filterString.ToLower());
            visible |= this.Text2.ToLower().Contains(filterString.ToLower());
            this.IsVisible = visible;
        }


        /// <summary>
        /// Copy all data to the target ItemData
        /// </summary>
        protected virtual void CloneTo(SimpleItemData targetItem)
        {
            // A null target is ignored. Ids and flags are copied directly, so the copy is Equal to
            // the source whenever UniqueId or Id is set.
            if (targetItem == null)
                return;
            targetItem.IsActive = this.IsActive;
            targetItem.IsEnabled = this.IsEnabled;
            targetItem.IsHighlighted = this.IsHighlighted;
            targetItem.IsSelected = this.IsSelected;
            targetItem.IsVisible = this.IsVisible;
            targetItem.IsEditable = this.IsEditable;
            targetItem.Id = this.Id;
            targetItem.Priority = this.Priority;
            targetItem.Role = this.Role;
            targetItem.UniqueId = this.UniqueId;
            targetItem.ValueDouble = this.ValueDouble;
            targetItem.ValueBool = this.ValueBool;
            // Null or empty texts are skipped, so the target keeps its own value, which is
            // string.Empty for a freshly constructed item.
            if (!string.IsNullOrEmpty(this.Text1))
                targetItem.Text1 = this.Text1.Clone() as string;
            if (!string.IsNullOrEmpty(this.Text2))
                targetItem.Text2 = this.Text2.Clone() as string;
            if (!string.IsNullOrEmpty(this.Text3))
                targetItem.Text3 = this.Text3.Clone() as string;
            if (!string.IsNullOrEmpty(this.Text4))
                targetItem.Text4 = this.Text4.Clone() as string;
            // Model is copied through Clone only when it implements ICloneable; otherwise the
            // target keeps its own Model, null for a new item. Events and UpdateStatus are not
            // copied.
            ICloneable modelData = this.Model as ICloneable;
            if (modelData != null)
                targetItem.Model = modelData.Clone();
        }
        #endregion

        #region IItemVM Members
        public bool IsActive
        {
            get => PropertyValue<bool>(nameof(IsActive));
            set
            {
                // The old value is read first so the event fires only on a real change. That first
                // read also creates the dictionary entry if it is missing.
                var before = IsActive;

                SetPropertyValue<bool>(nameof(IsActive), value);

                if (before!=value && ActiveStateChanged != null)
                {
                    ActiveStateChanged.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Callback that receives the IsChanged result; only the generic subclass invokes it, after
        /// Data changes.
        /// </summary>
        public Action<bool> UpdateStatus { get; set; } 

        public bool IsEnabled
        {
            get => PropertyValue<bool>(nameof(IsEnabled));
            set => SetPropertyValue(nameof(IsEnabled), value);
            
        }

        public bool IsHighlighted
        {
            get => PropertyValue<bool>(nameof(IsHighlighted));
            set => SetPropertyValue(nameof(IsHighlighted), value);
        }

        public virtual bool IsSelected
        {
            get => PropertyValue<bool>(nameof(IsSelected));
            set
            {
                var before = IsSelected;
                SetPropertyValue(nameof(IsSelected), value);

                if (before != value && SelectedStateChanged != null)
                {
                    SelectedStateChanged.Invoke(this, new EventArgs());
                }
            }
        }

        public virtual bool IsVisible
        {
            get => PropertyValue<bool>(nameof(IsVisible));
            set => SetPropertyValue(nameof(IsVisible), value);
        }

        public bool IsEditable
        {
            get => PropertyValue<bool>(nameof(IsEditable));
            set => SetPropertyValue(nameof(IsEditable), value);

        }

        public int Priority
        {
            get => PropertyValue<int>(nameof(Priority));
            set => SetPropertyValue(nameof(Priority), value);
        }

        public int Role
        {
            get => PropertyValue<int>(nameof(Role)); 
            set => SetPropertyValue(nameof(Role), value);
        }

        /// <summary>
        /// UniqueId and Id live outside the VMBase store, so changing them raises no
        /// PropertyChanged; both drive Equals and GetHashCode.
        /// </summary>
        public Guid UniqueId { get; set; }

        public string Text1
        {
            get => PropertyValue<string>(nameof(Text1));
            set => SetPropertyValue(nameof(Text1), value);
        }

        public string Text2
        {
            get => PropertyValue<string>(nameof(Text2));
            set => SetPropertyValue(nameof(Text2), value);            
        }

        public string Text3
        {
            get => PropertyValue<string>(nameof(Text3)); 
            set => SetPropertyValue(nameof(Text3), value);
        }

        public string Text4
        {
            get => PropertyValue<string>(nameof(Text4));
            set => SetPropertyValue(nameof(Text4), value);
        }

        public object Model
        {
            get => PropertyValue<object>(nameof(Model));
            set => SetPropertyValue(nameof(Model), value);
            
        }

        public double ValueDouble
        {
            get => PropertyValue<double>(nameof(ValueDouble));
            set => SetPropertyValue(nameof(ValueDouble), value);
           
        }

        public virtual bool ValueBool
        {
            get => PropertyValue<bool>(nameof(ValueBool));
            set => SetPropertyValue(nameof(ValueBool), value);

        }

        public long Id { get; set; }

        /// <summary>
        /// Joins the non-empty texts from Text1 to Text4 with " - "; Text1 "A", Text2 "" and Text3
        /// "C" give "A - C". The separator is added before each later text even when Text1 is
        /// empty, so Text2 "B" alone gives " - B".
        /// </summary>
        public virtual string Description
        {
            get
            {
                string descr = string.Empty;
                if (!string.IsNullOrEmpty(this.Text1))
                    descr += this.Text1;
                if (!string.IsNullOrEmpty(this.Text2))
                {
                    descr += " - ";
                    descr += this.Text2;
                }
                if (!string.IsNullOrEmpty(this.Text3))
                {
                    descr += " - ";
                    descr += this.Text3;
                }
                if (!string.IsNullOrEmpty(this.Text4))
                {
                    descr += " - ";
                    descr += this.Text4;
                }
                return descr;
            }
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Static predicates over object that each read one flag. Any argument that is not a
        /// SimpleItemData, null included, throws ArgumentException.
        /// </summary>
        public static bool IsItemVisible(object obj)
        {
            if (!(obj is SimpleItemData))
                throw new ArgumentException("Given object not type of SimpleItemVM.", "obj");
            SimpleItemData itemData = (SimpleItemData)obj;
            return itemData.IsVisible;
        }

        public static bool IsItemActive(object obj)
        {
            if (!(obj is SimpleItemData))
                throw new ArgumentException("Given object not type of SimpleItemVM.", "obj");
            SimpleItemData itemData = (SimpleItemData)obj;
            return itemData.IsActive;
        }

        public static bool IsItemEditable(object obj)
        {
            if (!(obj is SimpleItemData))
                throw new ArgumentException("Given object not type of SimpleItemVM.", "obj");
            SimpleItemData itemData = (SimpleItemData)obj;
            return itemData.IsEditable;
        }

        /// <summary>
        /// Always creates a plain SimpleItemData, so a derived instance that does not override
        /// Clone gets a copy of only the base state.
        /// </summary>
        public virtual object Clone()
        {
            SimpleItemData targetItem = new SimpleItemData();
            this.CloneTo(targetItem);
            return targetItem;
        }

        /// <summary>
        /// Orders by Text1 under current-culture rules. Any argument that is not a SimpleItemData,
        /// null included, compares as equal (0).
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            SimpleItemData otherItem = obj as SimpleItemData;
            if (otherItem == null)
                return 0;
            return string.Compare(this.Text1, otherItem.Text1, StringComparison.CurrentCulture);
        }

        /// <summary>
        /// Arguments that are not items fall to the base reference comparison, which is true only
        /// for this same object.
        /// </summary>
        public override bool Equals(object obj)
        {
            SimpleItemData otherItem = obj as SimpleItemData;
            if (otherItem == null)
                return base.Equals(obj);
            return this.Equals(otherItem);
        }

        /// <summary>
        /// UniqueId decides when both sides have one; otherwise Id decides when both are nonzero;
        /// otherwise only the same instance is equal. Example: A has a UniqueId and B has none,
        /// both with Id 5, so the Id branch returns true.
        /// </summary>
        public virtual bool Equals(SimpleItemData otherItem)
        {
            if (otherItem == null)
                return base.Equals(otherItem);
            if (this.UniqueId != Guid.Empty && otherItem.UniqueId != Guid.Empty)
            {
                return this.UniqueId.Equals(otherItem.UniqueId);
            }
            else
            {
                if (this.Id != 0 && otherItem.Id != 0)
                {
                    return this.Id == otherItem.Id;
                }
            }
            return base.Equals(otherItem);


        }

        /// <summary>
        /// When Text1 is empty, this falls back to object.ToString, which gives the type name.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(this.Text1))
                return base.ToString();
            return this.Text1;
        }

        /// <summary>
        /// Uses the same keys in the same order as Equals: UniqueId, then Id, then the default
        /// object hash.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.UniqueId != Guid.Empty)
                return this.UniqueId.GetHashCode();
            if (this.Id != 0)
                return this.Id.GetHashCode();
            return base.GetHashCode();
        }
        #endregion



        /// <summary>
        /// Looks up a public property named Data by reflection; SimpleItemData&lt;T&gt; declares
        /// one. Returns the runtime type of its current value, which is null when the value is
        /// null, or this item's own type when there is no such property.
        /// </summary>
        public System.Type GetDataType()
        {
            System.Reflection.PropertyInfo sProp = this.GetType().GetProperty("Data");
            if (sProp != null)
            {
                return sProp.GetValue(this)?.GetType();
            }
            else
            {
                return GetType();
            }
        }

        /// <summary>
        /// Returns the value of the Data property through reflection. The result is null both when
        /// no Data property exists and when Data itself is null.
        /// </summary>
        public object GetData()
        {
            System.Reflection.PropertyInfo sProp = this.GetType().GetProperty("Data");
            if (sProp != null)
            {
                return sProp.GetValue(this);
            }
            else
            {
                return null;
            }
        }
    }

    public class SimpleItemData<T> : SimpleItemData
    {
        /// <summary>
        /// originalValue is the baseline that IsChanged compares against; currentValue is what Data
        /// returns.
        /// </summary>
        T originalValue;
        T currentValue;

        /// <summary>
        /// Both fields start from the same value, so IsChanged is false until Data changes. A fresh
        /// Guid replaces the Guid.Empty set by the base constructor, so two wrapped items are Equal
        /// only if a UniqueId is copied across.
        /// </summary>
        public SimpleItemData(T data)
        {
            originalValue = data;
            currentValue = data;
            this.UniqueId = Guid.NewGuid();
        }


        /// <summary>
        /// Data
        /// </summary>
        public T Data
        {
            get => currentValue;
            set
            {
                // When IsUniqueCheck returns false, the assignment is dropped with no notification
                // or callback.
                if (this.IsUniqueCheck != null)
                {
                    if (!IsUniqueCheck.Invoke(value))
                    {
                        return;
                    }
                }

                // An equal value changes nothing. On a change the steps run in order: store,
                // report IsChanged to UpdateStatus, call UpdateAssociated, send UpdateDependency
                // with this item through MessageHandle, then raise PropertyChanged, whose
                // CallerMemberName here is Data. Handlers in the earlier steps therefore already
                // see the new value.
                if (!DataIsEqual(value, currentValue))
                {
                    currentValue = value;
                    
                    UpdateStatus?.Invoke(IsChanged);
                    UpdateAssociated?.Invoke(this);
                    MessageHandle.Invoke(MessageEnum.UpdateDependency, new object[1] { this });
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Optional hooks: UpdateAssociated runs after each change made through Data, IsUniqueCheck
        /// can veto a value, and CustomDisplayFunc overrides Display.
        /// </summary>
        public Action<SimpleItemData<T>> UpdateAssociated { get; set; }
        public Predicate<T> IsUniqueCheck { get; set; } = null;
        public Func<T, string> CustomDisplayFunc { get; set; } = null;

        //Display case item is Element, it will display the name
        //otherwise, it will display the value
        public string Display
        {
            // Precedence: a null Data shows Text1, then CustomDisplayFunc, then the Element name,
            // then ToString.
            get
            {
                if (Data == null)
                {
                    return Text1;
                }

                if (CustomDisplayFunc!=null)
                {
                    return CustomDisplayFunc(Data);
                }
                else if (Data is Autodesk.Revit.DB.Element)
                {
                    return (Data as Autodesk.Revit.DB.Element).Name;
                }
                else
                {
                    return Data.ToString();
                }
            }
        }

        /// <summary>
        /// When set, this replaces the built-in comparison in DataIsEqual. A true result means the
        /// two values count as equal, so Data is not updated and IsChanged reads false.
        /// </summary>
        public Func<T, T, bool> IsChangedPredicate { get; set; } = null;

        /// <summary>
        /// Moves only the baseline. No event or UpdateStatus call follows, so IsChanged can flip
        /// without notice.
        /// </summary>
        public void SetDefaultValue(T t)
        {
            this.originalValue = t;
        }

        /// <summary>
        /// Stores the value without IsUniqueCheck, the equality test, UpdateStatus,
        /// UpdateAssociated or the dependency message; only PropertyChanged for Data is raised.
        /// </summary>
        public void SetDataNoUpdate(T t)
        {
            currentValue = t;
            OnPropertyChanged(nameof(Data));
        }

        //set data and update the dependency
        public void SetDataAndUpdateUpdateAssociated(T t)
        {
            // Skips IsUniqueCheck and the equality test, so it notifies even for an unchanged
            // value; UpdateAssociated is not called here.
            currentValue = t;
            OnPropertyChanged(nameof(Data));
            UpdateStatus?.Invoke(IsChanged);
            MessageHandle.Invoke(MessageEnum.UpdateDependency, new object[1] { this });
        }


        /// <summary>
        /// True when currentValue differs from the baseline under DataIsEqual.
        /// </summary>
        public bool IsChanged=>!DataIsEqual(currentValue, originalValue);

        /// <summary>
        /// Two nulls are equal and a single null is unequal, and both cases are settled before
        /// IsChangedPredicate is consulted. The type branches test the runtime type of Data, the
        /// current value, not that of the arguments.
        /// </summary>
        private bool DataIsEqual(T newData,T oldData)
        {
            //对于double类型，有容错范围
            if (oldData== null && newData==null)
            {
                return true;
            }
            else if (oldData == null || newData == null)
            {
                return false;
            }


            if (IsChangedPredicate != null)
            {
                return IsChangedPredicate(oldData, newData);
            }

            // Doubles go through ToString and double.Parse before IsEqualEx; ints and bools are
            // likewise parsed from their text, and strings are compared with ordinal ==.
            if (typeof(double) == Data.GetType())
            {
                return double.Parse(newData.ToString() ?? "").IsEqualEx(double.Parse(oldData.ToString() ?? ""));
            }
            else if (typeof(string) == Data.GetType())
            {
                return (newData?.ToString() ?? "") == ((oldData?.ToString() ?? ""));
            }
            else if (typeof(int) == Data.GetType())
            {
                return (int.Parse((newData?.ToString() ?? ""))) == (int.Parse((oldData?.ToString() ?? "")));
            }
            else if (typeof(bool) == Data.GetType())
            {
                return bool.Parse((newData?.ToString() ?? "")) == bool.Parse((oldData?.ToString() ?? ""));
            }

            // Any other type counts as different. Without IsChangedPredicate, assigning the same
            // Element again still fires every update, and IsChanged stays true while both values
            // are non-null.
            return false;
        }




        /// <summary>
        /// item must be a SimpleItemData&lt;T&gt;, since the cast result is used without a check.
        /// Data is assigned through its setter before IsUniqueCheck is copied, so the target's
        /// earlier check applies and the full change notifications run. The same item is returned.
        /// </summary>
        public SimpleItemData DuplicateTo(SimpleItemData item)
        {
            SimpleItemData<T> itemData = item as SimpleItemData<T>;
            itemData.Data = this.Data;
            itemData.IsUniqueCheck = this.IsUniqueCheck;
            itemData.CustomDisplayFunc = this.CustomDisplayFunc;
            itemData.IsChangedPredicate = this.IsChangedPredicate;

            return itemData;
        }
    }
}
