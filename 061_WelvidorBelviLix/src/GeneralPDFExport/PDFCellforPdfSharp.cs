/*
 * Draws one table cell onto a PdfSharp XGraphics at a fixed rectangle given to the constructor.
 * The caller fills the public style fields, usually from ARGB arrays, and then calls the draw
 * methods. Each draw call paints over what is already on the page, so the background should be
 * drawn before borders, text and image. CoverCell blanks the cell's interior again. Colours are
 * four-int arrays in A, R, G, B order. A null colour means a default is used: black for borders
 * and text, opaque white in CoverCell, and no fill in DrawBackGround.
 */
using PdfSharp.Drawing;
using System.Collections.Generic;

namespace Welvidor.BelviLix.GeneralPDFExport{
	/// <summary>
	/// Holds per-side border switches and colours. A side is drawn only when its flag is true, and
	/// a null colour for that side falls back to the black pen.
	/// </summary>
	class BorderForPdfSharp{
		public int[] BorderColorLeft;
		public int[] BorderColorRight;
		public int[] BorderColorTop;
		public int[] BorderColorBottom;
		public bool BEnableBorderLeft;
		public bool BEnableBorderRight;
		public bool BEnableBorderTop;
		public bool BEnableBorderBottom;

		public BorderForPdfSharp(){
			BorderColorLeft = null;
			BorderColorRight = null;
			BorderColorTop = null;
			BorderColorBottom= null;
			BEnableBorderLeft =false;
			BEnableBorderRight = false;
			BEnableBorderTop = false;
			BEnableBorderBottom = false;
		}
		
	}
	class PDFCellForPdfSharp{
		/// <summary>
		/// Codes for HorizontalAlignment and VerticalAlignment; DrawText maps only
		/// LEFT/CENTER/RIGHT combined with TOP/MIDDLE/BOTTOM, and any other value renders top-left.
		/// </summary>
		public static int ALIGN_UNDEFINED= -1;
		public static int ALIGN_LEFT = 0;
		public static int ALIGN_CENTER = 1;
		public static int ALIGN_RIGHT = 2;
		public static int ALIGN_JUSTIFIED = 3;
		public static int ALIGN_TOP = 4;
		public static int ALIGN_MIDDLE = 5;
		public static int ALIGN_BOTTOM = 6;
		public static int ALIGN_BASELINE = 7;
		public static int ALIGN_JUSTIFIED_ALL = 8;

		public BorderForPdfSharp BorderItem;
		public int[] BackGroundColor;
		public int VerticalAlignment;
		public int HorizontalAlignment;
		public string CellText;
		public XFont CellFont;
		public int[] CellFontColor;
		public bool IsAutoWrap;

		public System.Drawing.Image CellImage;
		public double ImageWidth;
		public double ImageHeight;

		
		/// <summary>
		/// Target surface and cell rectangle in PdfSharp units, fixed at construction and shared by
		/// every draw method.
		/// </summary>
		private XGraphics m_xGraphics;
		
		private double m_TopLeftXpos;

		private double  m_TopLeftYpos;
		private double m_Width;
		private double m_Height;


		/// <summary>
		/// Both alignments start as ALIGN_UNDEFINED (-1), which DrawText treats as top-left.
		/// </summary>
		public PDFCellForPdfSharp(XGraphics     xGraphics, double topLeftXpos, double topLeftYpos, double width, double height){
			m_xGraphics = xGraphics;
			m_TopLeftXpos = topLeftXpos;
			m_TopLeftYpos = topLeftYpos;
			m_Width = width;
			m_Height = height;
			BorderItem = null;
			BackGroundColor = null;
			VerticalAlignment = -1;
			HorizontalAlignment = -1;
		}
		public XRect GetRect(){
			XRect xRec=new XRect(m_TopLeftXpos, m_TopLeftYpos, m_Width, m_Height);
			return xRec;
		}

