/*
 * Backs a dialog that edits per-shape specification rows (width, height and two extra values) for
 * one selected system. The constructor copies the system's default data into two observable grids,
 * one for circle shapes and one for rectangle shapes. It also opens the tab that matches the
 * system's shape. Add and delete handlers pick a grid by the tab index and act on the bound
 * selected row. Saving first checks both grids for repeated widths or heights, then rebuilds the
 * system's default data from the grids and closes the held window, if any, with a dialog result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using BrabeRex;
using QuanoZo;
using BelviLix.Plugins.SH.UI.ViewModels;
using BelviLix.Plugins.SH.UI.Views;

namespace BelviLix.Plugins.SH.UI.ViewModels
{
	internal class SHInsulationThicknessVM : CBaseViewModel
	{
		private Window m_installWnd;

		private SystemUniqueIDNameItem m_SelectSystem;

		private ObservableCollection<XMLSpecificationPro> m_CircleGridDatas;

		private ObservableCollection<XMLSpecificationPro> m_RectangleGridDatas;

		/// <summary>
		/// Compared against the shape enum values by the add and delete handlers, so tab order must
		/// match those values.
		/// </summary>
		private int m_tabIndex;

		/// <summary>
		/// -1 means no row is selected, and the delete handlers then do nothing.
		/// </summary>
		private int m_selectCircleGridIndex = -1;

		private int m_selectRectangleGridIndex = -1;

		/// <summary>
		/// 管系类型
		/// </summary>
		public SystemUniqueIDNameItem SelectSystem => m_SelectSystem;

		public int TabIndex
		{
			get
			{
				return m_tabIndex;
			}
			set
			{
				m_tabIndex = value;
				OnPropertyChanged("TabIndex");
			}
		}

		public int SelectCircleGridIndex
		{
			get
			{
				return m_selectCircleGridIndex;
			}
			set
			{
				m_selectCircleGridIndex = value;
				OnPropertyChanged("SelectCircleGridIndex");
			}
		}

		public int SelectRectangleGridIndex
		{
			get
			{
				return m_selectRectangleGridIndex;
			}
			set
			{
				m_selectRectangleGridIndex = value;
				OnPropertyChanged("SelectRectangleGridIndex");
			}
		}

		/// <summary>
		/// 绑定报表格子的数据
		/// </summary>
		public ObservableCollection<XMLSpecificationPro> CircleGridDatas
		{
			get
			{
				return m_CircleGridDatas;
			}
			set
			{
				m_CircleGridDatas = value;
				OnPropertyChanged("CircleGridDatas");
			}
		}

		/// <summary>
		/// 绑定报表格子的数据
		/// </summary>
		public ObservableCollection<XMLSpecificationPro> RectangleGridDatas
		{
			get
			{
				return m_RectangleGridDatas;
			}
			set
			{
				m_RectangleGridDatas = value;
				OnPropertyChanged("RectangleGridDatas");
			}
		}

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="SelectSystem"></param>
		public SHInsulationThicknessVM(SystemUniqueIDNameItem SelectSystem)
		{
			m_SelectSystem = SelectSystem;
			// The grid for the system's own shape is the one shown first.
			m_tabIndex = SelectSystem.Shape;
			InitializeSpecificationTable();
		}

		/// <summary>
		/// 初始化表格数据
		/// </summary>
		private void InitializeSpecificationTable()
		{
			// Rows are copied into new objects, so edits in the grids leave the system's entries
			// untouched until save.
			m_CircleGridDatas = new ObservableCollection<XMLSpecificationPro>();
			m_RectangleGridDatas = new ObservableCollection<XMLSpecificationPro>();

			// Entries with any other shape value are ignored, and several entries of the same
			// shape are appended in order.
			foreach (XMLDefaultData DefaultData in m_SelectSystem.DefaultDatas)
			{
				if (DefaultData.Shape == (int)SH_ENUM_SHAPE.SH_CIRCLE)
				{
					foreach (XMLSpecificationPro info in DefaultData.SpecificationPropertys)
					{
						m_CircleGridDatas.Add(new XMLSpecificationPro { Width = info.Width, Height = info.Height, OutPara1 = info.OutPara1, OutPara2 = info.OutPara2 });
					}
				}
				else if (DefaultData.Shape == (int)SH_ENUM_SHAPE.SH_RECTANGLE)
				{
					foreach (XMLSpecificationPro info in DefaultData.SpecificationPropertys)
					{
						m_RectangleGridDatas.Add(new XMLSpecificationPro { Width = info.Width, Height = info.Height, OutPara1 = info.OutPara1, OutPara2 = info.OutPara2 });
					}
				}
			}
		}

		/// <summary>
		/// 检测数据合理性，是否有重复的管道
		/// </summary>
		/// <returns></returns>
		private bool CheckMaxValue(ObservableCollection<XMLSpecificationPro> specificationList)
		{
			System.Resources.ResourceManager res = SHCommonSettings.SHResourceManager;
			Dictionary<string, double> widthValue = new Dictionary<string, double>();
			Dictionary<string, double> heightValue = new Dictionary<string, double>();
			// Values are compared by their text form, so 10 and 10.0 collide. A row whose width is
			// zero or less is skipped whole, height included. A row whose height is zero or less
			// still records its width. Rows (10,5) and (20,5) fail on the repeated height 5, while
			// (0,5) and (0,5) pass.
			foreach (XMLSpecificationPro info in specificationList)
			{
				if (info.Width <= 0)
				{
					continue;
				}
				if (widthValue.ContainsKey(info.Width.ToString()))
				{
					// The warning is shown here, so callers only need to stop on false.
					System.Windows.Forms.MessageBox.Show(res.GetString("UI_MaterialThicknessSame"), res.GetString("UI_WaringTitle"));
					return false;
				}
				widthValue.Add(info.Width.ToString(), info.Width);

				if (info.Height <= 0)
				{
					continue;
				}
				if (heightValue.ContainsKey(info.Height.ToString()))
				{
					System.Windows.Forms.MessageBox.Show(res.GetString("UI_MaterialThicknessSame"), res.GetString("UI_WaringTitle"));
					return false;
				}
				heightValue.Add(info.Height.ToString(), info.Height);
			}
			return true;
		}

		/// <summary>
		/// 自定义保温厚度窗口-确定事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void SaveInsulationThicknessCommand(object sender, RoutedEventArgs e)
		{
			// The circle grid is checked first. On failure nothing is saved and the window stays
			// open.
			if (!CheckMaxValue(m_CircleGridDatas))
			{
				return;
			}
			if (!CheckMaxValue(m_RectangleGridDatas))
			{
				return;
			}
			// The result always holds exactly two entries, circle then rectangle, even when a grid
			// is empty. Entries of any other shape that were in the system's list are dropped.
			List<XMLDefaultData> DefaultDatas = new List<XMLDefaultData>();
			XMLDefaultData circleDefaultData = new XMLDefaultData();
			circleDefaultData.Shape = (int)SH_ENUM_SHAPE.SH_CIRCLE;
			circleDefaultData.SpecificationPropertys = new List<XMLSpecificationPro>();
			// Rows are copied again, so later grid edits do not alter the saved list.
			foreach (XMLSpecificationPro info in m_CircleGridDatas)
			{
				XMLSpecificationPro specificationData = new XMLSpecificationPro();
				specificationData.Width = info.Width;
				specificationData.Height = info.Height;
				specificationData.OutPara1 = info.OutPara1;
				specificationData.OutPara2 = info.OutPara2;
				circleDefaultData.SpecificationPropertys.Add(specificationData);
			}
			DefaultDatas.Add(circleDefaultData);

			XMLDefaultData rectangleDefaultData = new XMLDefaultData();
			rectangleDefaultData.Shape = (int)SH_ENUM_SHAPE.SH_RECTANGLE;
			rectangleDefaultData.SpecificationPropertys = new List<XMLSpecificationPro>();
			foreach (XMLSpecificationPro info in m_RectangleGridDatas)
			{
				XMLSpecificationPro specificationData = new XMLSpecificationPro();
				specificationData.Width = info.Width;
				specificationData.Height = info.Height;
				specificationData.OutPara1 = info.OutPara1;
				specificationData.OutPara2 = info.OutPara2;
				rectangleDefaultData.SpecificationPropertys.Add(specificationData);
			}
			DefaultDatas.Add(rectangleDefaultData);

			//将XMLSpecificationPro数据保存到m_SelectSystem.DefaultDatas中
			m_SelectSystem.DefaultDatas = DefaultDatas;
			// Without a held window the data is still saved but nothing is closed.
			if (m_installWnd != null)
			{
				m_installWnd.DialogResult = true;
				m_installWnd.Close();
			}
		}

		/// <summary>
		/// 自定义保温厚度窗口-取消事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void CancelInsulationThicknessCommand(object sender, RoutedEventArgs e)
		{
			if (m_installWnd != null)
			{
				m_installWnd.DialogResult = false;
				m_installWnd.Close();
			}
		}

		/// <summary>
		/// 管道新增一行操作
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void ButtonAddRow_Click(object sender, EventArgs e)
		{
			// Any tab value other than rectangle falls back to the circle grid.
			switch (m_tabIndex)
			{
				case (int)SH_ENUM_SHAPE.SH_CIRCLE:
					CircleGridDatas.Add(new XMLSpecificationPro());
					break;
				case (int)SH_ENUM_SHAPE.SH_RECTANGLE:
					RectangleGridDatas.Add(new XMLSpecificationPro());
					break;
				default:
					CircleGridDatas.Add(new XMLSpecificationPro());
					break;
			}
		}

		/// <summary>
		/// 管道删除一行操作
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void ButtonDeleteRow_Click(object sender, EventArgs e)
		{
			switch (m_tabIndex)
			{
				case (int)SH_ENUM_SHAPE.SH_CIRCLE:
					// RemoveAt relies on the bound index lying inside the collection.
					if (SelectCircleGridIndex >= 0)
					{
						CircleGridDatas.RemoveAt(SelectCircleGridIndex);
					}
					break;
				case (int)SH_ENUM_SHAPE.SH_RECTANGLE:
					if (SelectRectangleGridIndex >= 0)
					{
						RectangleGridDatas.RemoveAt(SelectRectangleGridIndex);
					}
					break;
				default:
					if (SelectCircleGridIndex >= 0)
					{
						CircleGridDatas.RemoveAt(SelectCircleGridIndex);
					}
					break;
			}
		}
		/// <summary>
		/// 电器新增
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void ButtonAddElectricalRow_Click(object sender, EventArgs e)
		{
			// Always targets the rectangle grid, whatever tab is shown.
			RectangleGridDatas.Add(new XMLSpecificationPro());
		}

		/// <summary>
		/// 电器删除
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void ButtonDeleteElectricalRow_Click(object sender, EventArgs e)
		{
			// Uses the rectangle selection regardless of the current tab.
			if (SelectRectangleGridIndex >= 0)
			{
				RectangleGridDatas.RemoveAt(SelectRectangleGridIndex);
			}
		}
	}
}
