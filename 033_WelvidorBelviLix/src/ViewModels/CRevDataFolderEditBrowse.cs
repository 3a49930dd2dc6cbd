/*
 * Browse button for the data folder that accepts a folder only when it holds both FamilyTemplates
 * and Design subfolders, unless the user accepts a warning.
 */
using System;
using Welvidor.BelviLix;
using System.IO;
using System.Windows.Forms;

namespace Welvidor.BelviLix.ViewModels
{
	class CRevDataFolderEditBrowse : CRevBrowseEditAndButtonVM
	{
    CRevOptionsVM m_ownerVm;

		public CRevDataFolderEditBrowse(CRevOptionsVM ownerVm, string buttonText) : base(buttonText)
		{
      m_ownerVm = ownerVm;
		}

		protected override void ExecuteButtonCommand()
		{
			string folder;
			String location = (string)TextField.Clone();

			while (true)
			{
				base.ExecuteButtonCommand();
				if (BrowseCancelled == true)
					break;

				folder = TextField;

        if (System.IO.Directory.Exists(folder + "\\FamilyTemplates") &&
          System.IO.Directory.Exists(folder + "\\Design"))
        {
          break;
        }
        else
        {
          // Pulses the owner's warning flag and then reads warningResult; Yes keeps the chosen
          // folder, otherwise the text reverts to the original and browsing repeats.
          m_ownerVm.showDataFolderWarning = true;
          m_ownerVm.showDataFolderWarning = false;

          if (m_ownerVm.warningResult == System.Windows.MessageBoxResult.Yes)
            break;

          TextField = location;
        }
			}

		}
	}
}
