/*
 * Holds one layout unit for the PDF export in PdfSharp terms, with an XPoint location and an
 * XParagraphAlignment. Either constructor leaves the other fields at their defaults, so Location
 * starts at the origin.
 */
using PdfSharp.Drawing;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Table;
using System;
using System.Drawing.Imaging;
using OfficeOpenXml.Style;

namespace Welvidor.BelviLix.GeneralPDFExport
{
    internal class Block
    {
        public Block(BlockType type)
        {
            Type = type;
        }
        public Block(string text, BlockType type, double width)
        {
            Text = text;
            Type = type;
            Width = width;
        }
        public string Text;
        public BlockType Type;
        public double Width;
        public XPoint Location;
        public PdfSharp.Drawing.
            Layout.XParagraphAlignment Alignment;
        public bool Stop;
    }
}
