using System.Windows.Forms;
using ZalveZo;
using BrabeRex;
using AlveVia;

namespace AldaZa
{
    /// <summary>
    /// 安裝点导出指令
    /// </summary>
    public class ExportInstallationPointCommand : SHInstallCommand
    {
        public ExportInstallationPointCommand()
        {
        }
    }
}
