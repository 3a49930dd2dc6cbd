using System.IO;
using JaldeMex.EAP.Adapter.Models;

namespace JaldeMex.EAP.Adapter.StorageAdapter
{
    /// <summary>
    /// File operations that a storage backend provides. Some backends throw NotSupportedException
    /// for the migrate and import-path members.
    /// </summary>
    public interface IStorageAdapter
    {
        ////Method to create a new eaf with default system name etc....
        void New();

        ////Method to open a *.eaf #TYPECAST,If EAF is nor launched already
        void Open(string defaultFolderName);

        //Method to save current *.eaf #TYPECAST
        void Save(string filePath, string ProjID, string fileName, string fileDes);

        //Method to save current *.eaf as #TYPECAST #When Clicking on SaveAs File ID will be Empty
        void SaveAs(string filePath, string FileID, string fileName, string fileDes);

        ////Method to Open .eas File and Return Path of .eaf file to orginal opertion #TYPECAST
        bool GetEAPFileToMigrate( string defaultFolderName, out string SelectedFileName);

        //To get Excel file to import settings
        string GetImportExcelPath(string defaultFolderName);
    }
}
