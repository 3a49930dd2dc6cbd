/*
 * Holds one layout unit for the graphics export: text, block type, width, a System.Drawing
 * location, alignment and a stop flag, with unset fields left at their defaults.
 */
using PdfSharp.Drawing;
using System;
using System.Drawing;

namespace Welvidor.BelviLix.GeneralGraphicsExport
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
        public Point Location;
        public ParagraphAlignment Alignment;
        public bool Stop;
    }
}
