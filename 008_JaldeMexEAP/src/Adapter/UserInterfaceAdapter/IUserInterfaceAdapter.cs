using JaldeMex.EAP.Adapter.StorageAdapter;

namespace JaldeMex.EAP.Adapter.UserInterfaceAdapter
{
    /// <summary>
    /// UI-side counterpart of IStorageAdapter. Save here takes only a file name.
    /// </summary>
    public interface IUserInterfaceAdapter
    {
        //Method to create a new eaf with default system name etc....
        void New();
        //Method to open a *.eaf #TYPECAST,If EAF is nor launched already
        void Open();

        //Method to save current *.eaf #TYPECAST
        void Save(string fileName);

        ////Method to Open .eas File and Return Path of .eaf file to orginal opertion #TYPECAST
        bool GetEAPFileToMigrate(string defaultFolderVariableName, out string SelectedFileName);

        /// <summary>
        /// Returns a path chosen from a title, a default name and a format filter.
        /// </summary>
        string GetFilePath(string filetitle, string filename, string fileformat);

        string GetImportExcelPath(string defaultFolderName);
    }
}
