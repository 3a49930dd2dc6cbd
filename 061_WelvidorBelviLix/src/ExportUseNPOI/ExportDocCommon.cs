/*
 * Builds Word documents with NPOI. A document is started empty or from a template, then filled by
 * appending paragraphs and tables, replacing placeholder text with text or pictures, cutting a
 * span of the body, or copying another file's text in. Placeholder replacement walks every
 * paragraph AllParagraphs finds, including those in nested tables, headers and footers. Every
 * operation checks the shared document first, so calls must come after CreateNewDocument or
 * OpenTemplateFileNoDoc.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using NPOI.XWPF.UserModel;

namespace ExportUseNPOI
{
    /// <summary>
    /// The .docx back end of Welvidor.DocExport: one document open at a time, shared by every caller,
    /// edited in memory with NPOI's XWPF and written out by SaveDocumentToPathNoDoc. Each call answers
    /// whether it did its work; an error answers false.
    /// </summary>
    public static class ExportDocCommon
    {
        /// <summary>
        /// Pictures wider than this (6 inches, in EMU) are shrunk to it, keeping their proportions.
        /// </summary>
        private const int MaxPictureWidthEmu = 6 * 914400;
        /// <summary>
        /// 914400 EMU per inch divided by 96 pixels per inch gives 9525 EMU per pixel.
        /// </summary>
        private const int EmuPerPixel = 9525;

        /// <summary>
        /// Null until a document is created or a template opens. A template that fails to open
        /// leaves the previous document in place, because the assignment never runs.
        /// </summary>
        private static XWPFDocument s_document;

        public static bool CreateNewDocument()
        {
            // Any document already open is dropped unsaved.
            s_document = new XWPFDocument();
            return true;
        }

        public static bool OpenTemplateFileNoDoc(string strTempFile)
        {
            try
            {
                using (FileStream stream = File.OpenRead(strTempFile))
                    s_document = new XWPFDocument(stream);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool SaveDocumentToPathNoDoc(string strSavePath)
        {
            if (s_document == null)
                return false;
            try
            {
                // FileMode.Create overwrites an existing file. The document stays open afterwards,
                // so it can be edited and saved again.
                using (FileStream stream = new FileStream(strSavePath, FileMode.Create, FileAccess.Write))
                    s_document.Write(stream);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces each key by its value wherever it stands: body, tables, headers and footers.
        /// </summary>
        public static bool ChangeTextForAll(Dictionary<string, string> datas)
        {
            if (s_document == null || datas == null)
                return false;
            foreach (XWPFParagraph paragraph in AllParagraphs())
            {
                // Keys are applied in the dictionary's enumeration order to the text as already
                // changed, so a value containing a later key is replaced again: with A→B then B→C,
                // "A" ends as "C". The call answers true even when no key matched.
                foreach (var pair in datas)
                {
                    if (paragraph.Text.Contains(pair.Key))
                        paragraph.ReplaceText(pair.Key, pair.Value ?? "");
                }
            }
            return true;
        }

        /// <summary>
        /// Keys are placeholder texts, values picture files: the placeholder gives way to the picture.
        /// </summary>
        public static bool ChangePictureForAll(Dictionary<string, string> dataPic)
        {
            if (s_document == null || dataPic == null)
                return false;
            try
            {
                // ToDictionary reads every picture file before any paragraph changes, so a missing
                // file answers false with the document untouched.
                return ReplaceByPictures(dataPic.ToDictionary(pair => pair.Key, pair => File.ReadAllBytes(pair.Value)));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool ChangePictureBytesForAll(Dictionary<string, List<byte>> dataPic)
        {
            if (s_document == null || dataPic == null)
                return false;
            return ReplaceByPictures(dataPic.ToDictionary(pair => pair.Key, pair => pair.Value.ToArray()));
        }

        public static bool AddTextCenter(string strContent)
        {
            return AddText(strContent, ParagraphAlignment.CENTER);
        }

        public static bool AddTextLeft(string strContent)
        {
            return AddText(strContent, ParagraphAlignment.LEFT);
        }

        /// <summary>
        /// Appends the title as a centred paragraph, then a table with one row per list.
        /// </summary>
        public static bool AddTable(string strTitle, List<List<string>> lstTable)
        {
            if (s_document == null || lstTable == null || lstTable.Count == 0)
                return false;
            if (string.IsNullOrEmpty(strTitle) == false)
                AddText(strTitle, ParagraphAlignment.CENTER);
            // lstTable is known non-empty here, so Max has rows to read. Rows of 2, 3 and 1 cells
            // give a 3-column table whose shorter rows leave their last cells blank; if every row
            // is empty, the table still gets one column.
            int columns = lstTable.Max(row => row.Count);
            XWPFTable table = s_document.CreateTable(lstTable.Count, Math.Max(columns, 1));
            for (int i = 0; i < lstTable.Count; i++)
            {
                for (int j = 0; j < lstTable[i].Count; j++)
                    table.GetRow(i).GetCell(j).SetText(lstTable[i][j] ?? "");
            }
            return true;
        }

        /// <summary>
        /// Removes the body from the paragraph holding strBegin to the one holding strEnd, both
        /// included. False when either is not found.
        /// </summary>
        public static bool DeleteAllTextBetweenTwoStrings(string strBegin, string strEnd)
        {
            if (s_document == null)
                return false;
            IList<IBodyElement> elements = s_document.BodyElements;
            int begin = -1, end = -1;
            // begin is the first paragraph holding strBegin, and the loop stops once end is set.
            // Tables between the two are never matched, but they fall inside the removed span.
            for (int i = 0; i < elements.Count && end < 0; i++)
            {
                XWPFParagraph paragraph = elements[i] as XWPFParagraph;
                if (paragraph == null)
                    continue;
                if (begin < 0 && paragraph.Text.Contains(strBegin))
                    begin = i;
                // The end may share the begin paragraph only if strEnd first appears after
                // strBegin's first occurrence there. With "##" as both markers, IndexOf gives
                // equal positions, so the span runs from the first paragraph with "##" to the next
                // one that has it.
                if (begin >= 0 && paragraph.Text.Contains(strEnd) && (i > begin || paragraph.Text.IndexOf(strEnd) > paragraph.Text.IndexOf(strBegin)))
                    end = i;
            }
            if (begin < 0 || end < 0)
                return false;
            // Removing from the last index down keeps the lower indices valid as elements go.
            for (int i = end; i >= begin; i--)
                s_document.RemoveBodyElement(i);
            return true;
        }

        /// <summary>
        /// Appends the text of another .docx: its paragraphs (alignment, bold, italic, size kept) and
        /// its tables' cell texts.
        /// </summary>
        public static bool AddAnotherDocReplaceText(string strAnotherFile)
        {
            if (s_document == null)
                return false;
            try
            {
                XWPFDocument another;
                using (FileStream stream = File.OpenRead(strAnotherFile))
                    another = new XWPFDocument(stream);
                foreach (IBodyElement element in another.BodyElements)
                {
                    if (element is XWPFParagraph source)
                    {
                        XWPFParagraph paragraph = s_document.CreateParagraph();
                        paragraph.Alignment = source.Alignment;
                        foreach (XWPFRun sourceRun in source.Runs)
                        {
                            XWPFRun run = paragraph.CreateRun();
                            run.SetText(sourceRun.ToString());
                            run.IsBold = sourceRun.IsBold;
                            run.IsItalic = sourceRun.IsItalic;
                            // Only a positive size is copied; otherwise the new run keeps the
                            // target's default.
                            if (sourceRun.FontSize > 0)
                                run.FontSize = sourceRun.FontSize;
                        }
                    }
                    else if (element is XWPFTable sourceTable)
                    {
                        // Only cell texts are copied, with no title paragraph. A source table
                        // without rows makes AddTable answer false, which is ignored here.
                        AddTable(null, sourceTable.Rows.Select(row => row.GetTableCells().Select(cell => cell.GetText()).ToList()).ToList());
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool AddText(string strContent, ParagraphAlignment alignment)
        {
            if (s_document == null)
                return false;
            XWPFParagraph paragraph = s_document.CreateParagraph();
            paragraph.Alignment = alignment;
            // A null text still adds an empty paragraph.
            paragraph.CreateRun().SetText(strContent ?? "");
            return true;
        }

        private static bool ReplaceByPictures(Dictionary<string, byte[]> pictures)
        {
            try
            {
                foreach (XWPFParagraph paragraph in AllParagraphs())
                {
                    foreach (var pair in pictures)
                    {
                        if (paragraph.Text.Contains(pair.Key) == false)
                            continue;
                        // The placeholder text is removed, and the picture goes into a new run
                        // that CreateRun adds at the end of the paragraph, not where the
                        // placeholder stood. A key found in several paragraphs gets the picture in
                        // each. A failure midway keeps the pictures already placed and answers
                        // false.
                        paragraph.ReplaceText(pair.Key, "");
                        AddPicture(paragraph.CreateRun(), pair.Value, pair.Key);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Any picture format System.Drawing reads goes in as PNG, at 96 dpi.
        /// </summary>
        private static void AddPicture(XWPFRun run, byte[] data, string name)
        {
            using (Image image = Image.FromStream(new MemoryStream(data)))
            using (MemoryStream png = new MemoryStream())
            {
                image.Save(png, ImageFormat.Png);
                // Rewinds the PNG so AddPicture reads it from its start.
                png.Position = 0;
                long width = (long)image.Width * EmuPerPixel;
                long height = (long)image.Height * EmuPerPixel;
                // The arithmetic uses long because height times the width limit overflows int. A
                // 1200 x 800 pixel image is 11,430,000 x 7,620,000 EMU; the width exceeds
                // 5,486,400, so the height becomes 7,620,000 x 5,486,400 / 11,430,000 = 3,657,600,
                // keeping the 3:2 ratio.
                if (width > MaxPictureWidthEmu)
                {
                    height = height * MaxPictureWidthEmu / width;
                    width = MaxPictureWidthEmu;
                }
                run.AddPicture(png, (int)PictureType.PNG, name + ".png", (int)width, (int)height);
            }
        }

        private static IEnumerable<XWPFParagraph> AllParagraphs()
        {
            // The order is body paragraphs, body tables, then each header and each footer with its
            // tables. ToList takes a snapshot, so the edits made while looping walk a fixed list.
            IEnumerable<XWPFParagraph> paragraphs = s_document.Paragraphs.Concat(s_document.Tables.SelectMany(TableParagraphs));
            foreach (XWPFHeader header in s_document.HeaderList)
                paragraphs = paragraphs.Concat(header.Paragraphs).Concat(header.Tables.SelectMany(TableParagraphs));
            foreach (XWPFFooter footer in s_document.FooterList)
                paragraphs = paragraphs.Concat(footer.Paragraphs).Concat(footer.Tables.SelectMany(TableParagraphs));
            return paragraphs.ToList();
        }

        private static IEnumerable<XWPFParagraph> TableParagraphs(XWPFTable table)
        {
            // Recurses into tables nested in cells, at any depth.
            return table.Rows.SelectMany(row => row.GetTableCells())
                .SelectMany(cell => cell.Paragraphs.Concat(cell.Tables.SelectMany(TableParagraphs)));
        }
    }
}
