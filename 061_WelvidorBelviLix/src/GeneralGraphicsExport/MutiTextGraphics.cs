/*
 * Draws multi-line text into a rectangle, wrapping it to the rectangle's width and cutting it off
 * at its height. DrawString stores the text, font and rectangle, and the Font setter caches line
 * height, ascent, descent and the width of one space. CreateBlocks then splits the text at line
 * breaks into Text pieces that fit the width, with an EndOfLine block after each break.
 * CreateLayout places the pieces line by line, marks the first piece that would pass the bottom
 * with Stop, and calls AlignLine to shift each finished line horizontally. DrawString finally
 * draws every placed piece, offset by the rectangle's origin and, optionally, centred vertically.
 * All steps share m_blocks and the cached metrics, so Font and LayoutRectangle must be set before
 * CreateBlocks, and CreateBlocks must run before CreateLayout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Welvidor.BelviLix.GeneralGraphicsExport
{
    //
    // 複数行描画用
    //
    public class MutiTextGraphics
    {
        private string m_text;
        private Graphics m_gfx;
        private Font m_font;
        /// <summary>
        /// Font height on m_gfx, used as the vertical step between lines.
        /// </summary>
        private double m_lineSpace;     // 行の高さ
        /// <summary>
        /// Ascent and descent are set in the Font setter; CreateLayout subtracts both from the
        /// rectangle height to get the lowest top a line may have.
        /// </summary>
        private double m_cyAscent;
        private double m_cyDescent;
        /// <summary>
        /// Gap added after each placed block in CreateLayout and counted between blocks in
        /// AlignLine.
        /// </summary>
        private double m_spaceWidth;    // 半角空の幅
        private RectangleF m_layoutRectangle;
        /// <summary>
        /// Text and EndOfLine blocks in text order, rebuilt by each CreateBlocks call; Location is
        /// filled in by CreateLayout.
        /// </summary>
        private List<Block> m_blocks;
        /// <summary>
        /// Left makes AlignLine return without moving anything, so lines stay flush left unless
        /// another alignment is set.
        /// </summary>
        private ParagraphAlignment m_alignment = ParagraphAlignment.Left;

        // Creation
        public MutiTextGraphics(Graphics gfx)
        {
            m_gfx = gfx;
            m_blocks = new List<Block>();
        }
        
        // Properties
        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }
        //
        // Font
        //	the m_font 
        //
        public Font Font
        {
            get { return m_font; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("font");
                }
                m_font = value;
                // Ascent and descent scale the line height by the family's design-unit ratios. For
                // example, a line height of 20 with a cell ascent of 1854 and a line spacing of
                // 2355 gives an ascent of about 15.7.
                m_lineSpace = m_font.GetHeight(m_gfx);

                m_cyAscent = m_lineSpace * m_font.FontFamily.GetCellAscent(m_font.Style)
                    / m_font.FontFamily.GetLineSpacing(m_font.Style);
                m_cyDescent = m_lineSpace * m_font.FontFamily.GetCellDescent(m_font.Style)
                    / m_font.FontFamily.GetLineSpacing(m_font.Style);

                if (true)
                {
                    // 空白の幅を求める
                    SizeF tmp = m_gfx.MeasureString("x 爔", value);
                    m_spaceWidth = tmp.Width;
                    tmp = m_gfx.MeasureString("x爔", value);
                    m_spaceWidth = m_spaceWidth - tmp.Width;
                }

            }
        }
        public RectangleF LayoutRectangle
        {
            get { return m_layoutRectangle; }
            set { m_layoutRectangle = value; }
        }

        public ParagraphAlignment Alignment
        {
            get { return m_alignment; }
            set { m_alignment = value; }
        }

        public void DrawString(string text, Font font, Brush brush, RectangleF layoutRectangle, StringFormat format)
        {
            Block line = null;

            if (text == null)
            {
                throw new ArgumentNullException("text");
            }
            if (font == null)
            {
                throw new ArgumentNullException("font");
            }

            if (brush == null)
            {
                throw new ArgumentNullException("brush");
            }

            // Horizontal alignment must be Near, and vertical alignment Near or Center; any other
            // combination is rejected before anything is stored.
            if (format.Alignment != StringAlignment.Near
                || (format.LineAlignment != StringAlignment.Near && format.LineAlignment != StringAlignment.Center))
            {
                throw new ArgumentException("Only TopLeft alignment is currently implemented.");
            }

            //
            // 最初の初ついでに、フォント計量値をここで計算しておく。実際の表示は高速。
            this.Text = text;
            // Setting Font here also refreshes the cached metrics that CreateBlocks and
            // CreateLayout use.
            this.Font = font;
            this.LayoutRectangle = layoutRectangle;

            // Empty text still replaces the stored text, font and rectangle, but nothing is laid
            // out or drawn.
            if (text.Length == 0)
                return;


            this.CreateBlocks();
            this.CreateLayout();

            double marginx = layoutRectangle.Location.X;
            double marginy = layoutRectangle.Location.Y;


            if (format.LineAlignment == StringAlignment.Center)
            {
                double tmpY = 0;
                // tmpY ends as the bottom of the last positioned text block (its top plus one line
                // height). EndOfLine blocks carry no position, so they are skipped.
                if (m_blocks.Count > 0)
                {
                    // Only text blocks positioned by layout count; Stop blocks and line ends are
                    // skipped.
                    for (int k = 0; k < m_blocks.Count; k++)
                    {
                        if (m_blocks[k].Stop)
                            break;
                        if (m_blocks[k].Type != BlockType.EndOfLine)
                            tmpY = m_blocks[k].Location.Y + this.m_lineSpace;
                    }
                }

                // Only text shorter than the rectangle is centred. With height 100 and two lines
                // of 20, tmpY is 40 and the top margin becomes Y + 30; taller text stays
                // top-aligned.
                if (layoutRectangle.Height > tmpY)
                {
                    marginy = layoutRectangle.Location.Y + (layoutRectangle.Height - tmpY) / 2; // 描画の空きを見て余白を上のほうに持ってくる。
                }
            }

            for (int i = 0; i < m_blocks.Count; i++)
            {
                line = m_blocks[i];
                // Blocks from the Stop block onward were never positioned by CreateLayout, so
                // drawing ends there.
                if (line.Stop)
                    break;

                if (line.Type == BlockType.EndOfLine)
                    continue;

                // Block positions are whole numbers because Location is a Point, so fractional
                // layout positions have already been truncated.
                m_gfx.DrawString(line.Text, font, brush, (float)(marginx + line.Location.X), (float)(marginy + line.Location.Y));
            }
        }

        public void DrawString(string text, Font font, Brush brush, RectangleF layoutRectangle)
        {
            StringFormat format = null;

            format = new StringFormat();
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Near;

            this.DrawString(text, font, brush, layoutRectangle, format);
        }

        //
        // CreateBlocks
        //	try to make blocks 
        //
        public void CreateBlocks()
        {
            int i;
            int length;
            char c;
            int startIndex;
            int textLength;
            string partialString = null;
            List<string> vr = null;

            // Earlier blocks are discarded, so each call lays out only the current Text.
            this.m_blocks.Clear();


            length = this.Text.Length;
            startIndex = 0;
            textLength = 0;
            for (i = 0; i < length; i++)
            {
                c = this.Text[i];
                // A "\r\n" pair is consumed as one break by skipping the '\n', and a lone '\r'
                // counts as a break too. In "ab\r\ncd", "ab" is emitted at index 2, startIndex
                // moves to 4, and "cd" is handled after the loop.
                if (c == '\r') // 0x0d
                {
                    if (i < length - 1 && this.Text[i + 1] == '\n')
                    {
                        i++;
                    }
                    c = '\n';
                }

                if (c == '\n') // 0x0a
                {
                    // An empty line adds no Text block, only its EndOfLine, so consecutive breaks
                    // leave consecutive EndOfLine blocks.
                    if (textLength > 0)
                    {
                        partialString = this.Text.Substring(startIndex, textLength);
                        vr = MutiTextGraphics.SplitStringAutoWrap(partialString, this.m_gfx, this.m_font, this.m_layoutRectangle.Width);
                        foreach (var str in vr)
                        {
                            SizeF tmp = this.m_gfx.MeasureString(str, this.m_font);
                            // Each wrapped piece becomes its own block, measured once here so
                            // layout needs no further measuring.
                            m_blocks.Add(new Block(str, BlockType.Text, tmp.Width));
                        }
                    }
                    startIndex = i + 1;
                    textLength = 0;
                    m_blocks.Add(new Block(BlockType.EndOfLine));
                }
                else
                {
                    textLength++;
                }
            }

            // Text after the last break gets no trailing EndOfLine; CreateLayout aligns that last
            // line after its loop.
            if (textLength > 0)
            {
                partialString = this.Text.Substring(startIndex, textLength);
                vr = MutiTextGraphics.SplitStringAutoWrap(partialString, this.m_gfx, this.m_font, this.m_layoutRectangle.Width);

                foreach (var str in vr)
                {
                    SizeF tmp = this.m_gfx.MeasureString(str, this.m_font);
                    m_blocks.Add(new Block(str, BlockType.Text, tmp.Width));
                }

            }


        }

        //
        // CreateLayout
        //	
        public void CreateLayout()
        {
            int i;
            double maxWidth;
            double maxHeight;
            double curx, cury;
            int startIndex;

            Block block = null;


            maxWidth = m_layoutRectangle.Width;
            // A line whose top passes maxHeight would not fit. For height 50 and ascent plus
            // descent of 18, maxHeight is 32, so with a line height of 20 the lines at 0 and 20
            // fit and the one at 40 does not.
            maxHeight = m_layoutRectangle.Height - m_cyAscent - m_cyDescent;

            //
            // layout blocks
            // 
            startIndex = 0;
            curx = 0;
            cury = 0;
            int blockCount = m_blocks.Count;
            for (i = 0; i < blockCount; i++)
            {
                block = m_blocks[i];
                if (block.Type == BlockType.EndOfLine)
                {
                    // With Justify, the first block of a line that ends at a break is switched to
                    // Left, so AlignLine leaves the last line of a paragraph unstretched.
                    if (this.Alignment == ParagraphAlignment.Justify)
                    {
                        this.m_blocks[startIndex].Alignment = ParagraphAlignment.Left; // 現状、「DecreDistance」だけは微妙にずれるので、Justifyは措定力化しておく。
                    }
                    // When the break comes straight after another break, i - 1 is below
                    // startIndex, so AlignLine sees zero blocks and returns.
                    this.AlignLine(startIndex, i - 1, maxWidth);

                    startIndex = i + 1;
                    curx = 0;
                    cury = cury + m_lineSpace;
                    continue;
                }

                

                double x_temp = block.Width;
                // The curx == 0 case places a block wider than the whole width alone at the start
                // of a line, so it is not pushed to another line.
                if (curx + x_temp <= maxWidth || curx == 0)
                {
                    if (block.Type != BlockType.EndOfLine)
                    {
                        block.Location = new Point((int)curx, (int)cury);
                        curx = curx + (x_temp + this.m_spaceWidth);
                        continue;
                    }
                }

                // 横幅指定_同一行では、前行をアライメントしていく
                this.AlignLine(startIndex, i - 1, maxWidth);
                startIndex = i;
                cury = cury + m_lineSpace;
                // Stop marks the first block whose new line would start below maxHeight; it and
                // every later block are left unpositioned and undrawn.
                if (cury > maxHeight)
                {
                    block.Stop = true;  // ここから先は非表示(Rendering)
                    break;
                }

                block.Location = new Point(0, (int)cury);
                curx = x_temp + this.m_spaceWidth;
            }


            // The last line is aligned after the loop because no EndOfLine follows it; with
            // Justify it keeps its left position.
            if (startIndex < blockCount)
            {
                if (this.Alignment != ParagraphAlignment.Justify)
                {
                    // 最後の行をアライメントする
                    this.AlignLine(startIndex, blockCount - 1, maxWidth);
                }
            }
        }



        /// <summary>
        /// Splits text into exactly n pieces, where n is the total width divided by recWidth, plus
        /// one. For a width of 250 and recWidth of 100, n is 3; the final piece takes whatever
        /// characters remain, whatever its width.
        /// </summary>
        public static List<string> SplitStringAutoWrap(string text, Graphics gfx, Font font, double recWidth)
        {
            int haveDrawCharCount;
            int j, i;
            List<string> list = null;
            int n;
            string partialString = null;
            list = new List<string>();
            List<string> result;
            double mw;
            double stringWidth;
            int totalStringLength = text.Length;
            SizeF totalWidth = gfx.MeasureString(text, font);
            stringWidth = totalWidth.Width;
            n = (int)(stringWidth / recWidth) + 1;
            haveDrawCharCount = 0;
            j = 0;

            for (i = 0; i < n; i++)
            {
                if (n - i == 1)
                {
                    list.Add(text.Substring(haveDrawCharCount));
                    continue;
                }

                // Starts from an even share of the remaining characters, shrinks it while it is too
                // wide, then extends one character at a time while the piece still fits.
                j = haveDrawCharCount + (totalStringLength - haveDrawCharCount) / (n - i);
                while (j > haveDrawCharCount
                    && gfx.MeasureString(text.Substring(haveDrawCharCount, j - haveDrawCharCount + 1), font).Width > recWidth)
                {
                    j--;
                }

                while (true)
                {
                    partialString = text.Substring(haveDrawCharCount, j - haveDrawCharCount + 1);
                    SizeF strTmpWidth = gfx.MeasureString(partialString, font);
                    mw = strTmpWidth.Width;
                    // Growing stops at the first piece that is too wide, and j steps back one, so
                    // the piece kept is the longest that fits.
                    if (mw > recWidth)
                    {
                        j--;
                        break;
                    }

                    j++;
                }
                
                list.Add(text.Substring(haveDrawCharCount, j - haveDrawCharCount + 1));

                // The next piece starts right after the last character of this one.
                haveDrawCharCount = j + 1;
            }

            result = list;
            return result;
        }

        // StartIndex ～　EndIndexまでの部分文字列をアライメントをあわせていく。
        public void AlignLine(int firstIndex, int lastIndex, double layoutWidth)
        {
            double t;
            int i;
            int j;
            int num;
            double blockTotalWidth;
            int numBlock;
            Block block = null;
            Block block2 = null;
            Point loc;
            Size size;
            Point loc2;
            Size size2;
            // Alignment is read from the line's first block. CreateLayout sets it to Left to opt
            // that line out, and a Left m_alignment returns early for every line.
            ParagraphAlignment alignment = m_blocks[firstIndex].Alignment;

            if (this.m_alignment == ParagraphAlignment.Left || alignment == ParagraphAlignment.Left)
            {
                return;
            }

            // blocksの長さ
            numBlock = lastIndex - firstIndex + 1;

            // Zero blocks occur when lastIndex is firstIndex - 1, which happens for an empty line
            // or a line ended by a break with nothing on it.
            if (numBlock == 0)
            {
                // 上手くありえない
                return;
            }

            // 各blockの値
            blockTotalWidth = 0 - m_spaceWidth; // 最後には無理矢理空きを足してしまうので、初期値をこうしておく。
            for (i = firstIndex; i <= lastIndex; i++)
            {
                blockTotalWidth = blockTotalWidth + (m_blocks[i].Width + this.m_spaceWidth);
            }


            // レイアウトの幅と比較して余白を求める
            t = Math.Max(layoutWidth - blockTotalWidth, 0);



            if (m_alignment != ParagraphAlignment.Justify)
            {
                if (m_alignment == ParagraphAlignment.Center)
                {
                    t = t / 2;
                }


                for (i = firstIndex; i <= lastIndex; i += 1)
                {
                    block = m_blocks[i];
                    size = new Size((int)t, 0);
                    loc = block.Location + size;
                    block.Location = loc;
                }
            }
            else
            {
                // Justify spreads the slack over the gaps between blocks. With 3 blocks and a
                // slack of 20, each gap gets 10, so the blocks move by 0, 10 and 20 and the first
                // one stays in place.
                if (numBlock > 1)
                {
                    t = t / (numBlock - 1);
                }

                for (j = firstIndex + 1, num = 1; j <= lastIndex; j += 1, num++)
                {
                    block2 = m_blocks[j];
                    size2 = new Size((int)(t * num), 0);
                    loc2 = block2.Location + size2;
                    block2.Location = loc2;
                }
            }
        }


    }
}