		public void DrawBorder(){
			XPen pen=null;
			double lineWidth = 0.5;
			if(BorderItem!=null){
				pen = new XPen(XPens.Black);
				pen.Width =lineWidth;
				pen.DashStyle =   XDashStyle.Solid;
				//left border
				if (BorderItem.BEnableBorderLeft){
					XPen penLeft = pen;
					if(BorderItem.BorderColorLeft!=null){
						penLeft=new XPen(XColor.FromArgb(BorderItem.BorderColorLeft[0], BorderItem.BorderColorLeft[1], BorderItem.BorderColorLeft[2], BorderItem.BorderColorLeft[3]), lineWidth);
						penLeft.DashStyle = XDashStyle.Solid;
					}
					m_xGraphics.DrawLine(penLeft, m_TopLeftXpos, m_TopLeftYpos, m_TopLeftXpos, m_TopLeftYpos+ m_Height);
				}

				//right border
				if (BorderItem.BEnableBorderRight){
					XPen penRight = pen;
					if (BorderItem.BorderColorRight != null){
						penRight = new XPen(XColor.FromArgb(BorderItem.BorderColorRight[0], BorderItem.BorderColorRight[1], BorderItem.BorderColorRight[2], BorderItem.BorderColorRight[3]), lineWidth);
						penRight.DashStyle = XDashStyle.Solid;
					}
					m_xGraphics.DrawLine(penRight, m_TopLeftXpos + m_Width, m_TopLeftYpos, m_TopLeftXpos + m_Width, m_TopLeftYpos + m_Height);
				}

				//top border
				if (BorderItem.BEnableBorderTop){
					XPen penTop = pen;
					if (BorderItem.BorderColorTop != null){
						penTop = new XPen(XColor.FromArgb(BorderItem.BorderColorTop[0], BorderItem.BorderColorTop[1], BorderItem.BorderColorTop[2], BorderItem.BorderColorTop[3]), lineWidth);
						penTop.DashStyle = XDashStyle.Solid;
					}
					m_xGraphics.DrawLine(penTop, m_TopLeftXpos, m_TopLeftYpos, m_TopLeftXpos + m_Width, m_TopLeftYpos);
					
				}

				//bottom Border
				if (BorderItem.BEnableBorderBottom){

					XPen penBottom = pen;
					if (BorderItem.BorderColorBottom != null){
						penBottom = new XPen(XColor.FromArgb(BorderItem.BorderColorBottom[0], BorderItem.BorderColorBottom[1], BorderItem.BorderColorBottom[2], BorderItem.BorderColorBottom[3]), lineWidth);
						penBottom.DashStyle = XDashStyle.Solid;
					}
					m_xGraphics.DrawLine(penBottom, m_TopLeftXpos, m_TopLeftYpos + m_Height, m_TopLeftXpos + m_Width, m_TopLeftYpos + m_Height);

				}
				
				
			}
		}
		/// <summary>
		/// Whitespace-only or null text draws nothing. The Near/Near format set first stays in
		/// force for every alignment pair not listed below.
		/// </summary>
		public void DrawText(double newRecWidth ){
            if (string.IsNullOrWhiteSpace(CellText))
            {
                return;
            }
            XStringFormat format=null;
			format = new XStringFormat();
			format.LineAlignment = XLineAlignment.Near;
			format.Alignment = XStringAlignment.Near;
			if (HorizontalAlignment == ALIGN_LEFT && VerticalAlignment == ALIGN_TOP){
				
			}
			else if (HorizontalAlignment == ALIGN_CENTER && VerticalAlignment == ALIGN_TOP){
				format.LineAlignment = XLineAlignment.Near;
				format.Alignment = XStringAlignment.Center;
			}
			else if (HorizontalAlignment == ALIGN_RIGHT && VerticalAlignment == ALIGN_TOP){
				format.LineAlignment = XLineAlignment.Near;
				format.Alignment = XStringAlignment.Far;
			}
			else if (HorizontalAlignment == ALIGN_LEFT && VerticalAlignment == ALIGN_MIDDLE){
				format.LineAlignment = XLineAlignment.Center;
				format.Alignment = XStringAlignment.Near;
			}
			else if (HorizontalAlignment == ALIGN_CENTER && VerticalAlignment == ALIGN_MIDDLE){
				format.LineAlignment = XLineAlignment.Center;
				format.Alignment = XStringAlignment.Center;
			}
			else if (HorizontalAlignment == ALIGN_RIGHT && VerticalAlignment == ALIGN_MIDDLE){
				format.LineAlignment = XLineAlignment.Center;
				format.Alignment = XStringAlignment.Far;
			}
			else if (HorizontalAlignment == ALIGN_LEFT && VerticalAlignment == ALIGN_BOTTOM){
				format.LineAlignment = XLineAlignment.Far;
				format.Alignment = XStringAlignment.Near;

			}
			else if (HorizontalAlignment == ALIGN_CENTER && VerticalAlignment == ALIGN_BOTTOM){
				format.LineAlignment = XLineAlignment.Far;
				format.Alignment = XStringAlignment.Center;
			}
			else if (HorizontalAlignment == ALIGN_RIGHT && VerticalAlignment == ALIGN_BOTTOM){
				format.LineAlignment = XLineAlignment.Far;
				format.Alignment = XStringAlignment.Far;
			}
			
			XBrush textBrush = XBrushes.Black;
			if ( CellFontColor !=null){
				textBrush = new XSolidBrush(XColor.FromArgb(CellFontColor[0], CellFontColor[1], CellFontColor[2], CellFontColor[3]));
			}

			
			// The text is drawn into the cell rectangle shrunk by 1 on every side, so width and
			// height each lose 2.
			double pdfMargin = 1;
			PdfSharp.Drawing.XRect xRectAfterMargin = new PdfSharp.Drawing.XRect(m_TopLeftXpos+pdfMargin, m_TopLeftYpos+ pdfMargin, m_Width- pdfMargin * 2, m_Height- pdfMargin * 2); 
			

			// For wrapped text, horizontal alignment is always forced to Near. Vertical alignment
			// is kept only when it is top or middle.
			if (IsAutoWrap){
				MutiTextFormatter multiTextFormatter =null;
				multiTextFormatter = new MutiTextFormatter(m_xGraphics);
				if (format.LineAlignment != XLineAlignment.Near && format.LineAlignment != XLineAlignment.Center){
					format.LineAlignment = XLineAlignment.Near;//MultitextFormatter  not support XLineAlignment.Far
				}
				
				format.Alignment = XStringAlignment.Near; 
				multiTextFormatter.DrawString(CellText, CellFont, textBrush, xRectAfterMargin, format);
			}
			else if (newRecWidth>0.0){
				List<string> res=null;
				res = MutiTextFormatter.SplitStringAutoWrap(CellText, m_xGraphics, CellFont, newRecWidth);
				string printStr = CellText;
				
				if (res != null){
					printStr = res[0];
					if (res.Count > 1){
						int addCount = 0;
						if (res[1].Length < 3)
							addCount = res[1].Length;
				
						else addCount = 3;
					    printStr +=    res[1].Substring(0, addCount);
					}	 
				} 
				m_xGraphics.DrawString(printStr, CellFont, textBrush, xRectAfterMargin, format);

			}
			else{
				// With no wrap and no width limit, the whole text goes to one DrawString call in
				// the shrunk rectangle.
				m_xGraphics.DrawString(CellText, CellFont, textBrush, xRectAfterMargin, format);

			}
		}
		public void DrawBackGround(){
			XBrush brush = null;
			if (BackGroundColor !=null){
				// The cell is filled only when R, G or B differs from 255; pure white is skipped
				// whatever its alpha, and a null colour draws nothing.
				if (BackGroundColor[1]!=255 || BackGroundColor[2] != 255 || BackGroundColor[3] != 255) {
					brush = new PdfSharp.Drawing.XSolidBrush(XColor.FromArgb(BackGroundColor[0], BackGroundColor[1], BackGroundColor[2], BackGroundColor[3]));
					m_xGraphics.DrawRectangle(brush, m_TopLeftXpos, m_TopLeftYpos, m_Width,m_Height);
				}
			 
			
				
			}
		}

