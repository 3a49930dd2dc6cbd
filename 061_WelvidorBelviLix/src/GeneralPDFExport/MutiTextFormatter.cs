using System;
using System.Collections.Generic;
using PdfSharp.Drawing;

namespace Welvidor.BelviLix.GeneralPDFExport
{
    /// <summary>
    /// Multi-line text for PDF cells, the XGraphics twin of MutiTextGraphics: hard breaks and
    /// automatic wrapping at the layout width, left-aligned, vertically at the top or centred. Lines
    /// that do not fit the box height are not drawn.
    /// </summary>
    internal class MutiTextFormatter
    {
        private XGraphics m_gfx;
        private XFont m_font;
        private double m_lineSpace;
        private double m_cyAscent;
        private double m_cyDescent;
        private XRect m_layoutRectangle;
        private List<Block> m_blocks;

        public MutiTextFormatter(XGraphics gfx)
        {
            if (gfx == null)
                throw new ArgumentNullException("gfx");
            m_gfx = gfx;
            m_blocks = new List<Block>();
        }

        public void DrawString(string text, XFont font, XBrush brush, XRect layoutRectangle, XStringFormat format)
        {
            if (text == null)
                throw new ArgumentNullException("text");
            if (font == null)
                throw new ArgumentNullException("font");
            if (brush == null)
                throw new ArgumentNullException("brush");
            if (format.Alignment != XStringAlignment.Near
                || (format.LineAlignment != XLineAlignment.Near && format.LineAlignment != XLineAlignment.Center))
                throw new ArgumentException("Only TopLeft alignment is currently implemented.");

            m_font = font;
            m_layoutRectangle = layoutRectangle;
            m_lineSpace = font.GetHeight();
            m_cyAscent = m_lineSpace * font.CellAscent / font.CellSpace;
            m_cyDescent = m_lineSpace * font.CellDescent / font.CellSpace;
            if (text.Length == 0)
                return;

            CreateBlocks(text);
            CreateLayout();

            double marginy = layoutRectangle.Y;
            if (format.LineAlignment == XLineAlignment.Center && m_blocks.Count > 0)
            {
                // Only text blocks placed by the layout count; a Stop block and line ends are skipped.
                double textHeight = 0;
                foreach (Block block in m_blocks)
                {
                    if (block.Stop)
                        break;
                    if (block.Type != BlockType.EndOfLine)
                        textHeight = block.Location.Y + m_lineSpace;
                }
                if (layoutRectangle.Height > textHeight)
                    marginy += (layoutRectangle.Height - textHeight) / 2;
            }

            foreach (Block block in m_blocks)
            {
                if (block.Stop)
                    break;
                if (block.Type == BlockType.EndOfLine)
                    continue;
                // DrawString at a point places the base line there, so the line's ascent is added.
                m_gfx.DrawString(block.Text, font, brush, layoutRectangle.X + block.Location.X, marginy + block.Location.Y + m_cyAscent);
            }
        }

        /// <summary>
        /// Splits the text at CR, LF or CRLF, and each line into pieces no wider than the layout.
        /// </summary>
        private void CreateBlocks(string text)
        {
            m_blocks.Clear();
            string[] lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i].Length > 0)
                {
                    foreach (string piece in SplitStringAutoWrap(lines[i], m_gfx, m_font, m_layoutRectangle.Width))
                        m_blocks.Add(new Block(piece, BlockType.Text, m_gfx.MeasureString(piece, m_font).Width));
                }
                if (i < lines.Length - 1)
                    m_blocks.Add(new Block(BlockType.EndOfLine));
            }
        }

        /// <summary>
        /// One wrapped piece a line; the first piece that starts below the usable height stops the drawing.
        /// </summary>
        private void CreateLayout()
        {
            double maxHeight = m_layoutRectangle.Height - m_cyAscent - m_cyDescent;
            double cury = 0;
            bool lineStarted = false;
            foreach (Block block in m_blocks)
            {
                if (block.Type == BlockType.EndOfLine)
                {
                    cury += m_lineSpace;
                    lineStarted = false;
                    continue;
                }
                if (lineStarted)
                {
                    cury += m_lineSpace;
                    if (cury > maxHeight)
                    {
                        block.Stop = true;
                        break;
                    }
                }
                block.Location = new XPoint(0, cury);
                lineStarted = true;
            }
        }

        /// <summary>
        /// Cuts the text into pieces no wider than recWidth; a single character wider than that
        /// still makes a piece of its own.
        /// </summary>
        public static List<string> SplitStringAutoWrap(string text, XGraphics gfx, XFont font, double recWidth)
        {
            List<string> list = new List<string>();
            int start = 0;
            while (start < text.Length)
            {
                int length = 1;
                while (start + length < text.Length
                    && gfx.MeasureString(text.Substring(start, length + 1), font).Width <= recWidth)
                    length++;
                list.Add(text.Substring(start, length));
                start += length;
            }
            return list;
        }
    }
}
