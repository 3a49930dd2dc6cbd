/*
 * Describes one rectangular cell drawn onto a System.Drawing Graphics surface. Its position and
 * size are fixed by the constructor, and callers set the public styling fields (border,
 * background, text, font, image, alignment) before drawing. DrawBackGround, DrawBorder, DrawText
 * and DrawImage each paint one layer, and each returns without drawing when its own data is
 * missing. Every color is a four-int array passed to Color.FromArgb as alpha, red, green, blue, so
 * it needs at least four elements. Text and image are inset one unit from the cell edge, while
 * borders lie on the edge itself; CoverCell repaints that inset interior, and GetRect exposes the
 * rectangle.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Welvidor.BelviLix.GeneralGraphicsExport
{
    /// <summary>
    /// 与对话框专属无关的通用单元格类
    /// </summary>
    class CellForGraphics
    {
        /// <summary>
        /// 未定义对齐方式
        /// </summary>
        public static int ALIGN_UNDEFINED = -1;
        /// <summary>
        /// 文本横向 靠左对齐
        /// </summary>
        public static int ALIGN_LEFT = 0;
        /// <summary>
        /// 文本对齐方式为居中
        /// </summary>
        public static int ALIGN_CENTER = 1;
        /// <summary>
        /// 文本对齐靠右对齐
        /// </summary>
        public static int ALIGN_RIGHT = 2;
        /// <summary>
        /// 文本对齐方式为两端对齐
        /// </summary>
        public static int ALIGN_JUSTIFIED = 3;
        /// <summary>
        /// 文本靠上对齐
        /// </summary>
        public static int ALIGN_TOP = 4;
        /// <summary>
        /// 文本对齐方式为纵向上居中
        /// </summary>
        public static int ALIGN_MIDDLE = 5;
        /// <summary>
        /// 文本靠下对齐
        /// </summary>
        public static int ALIGN_BOTTOM = 6;
        /// <summary>
        /// 文本对齐方式为基准线
        /// </summary>
        public static int ALIGN_BASELINE = 7;
        /// <summary>
        /// 文本对齐方式为全端对齐
        /// </summary>
        public static int ALIGN_JUSTIFIED_ALL = 8;

        /// <summary>
        /// 边框信息
        /// </summary>
        public BorderForGraphics BorderItem;
        /// <summary>
        /// 背景色
        /// </summary>
        public int[] BackGroundColor;
        /// <summary>
        /// 纵向对齐方式
        /// </summary>
        public int VerticalAlignment;
        /// <summary>
        /// 横向对齐方式
        /// </summary>
        public int HorizontalAlignment;
        /// <summary>
        /// 文本内容
        /// </summary>
        public string CellText;
        /// <summary>
        /// 文本字体
        /// </summary>
        public Font CellFont;
        /// <summary>
        /// 文本色
        /// </summary>
        public int[] CellFontColor;
        /// <summary>
        /// 打印写实用单元格宽度调整后文字换行标志
        /// </summary>
        public bool IsAutoWrap;
        /// <summary>
        /// 单元格中图像
        /// </summary>
        public Image CellImage;
        /// <summary>
        /// 图像宽度
        /// </summary>
        public double ImageWidth;
        /// <summary>
        /// 图像高度
        /// </summary>
        public double ImageHeight;
        /// <summary>
        /// Cell geometry in the Graphics object's units, assigned only in the constructor and read
        /// by GetRect and every draw method.
        /// </summary>
        double m_TopLeftXpos;
        double m_TopLeftYpos;
        double m_Width;
        double m_Height;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="topLeftXpos">矩形左上角x坐标</param>
        /// <param name="topLeftYpos">矩形左上角y坐标</param>
        /// <param name="width">矩形宽度（右侧x坐标 - 左上角x坐标）</param>
        /// <param name="height">矩形高度（下侧y坐标 - 左上角y坐标）</param>
        public CellForGraphics(double topLeftXpos, double topLeftYpos, double width, double height)
        {
            m_TopLeftXpos = topLeftXpos;
            m_TopLeftYpos = topLeftYpos;
            m_Width = width;
            m_Height = height;
            BorderItem = null;
            BackGroundColor = null;
            // -1 equals ALIGN_UNDEFINED; DrawText treats an undefined alignment like left/top.
            VerticalAlignment = -1; 
            HorizontalAlignment = -1; 
        }

        /// <summary>
        /// 打印写实第1次打印时差检测用、取得单元格矩形框信息
        /// </summary>
        /// <returns>矩形框信息</returns>
        public RectangleF GetRect()
        {
            // Converts the stored double geometry to float for GDI+; for example, a cell built as
            // (10, 20, 100, 30) gives a RectangleF at (10, 20) of size 100x30.
            RectangleF ret = new RectangleF((float)m_TopLeftXpos, (float)m_TopLeftYpos, (float)m_Width, (float)m_Height);
            return ret;
        }

        /// <summary>
        /// 绘制边框
        /// </summary>
        /// <param name="gfx">绘制用的Graphics对象</param>
        public void DrawBorder(Graphics gfx)
        {
            #region 参数检查
            // A null Graphics trips the assert in debug builds and is otherwise ignored.
            if (gfx == null)
            {
                Debug.Assert(false);
                return;
            }

            // Without a BorderItem no edge is drawn at all.
            if (BorderItem == null)
            {
                return;
            }
            #endregion

            Pen pen = null;
            Pen penL = null;
            Pen penR = null;
            Pen penT = null;
            Pen penB = null;
            // All four edges use a 0.5-wide solid pen, which centers each line on the cell edge.
            double lineWidth = 0.5;

            // Default black pen, shared by every enabled side that has no color array of its own.
            pen = new Pen(Color.Black, (float)lineWidth);
            pen.DashStyle = DashStyle.Solid;

                                                                    //左侧边框绘制
            if (true == BorderItem.BEnableBorderLeft)
            {
                penL = pen;
                if (null != BorderItem.BorderColorLeft)
                {
                    penL = new Pen(Color.FromArgb(BorderItem.BorderColorLeft[0], BorderItem.BorderColorLeft[1], BorderItem.BorderColorLeft[2], BorderItem.BorderColorLeft[3]), (float)lineWidth);
                    penL.DashStyle = DashStyle.Solid;
                }
                // Left edge runs from the top-left corner straight down by the cell height; for a
                // cell at (10, 20) of size 100x30 that is (10, 20) to (10, 50).
                gfx.DrawLine(penL, (float)m_TopLeftXpos, (float)m_TopLeftYpos, (float)m_TopLeftXpos, (float)(m_TopLeftYpos + m_Height));
            }

                                                                    //右侧边框绘制
            if (true == BorderItem.BEnableBorderRight)
            {
                penR = pen;
                if (null != BorderItem.BorderColorRight)
                {
                    penR = new Pen(Color.FromArgb(BorderItem.BorderColorRight[0], BorderItem.BorderColorRight[1], BorderItem.BorderColorRight[2], BorderItem.BorderColorRight[3]), (float)lineWidth);
                    penR.DashStyle = DashStyle.Solid;
                }
                // Right edge sits at x + width; in the same example, (110, 20) to (110, 50).
                gfx.DrawLine(penR, (float)(m_TopLeftXpos + m_Width), (float)m_TopLeftYpos, (float)(m_TopLeftXpos + m_Width), (float)(m_TopLeftYpos + m_Height));
            }    

                                                                    //上侧边框绘制
            if (true == BorderItem.BEnableBorderTop)
            {
                penT = pen;
                if (null != BorderItem.BorderColorTop)
                {
                    penT = new Pen(Color.FromArgb(BorderItem.BorderColorTop[0], BorderItem.BorderColorTop[1], BorderItem.BorderColorTop[2], BorderItem.BorderColorTop[3]), (float)lineWidth);
                    penT.DashStyle = DashStyle.Solid;
                }
                // Top edge runs along y from x to x + width.
                gfx.DrawLine(penT, (float)m_TopLeftXpos, (float)m_TopLeftYpos, (float)(m_TopLeftXpos + m_Width), (float)m_TopLeftYpos);
            }

                                                                    //下侧边框绘制
            if (true == BorderItem.BEnableBorderBottom)
            {
                penB = pen;
                if (null != BorderItem.BorderColorBottom)
                {
                    penB = new Pen(Color.FromArgb(BorderItem.BorderColorBottom[0], BorderItem.BorderColorBottom[1], BorderItem.BorderColorBottom[2], BorderItem.BorderColorBottom[3]), (float)lineWidth);
                    penB.DashStyle = DashStyle.Solid;
                }
                // Bottom edge runs along y + height; in the example, (10, 50) to (110, 50).
                gfx.DrawLine(penB, (float)m_TopLeftXpos, (float)(m_TopLeftYpos + m_Height), (float)(m_TopLeftXpos + m_Width), (float)(m_TopLeftYpos + m_Height));
            }    
        }

        /// <summary>
        /// 绘制单元格里的文本
        /// </summary>
        /// <param name="gfx">绘制用的Graphics对象</param>
        public void DrawText(Graphics gfx, double newRecWidth)
        {
            // Blank, whitespace-only or null text exits before the Graphics check, so nothing is
            // drawn and no assert fires.
            if (string.IsNullOrWhiteSpace(CellText))
            {
                return;
            }

            #region 参数检查
            if (gfx == null)
            {
                Debug.Assert(false);
                return;
            }
            #endregion

            StringFormat strFormat = null;
            List<string> sliceStrList = null;
            string sliceStr = null;
            strFormat = StringFormat.GenericTypographic;                //指定分配给格式化矩形中的文本的对齐方式
                        // NoWrap keeps the text on one line, and NoClip lets it run past the
                        // layout rectangle instead of being cut off.
                        strFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
                        strFormat.LineAlignment = StringAlignment.Near;
                        strFormat.Alignment = StringAlignment.Near;
                        // Left/top keeps the Near/Near defaults set above. Only the nine pairs of
                        // LEFT/CENTER/RIGHT with TOP/MIDDLE/BOTTOM change the format; any other
                        // value, such as JUSTIFIED, BASELINE or undefined, also stays left/top.
                        if (HorizontalAlignment == ALIGN_LEFT && VerticalAlignment == ALIGN_TOP) ;
                        else if (HorizontalAlignment == ALIGN_CENTER && VerticalAlignment == ALIGN_TOP)
                        {
                                strFormat.LineAlignment = StringAlignment.Near;          //上下方向方面设置文本对齐方式为上端对齐
                                strFormat.Alignment = StringAlignment.Center;          //左右方向方面设置文本对齐方式为中心对齐
                        }
                        else if (HorizontalAlignment == ALIGN_RIGHT && VerticalAlignment == ALIGN_TOP)
                        {
                            strFormat.LineAlignment = StringAlignment.Near;          //上下方向方面设置文本对齐方式为上端对齐
                            strFormat.Alignment = StringAlignment.Far;          //左右方向方面设置文本对齐方式为向右边对齐
                        }
                        else if (HorizontalAlignment == ALIGN_LEFT && VerticalAlignment == ALIGN_MIDDLE)
                        {
                            strFormat.LineAlignment = StringAlignment.Center;       //上下方向方面设置文本对齐方式为中心对齐  
                            strFormat.Alignment = StringAlignment.Near;          //左右方向方面设置文本对齐方式为向左边对齐
                        }
                        else if (HorizontalAlignment == ALIGN_CENTER && VerticalAlignment == ALIGN_MIDDLE)
                        {
                            strFormat.LineAlignment = StringAlignment.Center;       //上下方向方面设置文本对齐方式为中心对齐
                            strFormat.Alignment = StringAlignment.Center;       //左右方向方面设置文本对齐方式为中心对齐
                        }
                        else if (HorizontalAlignment == ALIGN_RIGHT && VerticalAlignment == ALIGN_MIDDLE)
                        {
                            strFormat.LineAlignment = StringAlignment.Center;        //上下方向方面设置文本对齐方式为中心对齐
                            strFormat.Alignment = StringAlignment.Far;          //左右方向方面设置文本对齐方式为向右边对齐
                        }
                        else if (HorizontalAlignment == ALIGN_LEFT && VerticalAlignment == ALIGN_BOTTOM)
                        {
                            strFormat.LineAlignment = StringAlignment.Far;           //上下方向方面设置文本对齐方式为下端对齐
                            strFormat.Alignment = StringAlignment.Near;          //左右方向方面设置文本对齐方式为向左边对齐
                        }
                        else if (HorizontalAlignment == ALIGN_CENTER && VerticalAlignment == ALIGN_BOTTOM)
                        {
                            strFormat.LineAlignment = StringAlignment.Far;           //上下方向方面设置文本对齐方式为下端对齐
                            strFormat.Alignment = StringAlignment.Center;        //左右方向方面设置文本对齐方式为中心对齐
                        }
                        else if (HorizontalAlignment == ALIGN_RIGHT && VerticalAlignment == ALIGN_BOTTOM)
                        {
                            strFormat.LineAlignment = StringAlignment.Far;           //上下方向方面设置文本对齐方式为下端对齐
                            strFormat.Alignment = StringAlignment.Far;          //左右方向方面设置文本对齐方式为向右边对齐
                        }

            // Text is black unless CellFontColor supplies an alpha, red, green, blue array.
            Brush brush = new SolidBrush(Color.Black);
            if (null != CellFontColor)
            {
                brush = new SolidBrush(Color.FromArgb(CellFontColor[0], CellFontColor[1], CellFontColor[2], CellFontColor[3]));
            }
            double trakFix = 1.0;

            // The layout rectangle is shrunk by trakFix on every side; a cell at (10, 20) of size
            // 100x30 lays text out in (11, 21) of size 98x28.
            RectangleF recF = new RectangleF((float)(m_TopLeftXpos + trakFix), (float)(m_TopLeftYpos + trakFix), (float)(m_Width - 2.0 * trakFix), (float)(m_Height - 2.0 * trakFix));
            // Wrapped text is drawn line by line through MutiTextGraphics. This path never aligns
            // to the bottom or to the right.
            if (true == IsAutoWrap)
            {
                MutiTextGraphics text = new MutiTextGraphics(gfx);               
                // Bottom alignment (Far) becomes top; top and middle are kept.
                if(strFormat.LineAlignment != StringAlignment.Near && strFormat.LineAlignment != StringAlignment.Center)
                    strFormat.LineAlignment = StringAlignment.Near;
                // Horizontal alignment is always forced to left here, whatever HorizontalAlignment
                // requested.
                strFormat.Alignment = StringAlignment.Near;
                text.DrawString(CellText, CellFont, brush, recF, strFormat);
            }
            else if (newRecWidth > 0)
            {
                // With a positive width, SplitStringAutoWrap breaks the text into pieces that fit
                // that width, and only one line is drawn from them.
                sliceStrList = MutiTextGraphics.SplitStringAutoWrap(CellText, gfx, CellFont, newRecWidth);

                sliceStr = CellText;
                // If splitting returns null, the whole CellText is drawn unchanged.
                if (null != sliceStrList)
                {
                    // Draws the first piece plus at most three characters of the second. For
                    // example, pieces "abcdef" and "ghij" give "abcdefghi", and a second piece
                    // "gh" gives "abcdefgh".
                    sliceStr = sliceStrList[0];
                    if (sliceStrList.Count > 1)
                    {
                        var tempLength = sliceStrList[1].Length < 3 ? sliceStrList[1].Length : 3;
                        sliceStr = sliceStr + sliceStrList[1].Substring(0, tempLength);
                    }
                }
                gfx.DrawString(sliceStr, CellFont, brush, recF , strFormat);
            }  
            else
            {
                // With no wrap flag and no positive width, the whole text is drawn on one line in
                // the inset rectangle.
                gfx.DrawString(CellText, CellFont, brush, recF , strFormat);
            }
        }

        /// <summary>
        /// 绘制单元格背景
        /// </summary>
        /// <param name="gfx">绘制用的Graphics对象</param>
        public void DrawBackGround(Graphics gfx)
        {
            #region 参数检查
            if (gfx == null)
            {
                Debug.Assert(false);
                return;
            }

            // A null BackGroundColor means no fill.
            if (BackGroundColor == null)
            {
                return;
            }
            #endregion

            Brush brush = null;
            // Skips the fill when red, green and blue are all 255 (white), whatever the alpha. For
            // example, {255, 255, 255, 255} draws nothing, while {128, 255, 255, 0} fills the cell
            // with half-transparent yellow.
            if (BackGroundColor[1] != 255 || BackGroundColor[2] != 255 || BackGroundColor[3] != 255)
            {
                brush = new SolidBrush(Color.FromArgb(BackGroundColor[0], BackGroundColor[1], BackGroundColor[2], BackGroundColor[3]));
                // Covers the full cell rectangle, so drawing the background after text or borders
                // would paint over them.
                gfx.FillRectangle(brush, (float)m_TopLeftXpos, (float)m_TopLeftYpos, (float)m_Width, (float)m_Height);
            }
        }

        /// <summary>
        /// 绘制单元格里的图像
        /// </summary>
        /// <param name="gfx">绘制用的Graphics对象</param>
        public void DrawImage(Graphics gfx)
        {
            // No image means nothing to draw, checked before the Graphics argument.
            if (null == CellImage)
            {
                return;
            }

            #region 参数检查
            if (gfx == null)
            {
                Debug.Assert(false);
                return;
            }
            #endregion

            InterpolationMode inpt = InterpolationMode.Invalid;
            bool useInterpolation = true;       //读图像时使用像素点数采样，放大时使图片更清晰; PDF输入时不要打开
            if (false == useInterpolation)
            {
                inpt = gfx.InterpolationMode;
                gfx.InterpolationMode = InterpolationMode.NearestNeighbor;
            }

            double trakFix = 1.0;
            // The image rectangle starts one unit inside the top-left corner, and its size comes
            // from ImageWidth and ImageHeight minus two, not from the cell size. An image of 50x40
            // is drawn at (x+1, y+1) with size 48x38.
            RectangleF rect = new RectangleF((float)(m_TopLeftXpos + trakFix), (float)(m_TopLeftYpos + trakFix), (float)((float)ImageWidth - 2.0 * trakFix), (float)((float)ImageHeight - 2.0 * trakFix));
            gfx.DrawImage(CellImage, rect);

            if (false == useInterpolation)
            {
                gfx.InterpolationMode = inpt;
            }
        }

        /// <summary>
        /// 打印写实用单元格范围覆盖
        /// </summary>
        /// <param name="gfx">绘制用的Graphics对象</param>
        public void CoverCell(Graphics gfx)
        {
            #region 参数检查
            if (gfx == null)
            {
                Debug.Assert(false);
                return;
            }
            #endregion

            int r = 255;
            int g = 255;
            int b = 255;
            int alpha = 255;
            // Without a background color the cover is opaque white; otherwise it uses the array as
            // alpha, red, green, blue.
            if (null != BackGroundColor)
            {
                alpha = BackGroundColor[0];
                r = BackGroundColor[1];
                g = BackGroundColor[2];
                b = BackGroundColor[3];
            }

            Brush brush = new SolidBrush(Color.FromArgb(alpha, r, g, b));
            // Fills only the interior inset one unit on each side, so the 0.5-wide border lines on
            // the cell edge stay visible while text and images inside are painted over.
            gfx.FillRectangle(brush, (float)(m_TopLeftXpos + 1.0), (float)(m_TopLeftYpos + 1.0), (float)(m_Width - 2.0), (float)(m_Height - 2.0));
        }
    }
}
