/*
 * Shows sets of pictures in a modal window, picked first by project and then by element ID. The
 * constructor takes a map of project → element ID → picture type → GDI+ bitmap. It turns each
 * bitmap into a frozen WPF image, groups the images into PicturesItem objects and fills the
 * project list. It then selects the first project and that project's first element. The view's
 * combo handlers call ResetProjectItem and ResetElementIDItem, which copy the chosen element's
 * seven images into the bound picture properties. Window_Loaded must run before either button
 * handler, because both use the window it stores.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
    class PreviewAutoTestPictureVM : CBaseViewModel
    {
        //Node项目下拉框
        private ObservableCollection<string> m_ProjectComboItems;
        private string m_SelectedProjectItem;

        //节点ID下拉框
        private Dictionary<string, ObservableCollection<string>> m_dicProjectToElementIDs;
        private ObservableCollection<string> m_ElementIDList;
        private string m_SelectedElementIDItem;

        private BitmapImage m_SHModelPic = null;
        private BitmapImage m_CalculationModelPic = null;
        private BitmapImage m_BendMomentPic = null;
        private BitmapImage m_ShearForcePic = null;
        private BitmapImage m_AxisForcePic = null;
        private BitmapImage m_DeflectionPic = null;
        private BitmapImage m_SupportReactionPic = null;

        private PicturesItem m_SelectedPicturesItem;

        private Window m_installWnd = null;

        /// <summary>
        /// Pictures for each project and element ID, keyed by the same project strings the project
        /// combo shows.
        /// </summary>
        private Dictionary<string, Dictionary<string, PicturesItem>> m_ElementIDToPictures;


        //Properties
        public ObservableCollection<string> ProjectComboItems 
        {
            set
            {
                m_ProjectComboItems = value;
                OnPropertyChanged("ProjectComboItems");
            } 
            get
            {
                return m_ProjectComboItems;
            }
        }
        /// <summary>
        /// A null value is ignored, so a combo that clears its selection leaves the last project in
        /// place, and the Reset methods keep working on it.
        /// </summary>
        public string SelectedProjectItem 
        {
            set
            {
                if (value != null)
                {
                    m_SelectedProjectItem = value;
                    OnPropertyChanged("SelectedProjectItem");
                }
            } 
            get
            {
                return m_SelectedProjectItem;
            }
        }

        public ObservableCollection<string> ElementIDList
        {
            set
            {
                m_ElementIDList = value;
                OnPropertyChanged("ElementIDList");
            } 
            get
            {
                return m_ElementIDList;
            }
        }

        public string SelectedElementIDItem 
        {
            set
            {
                if (value != null)
                {
                    m_SelectedElementIDItem = value;
                    OnPropertyChanged("SelectedElementIDItem");

                }
            } 
            get
            {
                return m_SelectedElementIDItem;
            }
        }

        #region Picture Properties

        public BitmapImage SHModelPic
        {
            set
            {
                m_SHModelPic = value;
                OnPropertyChanged("SHModelPic");
            }
            get
            {
                return m_SHModelPic;
            }
        }

        public BitmapImage CalculationModelPic
        {
            set
            {
                m_CalculationModelPic = value;
                OnPropertyChanged("CalculationModelPic");
            }
            get
            {
                return m_CalculationModelPic;
            }
        }

        public BitmapImage BendMomentPic
        {
            set
            {
                m_BendMomentPic = value;
                OnPropertyChanged("BendMomentPic");
            }
            get
            {
                return m_BendMomentPic;
            }
        }

        public BitmapImage ShearForcePic
        {
            set
            {
                m_ShearForcePic = value;
                OnPropertyChanged("ShearForcePic");
            }
            get
            {
                return m_ShearForcePic;
            }
        }

        public BitmapImage AxisForcePic
        {
            set
            {
                m_AxisForcePic = value;
                OnPropertyChanged("AxisForcePic");
            }
            get
            {
                return m_AxisForcePic;
            }
        }

        public BitmapImage DeflectionPic
        {
            set
            {
                m_DeflectionPic = value;
                OnPropertyChanged("DeflectionPic");
            }
            get
            {
                return m_DeflectionPic;
            }
        }

        public BitmapImage SupportReactionPic
        {
            set
            {
                m_SupportReactionPic = value;
                OnPropertyChanged("SupportReactionPic");
            }
            get
            {
                return m_SupportReactionPic;
            }
        }

        public PicturesItem SelectedPicturesItem
        {
            set
            {
                if (value != null)
                {
                    m_SelectedPicturesItem = value;
                    OnPropertyChanged("SelectedPicturesItem");
                }

            }
            get
            {
                return m_SelectedPicturesItem;
            }
        }

        #endregion

        #region Btn Events

        /// <summary>
        /// Stores the window for the Save and Cancel handlers. If the sender is not a Window, the
        /// field becomes null.
        /// </summary>
        public void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_installWnd = sender as Window;
        }

        /// <summary>
        /// Closes the stored window with a true dialog result.
        /// </summary>
        public void PreviewAutoTestPictureSaveBtn_Click(object sender, RoutedEventArgs e)
        {
            m_installWnd.DialogResult = true;
            m_installWnd.Close();
        }

        /// <summary>
        /// Closes the stored window with a false dialog result.
        /// </summary>
        public void PreviewAutoTestPictureCancelBtn_Click(object sender, RoutedEventArgs e)
        {
            m_installWnd.DialogResult = false;
            m_installWnd.Close();
        }

        #endregion

        /// <summary>
        /// Projects and elements keep the order in which the dictionaries enumerate them. An
        /// element is kept only when its ID is not blank and it has at least one picture, and a
        /// project is listed only when it keeps an element. All keys come from dictionaries, so the
        /// Add calls below never meet a duplicate.
        /// </summary>
        public PreviewAutoTestPictureVM(Dictionary<string, Dictionary<string, Dictionary<int, System.Drawing.Bitmap>>> dicManuToPictures)
        {
            m_ElementIDToPictures = new Dictionary<string, Dictionary<string, PicturesItem>>();
            m_ProjectComboItems = new ObservableCollection<string>();
            m_dicProjectToElementIDs = new Dictionary<string, ObservableCollection<string>>();
            if (dicManuToPictures != null && dicManuToPictures.Count > 0)
            {
                foreach(KeyValuePair<string, Dictionary<string, Dictionary<int, System.Drawing.Bitmap>>>  componentPair in dicManuToPictures)
                {
                    var projectNo = componentPair.Key;
                    var dicPictures = componentPair.Value;

                    if(dicPictures != null && dicPictures.Count > 0)
                    {
                        var elementIDList = new ObservableCollection<string>();

                        foreach (KeyValuePair<string, Dictionary<int, System.Drawing.Bitmap>> pairPictures in dicPictures)
                        {
                            var elementID = pairPictures.Key;
                            var pictures = pairPictures.Value;

                            if(pictures != null && pictures.Count > 0 && !string.IsNullOrWhiteSpace(elementID))
                            {
                                // The project entry is created on the project's first kept
                                // element, so a project that keeps no element gets no entry here
                                // either.
                                if(!m_ElementIDToPictures.ContainsKey(projectNo))
                                {
                                    m_ElementIDToPictures.Add(projectNo, new Dictionary<string, PicturesItem>());
                                }

                                var item = new PicturesItem();

                                foreach (KeyValuePair<int, System.Drawing.Bitmap> pairImage in pictures)
                                {
                                    var picType = pairImage.Key;
                                    var picData = pairImage.Value;

                                    // Negative types and null bitmaps are skipped here, and types
                                    // above 6 are dropped by AddPictureToItem. An element whose
                                    // pictures are all dropped, for example one with only type 9,
                                    // is still listed, with all seven images null.
                                    if(picType > -1 && picData != null)
                                    {
                                        this.AddPictureToItem(picType, picData, ref item);
                                    }
                                }

                                m_ElementIDToPictures[projectNo].Add(elementID, item);

                                elementIDList.Add(elementID);
                            }
                        }

                        if(elementIDList.Count > 0)
                        {
                            m_ProjectComboItems.Add(projectNo);
                            m_dicProjectToElementIDs.Add(projectNo, elementIDList);
                        }
                    }
                }
            }

            // Setting the property does not fill the element list, so ResetProjectItem is called
            // here to do that and to show the first element.
            if(m_ProjectComboItems.Count > 0)
            {
                SelectedProjectItem = m_ProjectComboItems[0];
                this.ResetProjectItem();
            }
        }

        /// <summary>
        /// Replaces ElementIDList with the selected project's list, selects the first ID in it and
        /// then loads that element's pictures. If the project is unknown, the list stays as it was
        /// and the currently selected element ID is looked up again.
        /// </summary>
        private void ResetProjectItem()
        {
            string selectedProjectItem = null;
            if (SelectedProjectItem != null)
                selectedProjectItem = (string)SelectedProjectItem;

            if(!string.IsNullOrWhiteSpace(selectedProjectItem) && m_dicProjectToElementIDs.ContainsKey(selectedProjectItem))
            {
                ElementIDList = m_dicProjectToElementIDs[selectedProjectItem];
                if(ElementIDList.Count > 0)
                {
                    SelectedElementIDItem = ElementIDList[0];
                }
            }

            if (SelectedElementIDItem != null)
                this.ResetElementIDItem();
        }

        /// <summary>
        /// Copies the seven images of the selected element under the selected project into the
        /// bound properties. If either key is blank or not found, the images shown stay as they
        /// were.
        /// </summary>
        private void ResetElementIDItem()
        {
            string selectedElementIDItem = null;
            if (SelectedElementIDItem != null)
                selectedElementIDItem = (string)SelectedElementIDItem;

            string projectNo = null;
            if (m_SelectedProjectItem != null)
                projectNo = (string)m_SelectedProjectItem;

            if (!string.IsNullOrWhiteSpace(selectedElementIDItem) &&
                        !string.IsNullOrWhiteSpace(projectNo) &&
                        m_ElementIDToPictures.ContainsKey(projectNo) &&
                        m_ElementIDToPictures[projectNo].ContainsKey(selectedElementIDItem))
            {
                var item = m_ElementIDToPictures[projectNo][selectedElementIDItem];
                SHModelPic = item.SHModelPic;
                CalculationModelPic = item.CalculationModelPic;
                BendMomentPic = item.BendMomentPic;
                ShearForcePic = item.ShearForcePic;
                AxisForcePic = item.AxisForcePic;
                DeflectionPic = item.DeflectionPic;
                SupportReactionPic = item.SupportReactionPic;
            }
        }


        /// <summary>
        /// Types 0 to 6 map in order to the model, calculation model, bending moment, shear force,
        /// axis force, deflection and support reaction pictures; for example, type 3 sets
        /// ShearForcePic. A null item is created before use. For any other type, or a null bitmap,
        /// the method returns false and changes nothing.
        /// </summary>
        private Boolean AddPictureToItem(int iType, System.Drawing.Bitmap picData, ref PicturesItem picItem)
        {
            Boolean ret = false;
            if (picData != null && iType > -1 && iType < 7)
            {
                if (picItem == null)
                {
                    picItem = new PicturesItem();
                }
                if (iType == 0)
                {
                    picItem.SHModelPic = BitmapToBitmapImage(picData);
                    ret = true;
                }
                else if (iType == 1)
                {
                    picItem.CalculationModelPic = BitmapToBitmapImage(picData);
                    ret = true;
                }
                else if (iType == 2)
                {
                    picItem.BendMomentPic = BitmapToBitmapImage(picData);
                    ret = true;
                }
                else if (iType == 3)
                {
                    picItem.ShearForcePic = BitmapToBitmapImage(picData);
                    ret = true;
                }
                else if (iType == 4)
                {
                    picItem.AxisForcePic = BitmapToBitmapImage(picData);
                    ret = true;
                }
                else if (iType == 5)
                {
                    picItem.DeflectionPic = BitmapToBitmapImage(picData);
                    ret = true;
                }
                else if (iType == 6)
                {
                    picItem.SupportReactionPic = BitmapToBitmapImage(picData);
                    ret = true;
                }

            }
            return ret;
        }

        /// <summary>
        /// Encodes the bitmap into a memory stream in its own RawFormat, then decodes it as a WPF
        /// image. The OnLoad cache option makes EndInit read the whole stream, so the stream can be
        /// disposed when the using block ends. Freeze makes the image read-only, so it can be
        /// shared across threads.
        /// </summary>
        private BitmapImage BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            BitmapImage bitmapImage = new BitmapImage();
            using (MemoryStream ms = new MemoryStream())
            {
                bitmap.Save(ms, bitmap.RawFormat);
                // Rewinds the stream after saving, because decoding starts at the stream's current
                // position.
                ms.Seek(0, SeekOrigin.Begin);
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = ms;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();
            }
            return bitmapImage;
        }

        #region Combox Changed Events

        /// <summary>
        /// Rebuilds the element list from the current SelectedProjectItem; the event arguments are
        /// not used.
        /// </summary>
        public void ProjectCombo_Changed(object sender, SelectionChangedEventArgs e)
        {
            this.ResetProjectItem();
        }

        /// <summary>
        /// Reloads the pictures from the current SelectedElementIDItem; the event arguments are not
        /// used.
        /// </summary>
        public void SelectElementID_Changed(object sender, SelectionChangedEventArgs e)
        {
            this.ResetElementIDItem();
        }

        #endregion
    }
}