		public void DrawImage(){
			if (CellImage == null){
				return;
			}
			// The System.Drawing image is re-encoded as PNG in memory. The stream is rewound to
			// position 0 so that XImage.FromStream reads it from the start.
			var imageStream = new System.IO.MemoryStream();
			CellImage.Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
			imageStream.Position = 0;
			XImage img= XImage.FromStream(imageStream);
			double pdfMargin = 2;
			
			// The image is placed 2 in from the cell's top-left corner and sized from ImageWidth
			// and ImageHeight, not from the cell size, each reduced by 2.
			m_xGraphics.DrawImage(img, m_TopLeftXpos + pdfMargin, m_TopLeftYpos + pdfMargin, ImageWidth- 1 * pdfMargin, ImageHeight- 1 * pdfMargin);
		}

		/// <summary>
		/// Repaints the cell interior, inset by 1 on every side, with the background colour or
		/// opaque white. This hides earlier content while leaving the 0.5-wide border lines on the
		/// edges visible.
		/// </summary>
		public void CoverCell(){
			int A=255, R = 255, G=255, B=255;
			XBrush brush = null;
			if (BackGroundColor != null){
				A = BackGroundColor[0];
				R = BackGroundColor[1];
				G = BackGroundColor[2];
				B = BackGroundColor[3];
			}
			brush = new XSolidBrush(XColor.FromArgb(A, R, G, B));
			m_xGraphics.DrawRectangle(brush, m_TopLeftXpos+1, m_TopLeftYpos+1, m_Width-2,m_Height-2);
		}
	}
}//namespace
