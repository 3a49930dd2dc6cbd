/*
 * Fills a report document from a template through DocExport. A template is opened, and bookmarks
 * are replaced with text or pictures. Sections can be cut out or filled from another document, and
 * the result is saved. Each static wrapper builds its own DocExport, makes one call and returns
 * that call's result, so no DocExport object is kept from one step to the next. TestCommand runs
 * the steps in the order open, replace text, replace pictures, save, using fixed paths and sample
 * load factors.
 */
using BelviLixPluginsBelviLixUtil;
using BelviLix.Log;
using System.Collections.Generic;
using System.Runtime.InteropServices;

//此处引入新的命名空间
using Welvidor;
using System.ComponentModel.Design;

namespace ZalveZo
{
    public class SHExportReportLogic
    {
        /// <summary>
        /// Returns true whatever the individual steps report, since none of their results is
        /// checked.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool TestCommand()
        {
            string strTempFile = null;
            string strSaveIntegrated = null;

            strTempFile = @"E:\支吊架开发\生成Word报告书预研\MyTest\ConsoleApp1\bin\Output_Report_Temprate.docx";
            strSaveIntegrated = @"E:\支吊架开发\生成Word报告书预研\MyTest\ConsoleApp1\bin\Output_Report.docx";
            OpenTemplateFileNoDoc(strTempFile);

            Dictionary<string, string> datas = new Dictionary<string, string>();

            // Each key is the bracketed marker looked up in the template and its value is the text
            // put in its place; for example "[SH_LoadFactor]" becomes "1.35".
            datas.Add("[SH_LoadFactor]", "1.35");
            datas.Add("[SH_SgLoadFactor]", "1.25");
            datas.Add("[SH_SgSeisFactor]", "1.05");
            datas.Add("[SH_NetCoefficient]", "1.00");
            datas.Add("[SH_SlenderValuePull]", "200");
            datas.Add("[SH_DeflectionValue]", "310");
            datas.Add("[SH_JointCoeffcicent]", "300");

            ChangeTextForAll(datas);

            // Picture markers map to image file paths rather than to text.
            Dictionary<string, string> datasPic = new Dictionary<string, string>();
            
            string sPicpath1 = @"E:\支吊架开发\生成Word报告书预研\MyTest\ConsoleApp1\bin\CalculateModel.png";
            string sPicpath2 = @"E:\支吊架开发\生成Word报告书预研\MyTest\ConsoleApp1\bin\OriginalModel.png";
            datasPic.Add("[SHPicture_SHModel]", sPicpath1);
            datasPic.Add("[SHPicture_CalModel]", sPicpath2);

            ChangePictureForAll(datasPic);

            // Saving comes last, after every text and picture replacement has been made.
            SaveDocumentToPathNoDoc(strSaveIntegrated);
            
            return true;
        }

        /// <summary>
        /// Reports whether DocExport managed to create a new document; this bool, like every result
        /// in this class, is marshalled as one byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool CreateNewDocument()
        {
            DocExport obDoc = null;

            obDoc = new DocExport();
            bool bCreateDoc = obDoc.CreateNewDocument();

            return bCreateDoc;	//返回创建结果
        }

        /// <summary>
        /// 打开报告书模板备用
        /// </summary>
        /// <param name="strTempFile">文档地址</param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool OpenTemplateFileNoDoc(string strTempFile)
        {
            DocExport obDoc = null;

            obDoc = new DocExport();
            bool boCreate = obDoc.OpenTemplateFileNoDoc(strTempFile);

            return boCreate;	//返回结果
        }

        /// <summary>
        /// 保存整合报告书到指定地址
        /// </summary>
        /// <param name="strSavePath">保存地址</param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool SaveDocumentToPathNoDoc(string strSavePath)
        {
            DocExport obDoc = null;

            obDoc = new DocExport();
            bool boCreate = obDoc.SaveDocumentToPathNoDoc(strSavePath);

            return boCreate;	//返回结果
        }

        /// <summary>
        /// 替换所有内容，根据书签
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool ChangeTextForAll(Dictionary<string, string> datas)
        {
            DocExport obDoc = null;

            obDoc = new DocExport();
            bool boCreate = obDoc.ChangeTextForAll(datas);

            return boCreate;	//返回结果
        }

        /// <summary>
        /// 替换图片
        /// </summary>
        /// <param name="dataPic"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool ChangePictureForAll(Dictionary<string, string> dataPic)
        {
            DocExport obDoc = null;

            obDoc = new DocExport();
            bool boCreate = obDoc.ChangePictureForAll(dataPic);

            return boCreate;	//返回结果
        }

        /// <summary>
        /// 此函数使用DocTpl的字节
        /// </summary>
        /// <param name="dataPic"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool ChangePictureBytesForAll(Dictionary<string, List<byte>> dataPic)
        {
            DocExport obDoc = null;

            obDoc = new DocExport();
            // Works like ChangePictureForAll, except that each marker maps to the image's raw
            // bytes rather than to a file path.
            bool boCreate = obDoc.ChangePictureBytesForAll(dataPic);

            return boCreate;	//返回结果
        }

        /// <summary>
        /// 删除模板两个书签中间内容
        /// </summary>
        /// <param name="strBegin">开始书签</param>
        /// <param name="strEnd">结束书签</param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool DeleteAllTextBetweenTwoStrings(string strBegin, string strEnd)
        {
            DocExport obDoc = null;

            obDoc = new DocExport();
            bool boCreate = obDoc.DeleteAllTextBetweenTwoStrings(strBegin,strEnd);

            return boCreate;	//返回结果
        }

        /// <summary>
        /// 添加另一个doc替换文本
        /// </summary>
        /// <param name="strAnotherFile">另一个doc地址</param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool AddAnotherDocReplaceText(string strAnotherFile)
        {
            DocExport obDoc = null;
            // The path of the document being merged is logged before the merge, so a failing merge
            // can be traced to its source file.
            LogHelper.Debug("AddAnotherDoc:" + strAnotherFile);
            obDoc = new DocExport();
            bool boCreate = obDoc.AddAnotherDocReplaceText(strAnotherFile);

            return boCreate;	//返回结果
        }

    }
}
