/*
 * Lists projects from the plugin's storage adapter, lists the Excel files of the selected project,
 * and downloads the chosen file into a PLM folder under the user profile. The constructor loads
 * the projects. If there are any, it sets SelectedIndex to 0, which loads that project's files and
 * caches their entries. Import closes the view first. It then finds the chosen name in that cache,
 * fetches the file's stream by id, replaces any unlocked earlier copy, writes the new file and
 * stores its path in SelectedFilePath. Cancel clears that path.
 */
using JaldeMex.EAP.Plugin;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace JaldeMex.EAP.Plugin.ViewModels
{
    public class PLMImportViewModel : BaseViewModel
    {
        private readonly ICommand _importCommand;
        private readonly ICommand _cancelCommand;
        private ObservableCollection<Adapter.Models.ELMProject> _dataGridELMProjectList;
        /// <summary>
        /// Every file entry of the current project, including non-Excel ones, filled by
        /// GetLoadListExcel and searched by name on import. It stays null until a project has been
        /// selected.
        /// </summary>
        List<Adapter.Models.ELMProjectFile> elmProjFileList;
        private int _selectedIndex;
        private string _selectedFilePath;
        private ObservableCollection<string> _projectExcelFiles = new ObservableCollection<string>();
        private int _excelselectedIndex;
        private string _projectName;
        private string _projectDescription;
        private Adapter.Models.ELMProject _selectedProject;

        public PLMImportViewModel()
        {
            ListProjects();
            _importCommand = new DelegateCommand<Views.BaseView>(ExecuteImportCommand);
            _cancelCommand = new DelegateCommand<Views.BaseView>(ExecuteCancelCommand);

        }

        public Adapter.Models.ELMProject SelectedProject
        {
            get { return _selectedProject; }
            set
            {
                _selectedProject = value;
                OnPropertyChanged("SelectedProject");
                // Copies the project's name and description into the editable properties, so a
                // non-null project is expected here.
                ProjectName = value.ProjectName;
                ProjectDescription = value.ProjectDesc;
            }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { _selectedIndex = value;
                OnPropertyChanged("SelectedIndex");
                // Each assignment fetches the file list for DataGridELMProjectList[value] from
                // storage, so the index must lie inside that list. It also resets
                // ExcelSelectedIndex to 0.
                GetLoadListExcel();
            }
        }

        public string ProjectDescription
        {
            get { return _projectDescription; }
            set
            {
                SetProperty(ref _projectDescription, value, "ProjectDescription");
                ((DelegateCommand<Views.BaseView>)_importCommand).RaiseCanExecuteChanged();
            }
        }

        public string ProjectName
        {
            get { return _projectName; }
            set
            {
                SetProperty(ref _projectName, value, "ProjectName");
                ((DelegateCommand<Views.BaseView>)_importCommand).RaiseCanExecuteChanged();
            }
        }

        public ObservableCollection<Adapter.Models.ELMProject> DataGridELMProjectList { get; set; }

        public ObservableCollection<string> ProjectExcelFiles
        {
            get
            {
                return _projectExcelFiles;
            }
            set
            {
                _projectExcelFiles = value;
                OnPropertyChanged("ProjectExcelFiles");
            }
        }

        public int ExcelSelectedIndex
        {
            get { return _excelselectedIndex; }
            set
            {
                _excelselectedIndex = value;
                OnPropertyChanged("ExcelSelectedIndex");
            }
        }
        /// <summary>
        /// Raises no change notification. Only the two commands write it.
        /// </summary>
        public string SelectedFilePath
        {
            get { return _selectedFilePath; }
            set { _selectedFilePath = value; }
        }
        public ICommand ImportCommand
        {
            get { return _importCommand; }
        }
        public ICommand CancelCommand
        {
            get { return _cancelCommand; }
        }
        internal void ExecuteImportCommand(Views.BaseView obj)
        {
            if (obj != null)
            {
                obj.Close();
            }
            // With an empty Excel list, index 0 fails this check, so nothing is downloaded and
            // SelectedFilePath keeps its previous value.
            if (ProjectExcelFiles != null && ExcelSelectedIndex >= 0 && ExcelSelectedIndex < ProjectExcelFiles.Count)
            {
                string selectedExcelFile = ProjectExcelFiles[ExcelSelectedIndex];

                // Exact name match. If several entries share the name, the first one's id is used.
                var value = elmProjFileList.Where(x => x.fileName == selectedExcelFile).Cast<Adapter.Models.ELMProjectFile>().FirstOrDefault();
                Adapter.StorageAdapter.IStorageProjectExplorer storageProjectExplorer = ((Adapter.StorageAdapter.IStorageProjectExplorer)(PluginManager.Instance.AdapterManager.StorageAdapter));
                Stream stream = storageProjectExplorer.GetProjectFileData(value.id);
                string folderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile).ToString();
                // For a profile folder P, files land in P\PLM.
                folderPath = folderPath + "\\PLM";
                // GetFileName drops any folder part of the stored name, so only the bare file name
                // is kept.
                string toFilepath = Path.Combine(folderPath, Path.GetFileName(value.fileName));
                if (System.IO.Directory.Exists(folderPath))
                {
                    if (System.IO.File.Exists(toFilepath))
                    {
                        // A locked existing copy stops the import with an exception before
                        // anything is deleted or written, leaving SelectedFilePath unchanged.
                        if (PluginManager.Instance.IsFileLocked(toFilepath))
                        {
                            var msg = string.Format(Resources.CompositeApplicationResource.resIsAlreadyOpenedByDifferentApplication, toFilepath);
                            throw new Common.GenericException(msg);
                        }
                        System.IO.File.Delete(toFilepath);
                    }
                }
                else
                {
                    System.IO.Directory.CreateDirectory(folderPath);
                }

                SaveStreamToFile(toFilepath, stream);
                // Set even when SaveStreamToFile skipped writing because the stream was empty.
                SelectedFilePath = toFilepath;
                
            }
        }

        internal void ExecuteCancelCommand(Views.BaseView obj)
        {
            // Clears the path so that a previous import's path does not survive a cancel.
            SelectedFilePath = string.Empty;
            if (obj != null)
                obj.Close();
        }

        internal void GetLoadListExcel()
        {
            _projectExcelFiles.Clear();
            Adapter.StorageAdapter.IStorageProjectExplorer storageProjectExplorer = ((Adapter.StorageAdapter.IStorageProjectExplorer)(PluginManager.Instance.AdapterManager.StorageAdapter));
            elmProjFileList = storageProjectExplorer.GetProjectFileList(DataGridELMProjectList[SelectedIndex].ProjectId);
            // Entries without a name are removed first, so the Contains call below cannot hit a
            // null.
            var elmPFileList = elmProjFileList.Where(x => x.fileName != null).ToList();
            // A case-sensitive substring test, so ".xls" and ".xlsx" names match anywhere in the
            // name, while ".XLS" does not.
            var excelFileList= elmPFileList.Where(x => x.fileName.Contains(".xls")).ToList();
            
            foreach(var item in excelFileList)
            {
                _projectExcelFiles.Add(item.fileName);
            }
            // Reassigns the same instance only to raise a ProjectExcelFiles change notification.
            ProjectExcelFiles= _projectExcelFiles;
            // Set to 0 even when no Excel file was found. The bounds check in import handles that
            // case.
            ExcelSelectedIndex = 0;
        }

        private void ListProjects()
        {
            Adapter.StorageAdapter.IStorageProjectExplorer storageProjectExplorer = ((Adapter.StorageAdapter.IStorageProjectExplorer)(PluginManager.Instance.AdapterManager.StorageAdapter));
            _dataGridELMProjectList = new ObservableCollection<Adapter.Models.ELMProject>();
            List<Adapter.Models.ELMProject> elmProjList = storageProjectExplorer.GetProjectList();
            foreach (Adapter.Models.ELMProject item in elmProjList)
            {
                _dataGridELMProjectList.Add(item);
            }
            DataGridELMProjectList = _dataGridELMProjectList;
            // Skipped when storage returns no projects, because SelectedIndex = 0 would index an
            // empty list in GetLoadListExcel.
            if (elmProjList.Count > 0)
            {
                SelectedIndex = 0;
            }
        }
        public void SaveStreamToFile(string fileFullPath, Stream stream)
        {
            // An empty stream creates no file at all, so any earlier copy deleted by import is not
            // replaced. Reading Length needs a stream that reports its size.
            if (stream.Length == 0) return;

            // Create a FileStream object to write a stream to a file
            using (FileStream fileStream = System.IO.File.Create(fileFullPath, (int)stream.Length))
            {

                // Fill the bytes[] array with the stream data
                byte[] bytesInStream = new byte[stream.Length];
                // One Read call into a buffer sized to the stream's length. The same length also
                // served as the FileStream buffer size above.
                stream.Read(bytesInStream, 0, (int)bytesInStream.Length);

                // Use FileStream object to write to the specified file
                fileStream.Write(bytesInStream, 0, bytesInStream.Length);
            }
        }

    }
}
