/*
 * Edits a rectangular bolt layout for one point of an SH instance in a modal dialog, and draws a
 * live preview of it. The constructor reads the plate thickness, the bolt spec choices and the
 * grid counts, spacings and margins from the instance and the layout. Every setter of a count,
 * spacing or margin rebuilds the preview from an embedded model that is loaded once and then
 * cached. OKBtn_Click writes the counts, spacings and margins back into the layout and closes the
 * window with a true result; it does not write thickness or bolt spec. Layouts in any other mode
 * are not read, get no preview and are not changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.IO;
using System.IO.Compression;
using System.Windows.Input;
using System.Reflection;
using System.Resources;
using Qdraw;
using ZalveZo;
using BrabeRex;
using BelviLix.Plugins.SH.UI.Views;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
	class InstallInfoEditVM : CBaseViewModel
	{
		#region member value
		/// <summary>
		/// Dialog window that OKBtn_Click closes with a true result.
		/// </summary>
		private Window m_myWnd = null;
		private SHInstance m_shInstance;
		private BoltLayout m_boltLayOut;
		/// <summary>
		/// Point number used to build the name of the plate-thickness parameter that is looked up
		/// first.
		/// </summary>
		private int m_ptNo;

		/// <summary>
		/// A SortedSet keeps the thickness choices in order and ignores a value it already holds.
		/// </summary>
		private SortedSet<double> m_ArrayThicknessValue = new SortedSet<double>();
		private double m_ThicknessValue = 10.0;
		private List<string> m_ArrayBoltSpecValue = new List<string>();
		private string m_BoltSpecValue = "";
		/// <summary>
		/// Set true only when the bolt spec comes from symbol data alone, which leaves a single
		/// fixed choice.
		/// </summary>
		public Boolean IsBoltSpectReadOnly;

		private int m_RowNumber = 0;
		private int m_ColumnNumber = 0;
		/// <summary>
		/// True while there is at most one column, because A is then forced to 0.
		/// </summary>
		private Boolean m_AReadOnly = false;
		private int m_AValue = 0;
		private int m_BValue = 0;
		private Boolean m_CReadOnly = false;
		private int m_CValue = 0;
		private int m_DValue = 0;

		/// <summary>
		/// Copy in memory of the embedded preview model, made on the first preview build and reused
		/// by every later build.
		/// </summary>
		private MemoryStream m_preview = null;
		private CGeometryModel m_LayoutPreviewGeoMod = null;
		
		public RelayCommand m_OKCommand = null;
		#endregion

		#region Properties
		public SortedSet<double> ArrayThicknessValue
		{
			get
			{
				return m_ArrayThicknessValue;
			}
		}
		public double ThicknessValue
		{
			set
			{
				m_ThicknessValue = value;
				OnPropertyChanged("ThicknessValue");
			}
			get
			{
				return m_ThicknessValue;
			}
		}

		public List<string> ArrayBoltSpecValue
		{
			get
			{
				return m_ArrayBoltSpecValue;
			}
		}

		public string BoltSpecValue
		{
			set
			{
				m_BoltSpecValue = value;
				OnPropertyChanged("BoltSpecValue");
			}
			get
			{
				return m_BoltSpecValue;
			}
		}
		/// <summary>
		/// At most one row forces C to 0 and locks it. Going from at most one row to more unlocks C
		/// and seeds it with 90, while a change between two counts above one keeps the user's C.
		/// Example: 1 → 3 sets C to 90; 3 → 4 leaves C alone. When CValue is set here, its setter
		/// already rebuilds the preview, so the closing resetPreview call builds it a second time.
		/// </summary>
		public int RowNumber
		{
			set
			{
				int oldVal = m_RowNumber;
				m_RowNumber = value;

				if (m_RowNumber <= 1)
				{
					CValue = 0;
					m_CReadOnly = true;
				}
				else
				{
					m_CReadOnly = false;
					if (oldVal <= 1)
					{
						CValue = 90;
					}
				}

				OnPropertyChanged("RowNumber");
				OnPropertyChanged("CReadOnly");
				resetPreview();
			}
			get
			{
				return m_RowNumber;
			}
		}
		/// <summary>
		/// Follows the same rule as RowNumber, but for A. A column count of at most one forces A to
		/// 0 and makes it read-only, and the first step above one seeds A with 90.
		/// </summary>
		public int ColumnNumber
		{
			set
			{
				int oldVal = m_ColumnNumber;
				m_ColumnNumber = value;

				if (m_ColumnNumber <= 1)
				{
					AValue = 0;
					m_AReadOnly = true;
				}
				else
				{
					m_AReadOnly = false;
					if (oldVal <= 1)
					{
						AValue = 90;
					}
				}

				OnPropertyChanged("ColumnNumber");
				OnPropertyChanged("AReadOnly");
				resetPreview();
			}
			get
			{
				return m_ColumnNumber;
			}
		}
		public Boolean AReadOnly
		{
			set
			{
				m_AReadOnly = value;
				OnPropertyChanged("AReadOnly");
			}
			get
			{
				return m_AReadOnly;
			}
		}

		public int AValue
		{
			set
			{
				m_AValue = value;
				OnPropertyChanged("AValue");
				resetPreview();
			}
			get
			{
				return m_AValue;
			}
		}
		public int BValue
		{
			set
			{
				m_BValue = value;
				OnPropertyChanged("BValue");
				resetPreview();
			}
			get
			{
				return m_BValue;
			}
		}
		public Boolean CReadOnly
		{
			set
			{
				m_CReadOnly = value;
				OnPropertyChanged("CReadOnly");
			}
			get
			{
				return m_CReadOnly;
			}
		}
		public int CValue
		{
			set
			{
				m_CValue = value;
				OnPropertyChanged("CValue");
				resetPreview();
			}
			get
			{
				return m_CValue;
			}
		}
		public int DValue
		{
			set
			{
				m_DValue = value;
				OnPropertyChanged("DValue");
				resetPreview();
			}
			get
			{
				return m_DValue;
			}
		}

		/// <summary>
		/// resetPreview replaces this object on every rebuild rather than updating it, so the view
		/// must rebind to each new instance.
		/// </summary>
		public CGeometryModel LayoutPreviewGeoMod
		{
			set
			{
				m_LayoutPreviewGeoMod = value;
				OnPropertyChanged("LayoutPreviewGeoMod");
			} 
			get
			{
				return m_LayoutPreviewGeoMod;
			}
		}
		
		public ICommand OKCommand
		{
			get
			{
				return m_OKCommand;
			}
		}
		#endregion

		#region Constructor
		/// <summary>
		/// The layout is read at once, so the lists, the values and the preview all exist before
		/// the window is shown.
		/// </summary>
		public InstallInfoEditVM(SHInstance shInstance, BoltLayout boltLayOut, int ptNo ,Window myWnd)
		{
			m_myWnd = myWnd;
			m_shInstance = shInstance;
			m_boltLayOut = boltLayOut;
			m_ptNo = ptNo;
			
			initCommandData();
			initializeSettingData();
			
		}
		#endregion End Constructor

		private void initCommandData()
		{
			m_OKCommand = new RelayCommand((param) =>
			{
				OKBtn_Click();
			});
		}
		#region initializeSettingData
		/// <summary>
		/// Only rectangle layouts are read; for any other mode every field keeps its default and no
		/// preview is built.
		/// </summary>
		private void initializeSettingData()
		{
			if (m_boltLayOut.LayoutMode == BoltLayoutMode.LAYOUT_MODE_RECTANGLE)
			{
				BoltRectangleLayout recLayout = (BoltRectangleLayout)m_boltLayOut;
				// Fixed thickness choices from 2 through 25. If the instance's own value is not
				// among them, it is added further down.
				m_ArrayThicknessValue = new SortedSet<double>() { 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25 };
				String strThickParam = SHPredefinedParam.pSteelPlateThickness(m_ptNo);
				// The parameter for this point is tried first. If it is not found, the plate
				// subpart's UserDef2 is searched for the parameter names of plates 1 to 9, and the
				// first name found is read. This fallback needs the plate subpart to exist both in
				// the family and in the instance specs.
				if (!m_shInstance.GetParameter(strThickParam, ref m_ThicknessValue))
				{
					Int32 iSteelPlatePartID = recLayout.SteelPlatePartId;
					if (iSteelPlatePartID > 0 && m_shInstance.FamilyData.SubPartList.ContainsKey(iSteelPlatePartID) &&
						m_shInstance.InstanceData.SubPartSpecList.ContainsKey(iSteelPlatePartID))
					{
						String strSteelPlateSpec = m_shInstance.InstanceData.SubPartSpecList[iSteelPlatePartID].UserDef2;
						for(int idx=1; idx<10; ++idx)
						{
							if(strSteelPlateSpec.Contains(SHPredefinedParam.pSteelPlateThickness(idx)))
							{
								m_shInstance.GetParameter(SHPredefinedParam.pSteelPlateThickness(idx), ref m_ThicknessValue);
								break;
							}

						}
					}
				}
				// Keeps the current thickness selectable. For example, 7.5 is inserted between 7
				// and 8.
				if (!m_ArrayThicknessValue.Contains(m_ThicknessValue))
				{
					m_ArrayThicknessValue.Add(m_ThicknessValue);
				}
				
				IsBoltSpectReadOnly = false;
				// If the instance has a spec for the bolt part, that spec is the current value.
				// The list then holds every symbol name for the part's manufacturer and family,
				// narrowed by the symbol data's SpecED entry when one exists. Otherwise a spec
				// found in the symbol data becomes the only choice and is read-only. With neither,
				// the list stays empty.
				if (recLayout.BoltPartId > 0 && m_shInstance.FamilyData.SubPartList.ContainsKey(recLayout.BoltPartId))
				{
					if (m_shInstance.InstanceData.SubPartSpecList.ContainsKey(recLayout.BoltPartId))
					{
						m_BoltSpecValue = m_shInstance.InstanceData.SubPartSpecList[recLayout.BoltPartId].Specification;
						SHFamily allPartData = null;
						SHSubPartProperty subpartPP = m_shInstance.GetSubPartPP(recLayout.BoltPartId);
						if (SHCommonLogic.getAllPartSpecDatas(subpartPP.PartManufacturerCode, subpartPP.PartFamily, ref allPartData))
						{
							Dictionary<int, SubPartSpecED> DicSpecED = m_shInstance.SymbolData.SubPartSpecEDList;
							if (DicSpecED != null)
							{
								if (DicSpecED.ContainsKey(recLayout.BoltPartId))
								{
									SubPartSpecED uPartSpecED = DicSpecED[recLayout.BoltPartId];
									Dictionary<string, SHSymbolProperty> uSymbolDataList = new Dictionary<string, SHSymbolProperty>();
									string strFamilyCode = allPartData.FamilyData.Code;
									foreach (KeyValuePair<string, SHSymbolProperty> intPair in allPartData.SymbolDataList)
									{
										if (uPartSpecED.IsAvailableSpec(strFamilyCode, intPair.Key))
										{
											uSymbolDataList.Add(intPair.Key, intPair.Value);
										}
									}
									// The filtered map replaces the list on the fetched family
									// object, so the loop below adds only the allowed names.
									allPartData.SymbolDataList = uSymbolDataList;
								}
							}
							foreach (KeyValuePair<string, SHSymbolProperty> pair in allPartData.SymbolDataList)
							{
								m_ArrayBoltSpecValue.Add(pair.Value.Name);
							}
						}
					}
					else if (m_shInstance.SymbolData.SubPartSpecList.ContainsKey(recLayout.BoltPartId))
					{
						m_BoltSpecValue = m_shInstance.SymbolData.SubPartSpecList[recLayout.BoltPartId].Specification;
						m_ArrayBoltSpecValue.Add(m_BoltSpecValue);
						IsBoltSpectReadOnly = true;
					}

				}
				


				// The counts go through their setters so the read-only flags for A and C get
				// computed. Those setters also seed A or C with 90, because the counts start from
				// 0. The spacings and margins are then written to the fields directly, which
				// overwrites the seeds without more rebuilds, and one last resetPreview draws the
				// real values. Example: HorNum 3 sets C to 90, then HorSpace 120 replaces it.
				RowNumber = recLayout.HorNum;
				ColumnNumber = recLayout.VerNum;
				m_AValue = (int)recLayout.VerSpace;
				m_CValue = (int)recLayout.HorSpace;
				m_BValue = (int)recLayout.VerMargin;
				m_DValue = (int)recLayout.HorMargin;
				
				resetPreview();
			}
		}
		#endregion End initializeSettingData

		#region BtnEvent
		/// <summary>
		/// Uses the same mapping as the reading code: rows go to HorNum and columns to VerNum, A
		/// and C to the vertical and horizontal spacing, and B and D to the vertical and horizontal
		/// margin. The window closes with a true result whatever the layout mode.
		/// </summary>
		public void OKBtn_Click()
		{
			if (m_boltLayOut.LayoutMode == BoltLayoutMode.LAYOUT_MODE_RECTANGLE)
			{
				BoltRectangleLayout recLayout = (BoltRectangleLayout)m_boltLayOut;
				recLayout.HorNum = m_RowNumber;
				recLayout.VerNum = m_ColumnNumber;
				recLayout.VerSpace = m_AValue;
				recLayout.HorSpace = m_CValue;
				recLayout.HorMargin = m_DValue;
				recLayout.VerMargin = m_BValue;
			}

			m_myWnd.DialogResult = true;
			m_myWnd.Close();
		}
		#endregion End BtnEvent

		#region Preview
		/// <summary>
		/// Disposes the previous model's geometry, builds a new model from the cached stream and
		/// sets the grid parameters. It raises the change notice itself, because it assigns the
		/// field rather than the property.
		/// </summary>
		private void resetPreview()
		{
			if (m_preview == null)
			{
				// The resource name is the assembly name followed by ".ViewModels.BoltLayout.qmd",
				// so the model must be embedded under that path.
				string name = Assembly.GetExecutingAssembly().GetName().Name.ToString();
				Stream myStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(name + @".ViewModels.BoltLayout.qmd");
				m_preview = new MemoryStream(); 
				byte[] buffer = new byte[myStream.Length];
                myStream.Position = 0;
				int read = myStream.Read(buffer, 0, (int)buffer.Length);
				m_preview.Write(buffer, 0, read);
			}
			if (m_preview == null)
				return;

			if (m_LayoutPreviewGeoMod != null)
			{
				m_LayoutPreviewGeoMod.Geometry.Dispose();
			}
			m_LayoutPreviewGeoMod = new CGeometryModel();
			m_LayoutPreviewGeoMod.RestZoom = false;
			m_LayoutPreviewGeoMod.Is3dGeo = false;

			m_LayoutPreviewGeoMod.Geometry.setWireframeBkgColor(255, 255, 255);
			m_LayoutPreviewGeoMod.Geometry.setQModel(ref m_preview);

			m_LayoutPreviewGeoMod.Geometry.setQmodelParameterValue("NR", RowNumber);
			m_LayoutPreviewGeoMod.Geometry.setQmodelParameterValue("NC", ColumnNumber);
			m_LayoutPreviewGeoMod.Geometry.setQmodelParameterValue("M", 6);
			// Spacings and margins are scaled by 0.6 for the drawing, so A = 90 is passed as 54.
			// Counts are passed unscaled, and M is always 6.
			m_LayoutPreviewGeoMod.Geometry.setQmodelParameterValue("A", AValue * 0.6);
			m_LayoutPreviewGeoMod.Geometry.setQmodelParameterValue("B", BValue * 0.6);
			m_LayoutPreviewGeoMod.Geometry.setQmodelParameterValue("C", CValue * 0.6);
			m_LayoutPreviewGeoMod.Geometry.setQmodelParameterValue("D", DValue * 0.6);

			m_LayoutPreviewGeoMod.Geometry.usePenDefinitionsByQmodel();
			m_LayoutPreviewGeoMod.Geometry.useAllDimtextSettingsByQmodel();

			m_LayoutPreviewGeoMod.Geometry.setViewMode(viewMode.VM_3D);
			m_LayoutPreviewGeoMod.Geometry.calculatePictureModel();
			m_LayoutPreviewGeoMod.Geometry.setViewAngle(270.0f, 90.0f);

			OnPropertyChanged("LayoutPreviewGeoMod");

		}
		#endregion
	}
}
