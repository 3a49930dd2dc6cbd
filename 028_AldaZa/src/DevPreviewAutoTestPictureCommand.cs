/*
 * Loads sample result pictures from an AutoTest folder on disk and opens a preview dialog with
 * them. GetSamplePictures walks a three-level layout: manufacturer folder, then picture-type
 * folder, then one .png per product. From this it builds a nested dictionary keyed by manufacturer
 * code, product ID and the integer value of EShPicType. execute calls it first and shows the
 * dialog only when at least one manufacturer yielded pictures.
 */
using System;
using System.IO;
using System.Collections.Generic;

using System.Windows.Forms;

using BelviLix.Plugins.SH.UI;
using BrabeRex;
using AlveVia;

namespace AldaZa
{
    public class DevPreviewAutoTestPictureCommand : SHBaseCommand
    {
        public DevPreviewAutoTestPictureCommand()
        {
        }

        public override Boolean execute()
        {
            // Any exception from loading or from the dialog is caught below, and the method then
            // returns true.
            try
            {
                // Starts null; GetSamplePictures creates it on the first manufacturer folder that
                // has subfolders.
                Dictionary<string, Dictionary<string, Dictionary<int, System.Drawing.Bitmap>>> dicManuToPictures=null;
                if (!GetSamplePictures(ref dicManuToPictures))
                {
                    return false;
                }
                PreviewAutoTestPictureDirector preTestPicDir = new PreviewAutoTestPictureDirector();
                bool isSucceed = preTestPicDir.showDialog(dicManuToPictures);
                if (!isSucceed)
                {
                    return false;
                }
            }

            catch (System.Exception)
            {
            }
            return true;
        }
        public Boolean GetSamplePictures(ref Dictionary<string, Dictionary<string, Dictionary<int, System.Drawing.Bitmap>>> dicManuToPictures)
        {
            // The sample root is two levels above SHDataProductPath. For "C:\X\Data\Product" the
            // two GetParent calls give "C:\X", so pictures are read from "C:\X\AutoTest\Sample
            // file". Directory.GetDirectories throws if that folder does not exist.
            var samplePicturesPath = Directory.GetParent(Directory.GetParent(SHCommonSettings.SHDataProductPath).FullName) + @"\AutoTest" + @"\Sample file";
            string[] manuFolders = Directory.GetDirectories(samplePicturesPath); //folder list of manufactures
            if (manuFolders != null && manuFolders.Length >= 1)
            {
                string[] typeFolders; string typeFolderFullPath, typePicFilePath, picture_type, productID, manuPath;
                int folderChildIndex, dotIndex, manuPathStartIndex, matchType;
                System.Drawing.Bitmap bitmap;
                Dictionary<string, Dictionary<int, System.Drawing.Bitmap>> dicProductToPicPathType;

                int manuFolderCount = manuFolders.Length;
                for (int i = 0; i < manuFolderCount; ++i)
                {
                    manuPath = manuFolders[i];
                    typeFolders = Directory.GetDirectories(manuPath);
                    if (typeFolders != null && typeFolders.Length >= 1)
                    {
                        // The manufacturer code is the last path segment of its folder, for
                        // example "M1" from "...\Sample file\M1".
                        manuPathStartIndex = manuPath.LastIndexOf("\\");
                        string manuCode = manuPath.Substring(manuPathStartIndex + 1);
                        dicProductToPicPathType = new Dictionary<string, Dictionary<int, System.Drawing.Bitmap>>();
                        int typeFolderCount = typeFolders.Length;
                        for (int j = 0; j < typeFolderCount; ++j)
                        {
                            typeFolderFullPath = typeFolders[j];
                            folderChildIndex = typeFolderFullPath.LastIndexOf("\\");
                            picture_type = typeFolderFullPath.Substring(folderChildIndex + 1);
                            string[] typepicPaths = Directory.GetFiles(typeFolderFullPath);
                            // An empty Sap84in folder is skipped here; a non-empty one reaches the
                            // final else below, because its name is not one of the recognized
                            // types.
                            if (picture_type == "Sap84in" && typepicPaths.Length == 0)
                            {
                                //ignore the sub folder if it is empty
                                continue;
                            }
                            if (typepicPaths.Length >= 1)
                            {
                                // Folder names are matched exactly and case-sensitively against
                                // the picture types; any other folder is skipped.
                                if (picture_type == "SHModel")
                                {
                                    matchType = (int)EShPicType.SHModel;
                                }
                                else if (picture_type == "CalculationModel")
                                {
                                    matchType = (int)EShPicType.CalculationModel;
                                }
                                else if (picture_type == "BendMoment")
                                {
                                    matchType = (int)EShPicType.BendMoment;
                                }
                                else if (picture_type == "ShearForce")
                                {
                                    matchType = (int)EShPicType.ShearForce;
                                }
                                else if (picture_type == "AxisForce")
                                {
                                    matchType = (int)EShPicType.AxisForce;
                                }
                                else if (picture_type == "Deflection")
                                {
                                    matchType = (int)EShPicType.Deflection;
                                }
                                else if (picture_type == "SupportReaction")
                                {
                                    matchType = (int)EShPicType.SupportReaction;
                                }
                                else
                                {
                                    continue;
                                }
                                int typepicPathLen = typepicPaths.Length;
                                for (int n = 0; n < typepicPathLen; ++n)
                                {
                                    typePicFilePath = typepicPaths[n];
                                    // The index variables are reused: dotIndex holds the last
                                    // backslash and manuPathStartIndex the position of the last
                                    // ".png". So "...\ShearForce\P100.png" yields the product ID
                                    // "P100". Every file in a type folder is expected to contain
                                    // ".png".
                                    dotIndex = typePicFilePath.LastIndexOf(@"\");
                                    manuPathStartIndex = typePicFilePath.LastIndexOf(@".png");
                                    productID = typePicFilePath.Substring(dotIndex + 1, manuPathStartIndex - dotIndex - 1);
                                    // Each file is loaded into a Bitmap that stays in the
                                    // dictionary and is handed to the preview dialog.
                                    bitmap = new System.Drawing.Bitmap(typePicFilePath);
                                    if (!dicProductToPicPathType.ContainsKey(productID))
                                    {
                                        dicProductToPicPathType.Add(productID, new Dictionary<int, System.Drawing.Bitmap>());
                                    }
                                    // A product gets one entry per type folder. Add throws if the
                                    // product already has a picture of this type, as happens when
                                    // two file names in one folder share the text before their
                                    // last ".png".
                                    dicProductToPicPathType[productID].Add(matchType, bitmap);
                                }

                            }
                        }
                        if (dicManuToPictures == null)
                        {
                            dicManuToPictures = new Dictionary<string, Dictionary<string, Dictionary<int, System.Drawing.Bitmap>>>();
                        }
                        // Manufacturers whose type folders produced no pictures are left out.
                        if (dicProductToPicPathType.Count > 0)
                        {
                            dicManuToPictures.Add(manuCode, dicProductToPicPathType);
                        }
                    }
                }
                // True only when at least one manufacturer produced pictures; otherwise execute
                // returns false and the dialog is not shown.
                if (dicManuToPictures != null && dicManuToPictures.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null, so this command supplies no telemetry info.
        /// </summary>
        public override TelemetryBaseInfo getTelemetryStr()
        {
            return null;
        }
    }
}
