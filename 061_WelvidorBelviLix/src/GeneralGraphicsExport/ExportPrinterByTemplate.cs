/*
 * Prints the pages of an Excel template filled with sheet component data on a printer the user
 * picks. Print builds a PrintDocument, hooks printDoc_PrintPage and shows a PrintDialog; after OK
 * the document raises PrintPage once per page. On the first page event an ExportGraphicsByTemplate
 * is created and initialized, then kept for later pages. Each event moves the origin past the
 * printer's unprintable margin, scales drawing from points to the printer's hundredths of an inch,
 * renders the current page and advances the 1-based page counter.
 */
using System;

using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using Welvidor.BelviLix.GeneralExcelExport;

namespace Welvidor.BelviLix.GeneralGraphicsExport
{
    // ExportPrinterByTemplateクラス	印刷物の作成のためにExcelTemplateを使用するPrinter用のクラス
    public class ExportPrinterByTemplate
    {
        /// <summary>
        /// Capability indices passed to Module1.GetDeviceCaps in printDoc_PrintPage; 112 and 113
        /// match the GDI PHYSICALOFFSETX and PHYSICALOFFSETY indices for the printable area's
        /// offset from the paper edge.
        /// </summary>
        int PHYSICALOFFSETX = 112;
        int PHYSICALOFFSETY = 113;
        //開く Printドキュメントオブジェクト（印刷時に使用）
        private PrintDocument printDocument;

        private string m_excelTemplate;
        private SheetComponent m_sheetComponent;
        /// <summary>
        /// Null until the first PrintPage event creates and initializes it; later page events reuse
        /// the same instance.
        /// </summary>
        private ExportGraphicsByTemplate m_exportGraphics;
        /// <summary>
        /// 1-based number of the next page to render, advanced after each rendered page and
        /// compared with GetPageCount to decide whether more pages follow.
        /// </summary>
        private int m_currentPage;

        private string m_defaultFileName;

        public ExportPrinterByTemplate(string excelTemplate, SheetComponent sheetComponentData)
        {
            m_excelTemplate = excelTemplate;
            m_sheetComponent = sheetComponentData;
            m_exportGraphics = null;
            m_currentPage = 1;
            m_defaultFileName = null;
        }

        public void Print()
        {
            //	prind dialog	明示的に印刷状態を開く
            PrintDialog printDialog = null;

            printDocument = new PrintDocument();

            // DocumentName keeps the PrintDocument default unless SetDefaultDocumentName was
            // called before Print.
            if (m_defaultFileName != null)
            {
                printDocument.DocumentName = this.m_defaultFileName;
            }

            // The handler is attached before the dialog is shown, so that Print, which raises
            // PrintPage for each page, draws through printDoc_PrintPage.
            printDocument.PrintPage += new PrintPageEventHandler(printDoc_PrintPage);

            //PrintDialogクラスのインスタンスを作成
            printDialog = new PrintDialog();
            //PrintDocumentを使用。設定はPrintDialogで行えます。
            printDialog.Document = printDocument;
            //印刷オプションとして利用可能かを示す値を取得または設定
            printDialog.AllowPrintToFile = false;//設定されたプリンタでファイルへの印刷ができるか
            printDialog.AllowCurrentPage = true;//ページ番号の「現在のページ」の利用可・不可
            printDialog.AllowSomePages = false;//ページ番号の「ページ指定」の利用可・不可
            printDialog.AllowSelection = false;//ページ番号の「選択した部分」の利用可・不可
            printDialog.UseEXDialog = true;//拡張ダイアログが使用％使用不可になっている。==trueで使用可
            //印刷ダイアログを表示し、OKされた場合は印刷
            if (printDialog.ShowDialog() == DialogResult.OK)
            {
                // The printer and options picked in the dialog are copied back before printing; if
                // the dialog is cancelled, nothing is printed.
                printDocument.PrinterSettings = printDialog.PrinterSettings;
                printDocument.Print();
            }
        }



        // 初期時に名前を決めることができる。ファイルの保存から印刷の場合はファイル名。
        public void SetDefaultDocumentName(string fileName)
        {
            this.m_defaultFileName = fileName;
        }

        // イベント:印刷時に描画をおこなう
        private void printDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            Graphics g = null;
            IntPtr printerHdc;

            float k;
            float offsetX;
            float offsetY;
            int physicalOffsetX;
            int physicalOffsetY;

            g = e.Graphics;

            // A failed Initilize ends the job without drawing; an exception also ends it and is
            // passed on to the caller of Print.
            if (m_exportGraphics == null)
            //初期化 Initilize は一度だけ
            {
                this.m_exportGraphics = new ExportGraphicsByTemplate(this.m_excelTemplate, this.m_sheetComponent);
                try
                {

                    if (this.m_exportGraphics.Initilize() != ExportGraphicsByTemplate.RetError.OK)
                    {
                        e.HasMorePages = false;
                        return;
                    }
                }
                catch (Exception exErr)
                {
                    e.HasMorePages = false;
                    throw exErr;
                }

            }


            // The device context is held only for the two queries and released before any drawing,
            // because the Graphics cannot be used while its HDC is out.
            printerHdc = g.GetHdc();
            physicalOffsetX = Module1.GetDeviceCaps(printerHdc, this.PHYSICALOFFSETX);
            physicalOffsetY = Module1.GetDeviceCaps(printerHdc, this.PHYSICALOFFSETY);
            g.ReleaseHdc(printerHdc);
            // The offsets are treated as device pixels and turned into hundredths of an inch: 50
            // pixels at 600 dpi gives 50 * 100 / 600 = 8.33. Moving the origin back by that much
            // measures coordinates from the paper edge rather than from the printable area.
            offsetX = (physicalOffsetX * 100.0f) / (float)g.DpiX; // 100->PrinterDPI? inch : 128.56[mm]/2.54*100
            offsetY = (physicalOffsetY * 100.0f) / (float)g.DpiY; // 985.64/2.54*100(Inch/100)
            g.TranslateTransform(-offsetX, -offsetY);

            double pageWidth = e.PageSettings.Bounds.Width / 100.0 * 72.0; // 210.0
            double pageHeight = e.PageSettings.Bounds.Height / 100.0 * 72.0; // 297.0
            //100:実際の印刷の大きさ、72:PDFの1ptの大きさ);

            k = 25.0f / 18.0f;  // 1.3888889
            // 25/18 equals 100/72, so 72 units drawn by Render (one inch in points) cover 100
            // hundredths of an inch on the printer.
            g.ScaleTransform(k, k); // 拡大
            
            this.m_exportGraphics.Render(g, this.m_currentPage);
            this.m_currentPage = this.m_currentPage + 1;
            // With 3 pages, the counter is 4 after page 3; 4 <= 3 is false, so printing stops.
            e.HasMorePages = this.m_currentPage <= this.m_exportGraphics.GetPageCount();
        }

    }
}
