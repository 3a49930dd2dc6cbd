/*
 * Collects the MEP elements of an IFC file into a summary of system groups, and can pass native
 * segment and family lists on to a DatabaseWrapper. AddIFCFileGroupData first maps each element's
 * Revit category to a discipline. It then files the element under a two-level key of system type
 * and system name, inside the IFCFileGroup that GetIFCFileGroup hands out. Native pointers to the
 * document and the lists are kept as fields. They are released only through ClearMemory, which
 * Destroy and Dispose(true) both reach.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using std;
using ICSharpCode.SharpZipLib.Zip;

using ObriLia;

namespace LannoTro
{
    public partial class IFCParseManager : IDisposable
    {
        private unsafe GIfcDocument* m_ifcDoc;
        private string m_strIfcFileName;
        private IFCFileType m_IfcfileType;
        private IFCFileGroup m_IFCFileGroup;
        private DatabaseWrapper m_DataBase;
        private int m_maxIFCLabelId;
        private unsafe NativeSegmentList* m_semgents;
        private unsafe NativeFamilyList* m_familyList;

        private void Destroy()
        {
            this.ClearMemory();
        }
        
        /// <summary>
        /// Nothing is loaded here: the document pointer starts null, the label id at 0 and the file
        /// type as unknown, while an empty group is made so GetIFCFileGroup has an object to return
        /// from the start.
        /// </summary>
        public unsafe IFCParseManager(string strIfcFileName)
        {
            this.m_maxIFCLabelId = 0;
            this.m_ifcDoc = (GIfcDocument*)((void*)0);
            this.m_strIfcFileName = strIfcFileName;
            this.m_IfcfileType = IFCFileType.IFCTYPE_UN_KNOWN;
            this.m_IFCFileGroup = new IFCFileGroup();
        }
        
        /// <summary>
        /// Returns the field itself, so the caller sees every later change that AddIFCFileGroupData
        /// makes.
        /// </summary>
        public IFCFileGroup GetIFCFileGroup()
        {
            return m_IFCFileGroup;
        }
        
        /// <summary>
        /// Segments are written before families, each in its own call; DatabaseWrapper returns 0
        /// and writes nothing when its connection or the given list pointer is null.
        /// </summary>
        private unsafe void InsertMEPObjectsToDatabase(NativeSegmentList* semgents, NativeFamilyList* familyList)
        {
            this.m_DataBase.BatchInsertToMEPSegmentInTransaction(semgents);
            this.m_DataBase.BatchInsertToMEPFamilyInTransaction(familyList);
        }
        
        /// <summary>
        /// Finds or creates the group for this element, then merges its element type, insulation
        /// type and category key into it and appends its id.
        /// </summary>
        private unsafe void AddIFCFileGroupData(int id, EnumRevitCategory RevitCat, RevitMEPShape mepShape, string systemType, string systemName, 
                                               string elementType, string insulationType, string ifcType, string family, string symbol)
        {
            IFCFileSingeGroup oneSystemGroup = null;
            EnumDiscipline currentDiscipline = IFCCommonOperation.GetDisciplineByCategory(RevitCat);
            // Only mechanical, piping and electrical elements are recorded; any other discipline
            // returns without touching the group.
            if (currentDiscipline != EnumDiscipline.DISCIPLINE_MECHANICAL 
                && currentDiscipline != EnumDiscipline.DISCIPLINE_PIPING
                && currentDiscipline != EnumDiscipline.DISCIPLINE_ELECTRICAL)
            {
               return;
            }
            // Null system type or name becomes "", so dictionary keys are never null and unnamed
            // elements share one group.
            string strSysType = (systemType != null) ? systemType : "";
            string strSysName = (systemName != null) ? systemName : "";
            oneSystemGroup = null;
            // For example, a piping element with system type null and system name "CW" lands in
            // PipeDataGroups[""]["CW"], created on first sight and reused afterwards.
            if (currentDiscipline == EnumDiscipline.DISCIPLINE_PIPING)
            {
                if (!this.m_IFCFileGroup.PipeDataGroups.ContainsKey(strSysType))
                {
                    this.m_IFCFileGroup.PipeDataGroups.Add(strSysType, new Dictionary<string, IFCFileSingeGroup>());
                }                        
                if (!this.m_IFCFileGroup.PipeDataGroups[strSysType].TryGetValue(strSysName, out oneSystemGroup))
                {
                    oneSystemGroup = new IFCFileSingeGroup();
                    this.m_IFCFileGroup.PipeDataGroups[strSysType].Add(strSysName, oneSystemGroup);
                }
            }
            else if (currentDiscipline == EnumDiscipline.DISCIPLINE_MECHANICAL)
            {
                if (!this.m_IFCFileGroup.HVACDataGroups.ContainsKey(strSysType))
                {
                    this.m_IFCFileGroup.HVACDataGroups.Add(strSysType, new Dictionary<string, IFCFileSingeGroup>());
                }
                if (!this.m_IFCFileGroup.HVACDataGroups[strSysType].TryGetValue(strSysName, out oneSystemGroup))
                {
                    oneSystemGroup = new IFCFileSingeGroup();
                    this.m_IFCFileGroup.HVACDataGroups[strSysType].Add(strSysName, oneSystemGroup);
                }
            }
            else if (currentDiscipline == EnumDiscipline.DISCIPLINE_ELECTRICAL)
            {
                if (!this.m_IFCFileGroup.EletricalDataGroups.ContainsKey(strSysType))
                {
                    this.m_IFCFileGroup.EletricalDataGroups.Add(strSysType, new Dictionary<string, IFCFileSingeGroup>());
                }
                if (!this.m_IFCFileGroup.EletricalDataGroups[strSysType].TryGetValue(strSysName, out oneSystemGroup))
                {
                    oneSystemGroup = new IFCFileSingeGroup();
                    this.m_IFCFileGroup.EletricalDataGroups[strSysType].Add(strSysName, oneSystemGroup);
                }
            }

            // Write element type
            if (!string.IsNullOrEmpty(elementType))
            {
                List<string> elementList = null;
                // Element type names are kept per shape, and each name is stored once.
                if (!oneSystemGroup.ElementTypes.TryGetValue(mepShape, out elementList))
                {
                    elementList = new List<string>();
                    oneSystemGroup.ElementTypes.Add(mepShape, elementList);
                }

                if (!elementList.Contains(elementType))
                {
                    elementList.Add(elementType);
                }
            }

            // Write insulation type
            if (!string.IsNullOrEmpty(insulationType) && !oneSystemGroup.InsulationTypes.Contains(insulationType))
            {
                oneSystemGroup.InsulationTypes.Add(insulationType);
            }

            TreeDictionary oneCategoryCollection;
            // Each Revit category in a group gets one TreeDictionary, created the first time that
            // category appears.
            if (!oneSystemGroup.RevitCatToCollections.ContainsKey(RevitCat))
            {
                oneCategoryCollection = new TreeDictionary(3);
                oneSystemGroup.RevitCatToCollections.Add(RevitCat, oneCategoryCollection);
            }
            else
            {
                oneCategoryCollection = oneSystemGroup.RevitCatToCollections[RevitCat];
            }

            // The key is the list ifcType, family, symbol in that order, with nulls turned into
            // "", stored with an empty value.
            List<string> currentIfcList = new List<string>();
            string currentIfcType = (ifcType != null) ? ifcType : "";                                  
            currentIfcList.Add(currentIfcType);

            string currentFamily = (family != null) ? family : "";
            currentIfcList.Add(currentFamily);

            string currentSymbol = (symbol != null) ? symbol : "";                                        
            currentIfcList.Add(currentSymbol);

            oneCategoryCollection.AddValue(currentIfcList, "");
            // The id is appended without a duplicate check, so calling twice with the same id
            // lists it twice.
            oneSystemGroup.IdList.Add(id);
        }

        /// <summary>
        /// With disposing false nothing is released; native memory is cleared only through
        /// Dispose(true).
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ClearMemory();
            }
        }

        public void Dispose()
        {
            // Dispose(true) clears native memory, and SuppressFinalize stops a later finalizer run
            // for this object.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
