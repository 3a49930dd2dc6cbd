// Stand-in for the LibXL spreadsheet library (native, not served): a workbook, handed on to NPOI.
using System.IO;
using NPOI.SS.UserModel;

namespace libxl
{
    public abstract class Book
    {
        internal IWorkbook workbook;

        protected Book(IWorkbook workbook)
        {
            this.workbook = workbook;
        }

        protected abstract IWorkbook Open(Stream stream);

        // NPOI needs no licence name or key: they are taken and not used.
        public void setKey(string name, string key)
        {
        }

        public bool load(string filename)
        {
            using (FileStream stream = File.OpenRead(filename))
            {
                workbook = Open(stream);
            }
            return true;
        }

        public bool save(string filename)
        {
            using (FileStream stream = File.Create(filename))
            {
                workbook.Write(stream);
            }
            return true;
        }

        public Sheet addSheet(string name)
        {
            return new Sheet(this, workbook.CreateSheet(name));
        }

        public int sheetCount()
        {
            return workbook.NumberOfSheets;
        }

        public Sheet getSheet(int index)
        {
            return new Sheet(this, workbook.GetSheetAt(index));
        }

        // A new format of this book, with the look of initFormat (which may belong to another book).
        public Format addFormat(Format initFormat = null)
        {
            ICellStyle style = workbook.CreateCellStyle();
            if (initFormat != null)
            {
                style.CloneStyleFrom(initFormat.style);
            }
            return new Format(style, workbook);
        }

        public Font addFont()
        {
            return new Font(workbook.CreateFont());
        }

        // Adds a PNG or JPEG picture to the book and gives its id for Sheet.setPicture.
        public int addPicture2(byte[] data)
        {
            bool jpeg = data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8;
            return workbook.AddPicture(data, jpeg ? PictureType.JPEG : PictureType.PNG);
        }

        // The same, for the first size bytes of data.
        public int addPicture2(byte[] data, int size)
        {
            byte[] picture = new byte[size];
            System.Array.Copy(data, picture, size);
            return addPicture2(picture);
        }
    }
}
