/*
 * Provides bindable base models for items read from a linked Revit model and for the group that
 * holds them. BaseData keeps a name, a checked flag and an enabled flag, raises change
 * notifications, and calls host-supplied callbacks. Subclasses fill in their own values through
 * SetOtherData. LinkDataItems groups items under one link instance, and setting its IsChecked
 * pushes the value down to every item, whose setters then report each real change through
 * UpdateMultiChecked.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;

namespace BelviLix.Plugins.Features1.UI.Models
{
    public abstract class BaseData : NotifyPropertyChanged
    {
        /// <summary>
        /// Called with the new value each time IsChecked actually changes, after the notification
        /// has been raised.
        /// </summary>
        public Action<bool> UpdateMultiChecked;
        private bool m_isChecked = true;

        private string _name;

        /// <summary>
        /// Given the item and a proposed name, returns whether the name may be used; when unset,
        /// any non-empty new name is accepted.
        /// </summary>
        public Func<BaseData, string, bool> CheckIsNameUniquePredicate;

        public string Name
        {
            get { return _name; }
            set
            {
                // Null, empty or unchanged names are ignored, so no uniqueness check or
                // notification happens for them.
                if (!string.IsNullOrEmpty(value) && _name != value)
                {
                    if (CheckIsNameUniquePredicate == null || CheckIsNameUniquePredicate(this, value))
                    {
                        _name = value;
                        OnPropertyChanged("Name");
                        CheckIsNameUniquePredicate?.Invoke(this, "yyyyyy");
                    }
                   
                }
            }
        }

        public bool IsChecked
        {
            get
            {
                return m_isChecked;
            }
            set
            {
                if (m_isChecked != value)
                {
                    m_isChecked = value;
                    OnPropertyChanged("IsChecked");
                    UpdateMultiChecked?.Invoke(value);
                }
            }
        }

        private bool m_bEnable = true;

        public bool IsEnable
        {
            get
            {
                return m_bEnable;
            }
            set
            {
                // Notifies on every set, even when the value is unchanged, and also refreshes
                // DeleteImage because the icon depends on this flag.
                m_bEnable = value;
                OnPropertyChanged("IsEnable");
                OnPropertyChanged("DeleteImage");
            }
        }

        public bool DefaultEnable
        {
            get;set;
        }

        public System.Windows.Media.Imaging.BitmapImage DeleteImage
        {
            get
            {
                // Builds a new bitmap on every read: the enabled or gray delete icon is written as
                // PNG into memory and reloaded as a WPF image.
                var image = m_bEnable ? NorroVan.NorroVanRes.Delete : NorroVan.NorroVanRes.GrayDelete;
                using (var ms = new System.IO.MemoryStream())
                {
                    image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    ms.Position = 0;

                    var bmp = new System.Windows.Media.Imaging.BitmapImage();
                    bmp.BeginInit();
                    // OnLoad reads the whole stream during EndInit, so the bitmap stays valid
                    // after the using block disposes the stream; Freeze makes it usable from other
                    // threads.
                    bmp.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    bmp.StreamSource = ms;
                    bmp.EndInit();
                    bmp.Freeze();
                    return bmp;
                }
            }
        }

        /// <summary>
        /// Each item type copies its own values here from the given element of the linked model.
        /// </summary>
        public abstract void SetOtherData(RevitLinkInstance linkInstance, Element element);
    }

    public class LinkDataItems<T> : NotifyPropertyChanged
         where T : BaseData
    {
        private bool isChecked = true;
        /// <summary>
        /// Starts as an empty list rather than null, so a read before any assignment sees no
        /// selection.
        /// </summary>
        private System.Collections.IList m_selectedItems = new System.Collections.ArrayList();
        public string Name { get; set; }

        /// <summary>
        /// 模型全选
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return this.isChecked;
            }
            set
            {
                // Notifies on every set and assigns the value to each item in Datas; items already
                // holding that value do not fire their callbacks.
                this.isChecked = value;
                Datas?.ForEach(t => t.IsChecked = value);
                this.OnPropertyChanged("IsChecked");
            }
        }

        public System.Collections.IList SelectedItems
        {
            get { return m_selectedItems; }
            set
            {
                m_selectedItems = value;
                this.OnPropertyChanged("SelectedItems");
            }
        }

        public Autodesk.Revit.DB.RevitLinkInstance RevitLinkInstance { get; set; }

        public List<T> Datas { get; set; } = new List<T>();

        private string levelBase;
        public string LevelBase
        {
            get
            {
                return this.levelBase;
            }
            set
            {
                this.levelBase = value;
                this.OnPropertyChanged("LevelBase");
            }
        }
    }
}
