using System.Reflection;
using System.Xml.Serialization;

namespace BelviLix.Plugins.Revit.SH.Commands
{
    /// <summary>
    /// 命令组的枚举类型
    /// </summary>
    public enum CommandGroupId
    {
        /// <summary>
        /// Module: 支吊架模块
        /// </summary>
        [XmlEnum(Name = "InstallSH")]
        InstallSH = 6001,
    }

    /// <summary>
    /// 命令的枚举类型
    /// </summary>
    public enum CommandId
    {
        /// <summary>
        /// 命令错误
        /// </summary>
        [XmlEnum(Name = "UnknownCommand")]
        UnknownCommand = -1,

        /// <summary>
        /// Module: 支吊架模块
        /// </summary>
        [XmlEnum(Name = "InstallSH")]
        InstallSH = 6001,
        /// <summary>
        /// 单杆吊架
        /// </summary>
        [XmlEnum(Name = "InstallSingleRodHangerSH")]
        InstallSingleRodHangerSH,
        /// <summary>
        /// 单层吊架
        /// </summary>
        [XmlEnum(Name = "InstallSingleLayerHangerSH")]
        InstallSingleLayerHangerSH,
        /// <summary>
        /// 多层吊架
        /// </summary>
        [XmlEnum(Name = "InstallMultilayerHangerSH")]
        InstallMultilayerHangerSH,
        /// <summary>
        /// 多柱吊架
        /// </summary>
        [XmlEnum(Name = "InstallMultiColumnHangerSH")]
        InstallMultiColumnHangerSH,
        /// <summary>
        /// 墙装支架
        /// </summary>
        [XmlEnum(Name = "InstallSupportOnWallSH")]
        InstallSupportOnWallSH,
        /// <summary>
        /// 垂直综合支架
        /// </summary>
        [XmlEnum(Name = "InstallSupportVerticalMEPSH")]
        InstallSupportVerticalMEPSH,
        /// <summary>
        /// 搭接吊架
        /// </summary>
        [XmlEnum(Name = "InstallMultiConnectHangerSH")]
        InstallMultiConnectHangerSH,
        /// <summary>
        /// 单层支架
        /// </summary>
        [XmlEnum(Name = "InstallSinglelayerSupportFloorSH")]
        InstallSinglelayerSupportFloorSH,
        /// <summary>
        /// 多层支架
        /// </summary>
        [XmlEnum(Name = "InstallMultilayerSupportFloorSH")]
        InstallMultilayerSupportFloorSH,
        /// <summary>
        /// 反向支架
        /// </summary>
        [XmlEnum(Name = "InstallAntiSeiSH")]
        InstallAntiSeiSH,
        /// <summary>
        /// 嵌套吊架
        /// </summary>
        [XmlEnum(Name = "InstallNestedSH")]
        InstallNestedSH,
        /// <summary>
        /// 进入修改模式
        /// </summary>
        [XmlEnum(Name = "ModifySH")]
        ModifySH,
        /// <summary>
        /// 复制吊架
        /// </summary>
        [XmlEnum(Name = "CopySH")]
        CopySH,
        /// <summary>
        /// 删除吊架
        /// </summary>
        [XmlEnum(Name = "DeleteSH")]
        DeleteSH,
        /// <summary>
        /// 吊架布局
        /// </summary>
        [XmlEnum(Name = "ArraySH")]
        ArraySH,
        /// <summary>
        /// 刷新吊架
        /// </summary>
        [XmlEnum(Name = "RefreshSH")]
        RefreshSH,
        /// <summary>
        /// 显示细部
        /// </summary>
        [XmlEnum(Name = "DetailedSH")]
        DetailedSH,
        /// <summary>
        /// 校核承载
        /// </summary>
        [XmlEnum(Name = "CalculateSH")]
        CalculateSH,
        /// <summary>
        /// 校核承载（云端）
        /// </summary>
        [XmlEnum(Name = "CloudCalculateSH")]
        CloudCalculateSH,
        /// <summary>
        /// 生成支吊架清单
        /// </summary>
        [XmlEnum(Name = "BOMSH")]
        BOMSH,
        /// <summary>
        /// 导出DXF
        /// </summary>
        [XmlEnum(Name = "ExportDxfSH")]
        ExportDxfSH,
        /// <summary>
        /// 导出IFC
        /// </summary>
        [XmlEnum(Name = "ExchangeIfcSH")]
        ExchangeIfcSH,
        /// <summary>
        /// 导出安装点
        /// </summary>
        [XmlEnum(Name = "ExportInstallationPointSH")]
        ExportInstallationPointSH,
        /// <summary>
        /// 支吊架设置
        /// </summary>
        [XmlEnum(Name = "SHSettings")]
        SHSettings,
        /// <summary>
        /// 自动编号
        /// </summary>
        [XmlEnum(Name = "NumberingSH")]
        NumberingSH,
        /// <summary>
        /// 批量修改
        /// </summary>
        [XmlEnum(Name = "ModifySHBatch")]
        ModifySHBatch,
        /// <summary>
        /// 自动化集成
        /// </summary>
        [XmlEnum(Name = "AutoIntegratedSH")]
        AutoIntegratedSH,
        /// <summary>
        /// 批量布局
        /// </summary>
        [XmlEnum(Name = "BatchArrangementSH")]
        BatchArrangementSH,
        /// <summary>
        /// 安装预埋件
        /// </summary>
        [XmlEnum(Name = "InstallAnchorSH")]
        InstallAnchorSH,
        /// <summary>
        /// 安装连接板
        /// </summary>
        [XmlEnum(Name = "InstallTransferSteel")]
        InstallTransferSteel,
    }

    /// <summary>
    /// 文件状态
    /// </summary>
    public enum FileStatus
    {
        /// <summary>
        /// Members have implicit values starting at 0, so Success is the default of an unset
        /// FileStatus.
        /// </summary>
        Success,
        ReadOnly,
        Locked,
        /// <summary>
        /// The misspelled member name is the identifier callers use; renaming it breaks them.
        /// </summary>
        AccesNotAuthorized,
        LocationInaccessible,
        Unknown
    }
}
