/*
 * Backs a window where the user picks a level-of-detail style and a set of Revit views. The
 * constructor builds four localized LOD labels, turns them into the style list and defaults the
 * chosen style to the first label. On load, saved view selections are read from the static
 * SelectionXML string and marked as selected in the range list. On close, the current selection is
 * written back to that string and the chosen label is mapped to an LODLevel. InitRangeVm must run
 * before the window loads or closes, because both handlers read RangeVm.
 */
using Autodesk.Revit.DB;
using Welvidor.RevitCommonUtils;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.WPFAPI.ViewModels.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace Welvidor.BelviLix.ViewModels
{
    public class LodSelectionVM : WindowVM, IRevSelectionApplicableVM
    {
        /// <summary>
        /// Static, so it is shared by every instance: selections saved when one window closes are
        /// what the next window loads.
        /// </summary>
        public static String SelectionXML { get; set; }
        public LodSelectionVM()
        {
            // LODStrings has to be filled before CreateLODStyleList runs, because that method
            // reads LODStrings[0] through LODStrings[3].
            LODStrings = CreateLODStrings();
            SetPropertyValue(() => LODStyles, CreateLODStyleList());
            Selections = new CRevLODViewSelections();
            Selections.SelectedViews = new List<SimpleItemVM>();


        }



        /// <summary>
        /// Adding a handler throws NotSupportedException, and removing one does nothing.
        /// </summary>
        public virtual event EventHandler SelectionsChanged
        {
            add { throw new NotSupportedException(); }
            remove { }
        }
        public Autodesk.Revit.DB.Document RevitDocument
        {
            get => PropertyValue(() => RevitDocument);
            set => SetPropertyValue(() => RevitDocument, value);
        }
        [RestorableProperty]
        public string SaveSelectedLODStyle
        {
            get => PropertyValue(() => SaveSelectedLODStyle);
            set => SetPropertyValue(() => SaveSelectedLODStyle, value);
        }
        [RestorableProperty]
        public CRevLODViewSelections Selections
        {
            get => PropertyValue(() => Selections);
            set => SetPropertyValue(() => Selections, value);
        }
        [RestorableProperty]
        public LODLevel LODSelection
        {
            get => PropertyValue(() => LODSelection);
            set => SetPropertyValue(() => LODSelection, value);
        }
        public ListCollectionView LODStyles
        {
            get => PropertyValue(() => LODStyles);
            set => SetPropertyValue(() => LODStyles, value);
        }

        [RestorableProperty]
        public List<Autodesk.Revit.DB.View> Views
        {
            get => PropertyValue(() => Views);
            set => SetPropertyValue(() => Views, value);
        }

        public IList<SimpleItemVM> ViewItems
        {
            get => PropertyValue(() => ViewItems);
            set => SetPropertyValue(() => ViewItems, value);
        }

        public List<String> LODStrings
        {
            get => PropertyValue(() => LODStrings);
            set => SetPropertyValue(() => LODStrings, value);
        }

        [RestorableProperty(IsNested = true)]
        public CRevRangeVM RangeVm
        {
            get => PropertyValue(() => RangeVm);
            private set => SetPropertyValue(() => RangeVm, value);
        }

        /// <summary>
        /// ViewItems should already be set, because it becomes the item list of the Hideable range.
        /// </summary>
        public void InitRangeVm()
        {
            RangeVm = new CRevRangeVM(RangeType.DocumentLevel |
                                      RangeType.DocumentSelection |
                                      RangeType.Hideable);

            RangeVm.SetItemsForRange(RangeType.Hideable, ViewItems);

            RangeVm.SetEnableStateOfRanges(RangeType.DocumentSelection, true);
            RangeVm.SetEnableStateOfRanges(RangeType.DocumentLevel, true);
            RangeVm.SetEnableStateOfRanges(RangeType.Hideable, true);
            // If the range is still Empty after the three ranges are enabled, DocumentSelection
            // becomes the default.
            if (RangeType.Empty == RangeVm.Range)
            {
                RangeVm.Range = RangeType.DocumentSelection;
            }
        }




        /// <summary>
        /// The order of these labels matters: CreateLODStyleList gives each one its index as an id,
        /// and OnWindowClosed maps them back to LODLevel values by index.
        /// </summary>
        public List<String> CreateLODStrings()
        {
            List<String> lodStrings = new List<String>();
            lodStrings.Add(CRevString.localStr(70702, "MC LOD 200 - Bounding Box - Enable"));
            lodStrings.Add(CRevString.localStr(70704, "MC LOD 200 - Bounding Box - Disable"));
            lodStrings.Add(CRevString.localStr(70706, "MC LOD 300 - Low Detail - Disable LOD 200"));
            lodStrings.Add(CRevString.localStr(70708, "MC LOD 350 - High Detail - Disable LOD 200"));
            return lodStrings;
        }
        /// <summary>
        /// Each item's numeric id equals its label's index, 0 to 3. As a side effect,
        /// SaveSelectedLODStyle is set to the first label.
        /// </summary>
        public ListCollectionView CreateLODStyleList()
        {
            List<SimpleItemVM> simpleItemsLstOject = new List<SimpleItemVM>();
            SimpleItemVM item = new SimpleItemVM(LODStrings[0], 0L);
            simpleItemsLstOject.Add(item);

            item = new SimpleItemVM(LODStrings[1], 1L);
            simpleItemsLstOject.Add(item);


            item = new SimpleItemVM(LODStrings[2], 2L);
            simpleItemsLstOject.Add(item);


            item = new SimpleItemVM(LODStrings[3], 3L);
            simpleItemsLstOject.Add(item);
            //for default value
            if (simpleItemsLstOject.Count > 0)
            {
                SaveSelectedLODStyle = simpleItemsLstOject[0].Text1;
            }



            ListCollectionView simpleItemsList = new ListCollectionView(simpleItemsLstOject);
            return simpleItemsList;
        }
        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();

            // Replaces Selections with the deserialized copy when SelectionXML holds data, so the
            // SelectedViews check below sees the restored list.
            LoadSelection("Load view selections");
            if (Selections.SelectedViews != null)
            {
                RangeVm.RangeListItems.SetSelectedItems(Selections.SelectedViews, false);
            }

        }
        public override void OnWindowClosed(bool result)
        {
            base.OnWindowClosed(result);
            if (Selections.SelectedViews == null)
            {
                Selections.SelectedViews = new List<SimpleItemVM>();
            }

            // If RangeListItems is null, the previous SelectedViews list is kept and nothing is
            // saved.
            if (RangeVm.RangeListItems != null)
            {
                Selections.SelectedViews.Clear();
                foreach (SimpleItemVM view in RangeVm.RangeListItems.SelectedItems)
                {
                    // The saved list is rebuilt from the views selected now.
                    // The Contains check keeps a view from being added twice.
                    if (!Selections.SelectedViews.Contains(view))
                    {
                        Selections.SelectedViews.Add(view);
                    }
                }
                SaveSelection("Save selections");
            }


            // Matches the chosen label by exact string equality. For example, the third label
            // gives Lod300DisableBoundingBox. If no label matches, LODSelection keeps its earlier
            // value.
            if(SaveSelectedLODStyle.Equals(LODStrings[0]))
            {
                LODSelection = LODLevel.Lod200EnableBoundingBox;
            }
            else if(SaveSelectedLODStyle.Equals(LODStrings[1]))
            {
                LODSelection = LODLevel.Lod200DisableBoundingBox;
            }
            else if(SaveSelectedLODStyle.Equals(LODStrings[2]))
            {
                LODSelection = LODLevel.Lod300DisableBoundingBox;
            }
            else if(SaveSelectedLODStyle.Equals(LODStrings[3]))
            {
                LODSelection = LODLevel.Lod350;
            }
                
           


        }

        /// <summary>
        /// If Selections is null, it first becomes a new empty object. A non-empty SelectionXML
        /// then replaces that object with one deserialized from the string. The method returns true
        /// on every path.
        /// </summary>
        public virtual Boolean LoadSelection(String selFilePath)
        {
            

            if (Selections == null)
            {
                Selections = new CRevLODViewSelections();
            }

            if (!string.IsNullOrEmpty(SelectionXML))
            {
                Selections = CRevSerializeXmlBase.fromXmlString<CRevLODViewSelections>(SelectionXML);
            }

            return true;

        }

        /// <summary>
        /// The static string is copied into a local, because a property cannot be passed by ref.
        /// saveToString writes into that local, which is stored back whether or not saving
        /// succeeded. Only the overall success flag is returned.
        /// </summary>
        public virtual bool SaveSelection(string selFilePath)
        {
            String selectionXMLD = SelectionXML;
            CRevOperationResult result = Selections.saveToString(ref selectionXMLD);
            SelectionXML = selectionXMLD;
            return result.isOverallSuccess;
        }


    }
}
