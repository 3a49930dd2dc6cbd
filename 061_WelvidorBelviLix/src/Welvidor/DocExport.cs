/*
 * Wraps the static ExportUseNPOI.ExportDocCommon calls in an instance class. Every method passes
 * its arguments through unchanged and returns that call's bool result. DocExport holds no fields,
 * so any document being edited is kept on the ExportDocCommon side and shared by all DocExport
 * instances.
 */
using System.Collections.Generic;

using ExportUseNPOI;

namespace Welvidor
{
    public class DocExport
    {
        public DocExport()
        {

        }

        public bool CreateNewDocument()
        {
            return ExportUseNPOI.ExportDocCommon.CreateNewDocument();
        }


        public bool OpenTemplateFileNoDoc(string strTempFile)
        {
            return ExportUseNPOI.ExportDocCommon.OpenTemplateFileNoDoc(strTempFile);
        }


        public bool SaveDocumentToPathNoDoc(string strSavePath)
        {
            return ExportUseNPOI.ExportDocCommon.SaveDocumentToPathNoDoc(strSavePath);
        }


        public bool ChangeTextForAll(Dictionary<string, string> datas)
        {
            return ExportUseNPOI.ExportDocCommon.ChangeTextForAll(datas);
        }


        public bool ChangePictureForAll(Dictionary<string, string> dataPic)
        {
            return ExportUseNPOI.ExportDocCommon.ChangePictureForAll(dataPic);
        }


        /// <summary>
        /// Takes pictures as byte lists keyed by string, instead of the string values taken by
        /// ChangePictureForAll.
        /// </summary>
        public bool ChangePictureBytesForAll(Dictionary<string, List<byte>> dataPic)
        {
            return ExportUseNPOI.ExportDocCommon.ChangePictureBytesForAll(dataPic);
        }

        public bool AddTextCenter(string strContent)
        {
            return ExportUseNPOI.ExportDocCommon.AddTextCenter(strContent);
        }

        public bool AddTextLeft(string strContent)
        {
            return ExportUseNPOI.ExportDocCommon.AddTextLeft(strContent);
        }


        /// <summary>
        /// Takes the table as a list of rows, each a list of cell strings, plus a title.
        /// </summary>
        public bool AddTable(string strTitle, List<List<string>> lstTable)
        {
            return ExportUseNPOI.ExportDocCommon.AddTable(strTitle, lstTable);
        }


        public bool DeleteAllTextBetweenTwoStrings(string strBegin, string strEnd)
        {
            return ExportUseNPOI.ExportDocCommon.DeleteAllTextBetweenTwoStrings(strBegin, strEnd);
        }


        public bool AddAnotherDocReplaceText(string strAnotherFile)
        {
            return ExportUseNPOI.ExportDocCommon.AddAnotherDocReplaceText(strAnotherFile);
        }
    }
}
