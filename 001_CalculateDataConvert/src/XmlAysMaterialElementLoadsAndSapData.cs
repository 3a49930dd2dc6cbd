/*
 * Declares serializable data records and a holder for a native resource. Four DataContract classes
 * derive from XmlAysDataBase, and each keeps its values in private fields. Those fields are
 * exposed through get/set properties marked DataMember, so a DataContractSerializer reads and
 * writes them under the property names. The element record holds only plain numbers plus a
 * List<long>, with no object links to the other records. AnalysisSapData allocates and constructs
 * one native CImportData object in its constructor and hands out its raw pointer through Data. It
 * destroys and frees that object once, through Dispose or the finalizer, and clears the pointer so
 * later cleanup does nothing.
 */
namespace CalculateDataConvert
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Runtime.Serialization;

    /// <summary>
    /// Material record whose four double properties are plain pass-through accessors with no
    /// validation, so any value, including zero or a negative number, round-trips unchanged.
    /// </summary>
    [DataContract]
    public class XmlAysMaterial : XmlAysDataBase
    {
        private double elasticModulus;
        
        private double shearModulus;
        
        private double unitWeight;
        
        private double unitMass;
        
        /// <summary>
        /// With no Name set on DataMember, the serialized member name is the property name dE
        /// rather than the field name, so renaming the property changes the data format.
        /// </summary>
        [DataMember]
        public double dE
        {
            get
            {
                return this.elasticModulus;
            }
            set
            {
                this.elasticModulus = value;
            }
        }
        
        [DataMember]
        public double dG
        {
            get
            {
                return this.shearModulus;
            }
            set
            {
                this.shearModulus = value;
            }
        }
        
        [DataMember]
        public double dW
        {
            get
            {
                return this.unitWeight;
            }
            set
            {
                this.unitWeight = value;
            }
        }
        
        [DataMember]
        public double dM
        {
            get
            {
                return this.unitMass;
            }
            set
            {
                this.unitMass = value;
            }
        }
    }
    /// <summary>
    /// Element record in which every property is a direct accessor with no range or consistency
    /// checks, so equal start and end numbers, for example, are stored as given.
    /// </summary>
    [DataContract]
    public class XmlAysElementBaseData : XmlAysDataBase
    {
        private short elemType;
        
        private long startPtNo;
        
        private long endPtNo;
        
        private double jointI;
        
        private double jointJ;
        
        private long sectNo;
        
        private long matNo;
        
        private double dirSectYX;
        
        private double dirSectYY;
        
        private double dirSectYZ;
        
        /// <summary>
        /// Stays null unless assigned, because no constructor or initializer creates the list;
        /// readers must handle a missing list.
        /// </summary>
        private List<long> loadIndexList;
        
        [DataMember]
        public short nElemTyle
        {
            get
            {
                return this.elemType;
            }
            set
            {
                this.elemType = value;
            }
        }
        
        [DataMember]
        public long iStartPtNo
        {
            get
            {
                return this.startPtNo;
            }
            set
            {
                this.startPtNo = value;
            }
        }
        
        [DataMember]
        public long iEndPtNo
        {
            get
            {
                return this.endPtNo;
            }
            set
            {
                this.endPtNo = value;
            }
        }
        
        [DataMember]
        public double dJointI
        {
            get
            {
                return this.jointI;
            }
            set
            {
                this.jointI = value;
            }
        }
        
        [DataMember]
        public double dJointJ
        {
            get
            {
                return this.jointJ;
            }
            set
            {
                this.jointJ = value;
            }
        }
        
        [DataMember]
        public long iSectNo
        {
            get
            {
                return this.sectNo;
            }
            set
            {
                this.sectNo = value;
            }
        }
        
        [DataMember]
        public long iMatNo
        {
            get
            {
                return this.matNo;
            }
            set
            {
                this.matNo = value;
            }
        }
        
        [DataMember]
        public double dDirSectYX
        {
            get
            {
                return this.dirSectYX;
            }
            set
            {
                this.dirSectYX = value;
            }
        }
        
        [DataMember]
        public double dDirSectYY
        {
            get
            {
                return this.dirSectYY;
            }
            set
            {
                this.dirSectYY = value;
            }
        }
        
        [DataMember]
        public double dDirSectYZ
        {
            get
            {
                return this.dirSectYZ;
            }
            set
            {
                this.dirSectYZ = value;
            }
        }
        
        /// <summary>
        /// The setter stores the caller's list reference itself, so later changes the caller makes
        /// to that list show through this property.
        /// </summary>
        [DataMember]
        public List<long> AysLoadIndexList
        {
            get
            {
                return this.loadIndexList;
            }
            set
            {
                this.loadIndexList = value;
            }
        }
    }
    /// <summary>
    /// Record carrying a load case number and three double components, all passed through
    /// unchecked.
    /// </summary>
    [DataContract]
    public class XmlAysLoadNode : XmlAysDataBase
    {
        private long loadCaseNo;
        
        private double fx;
        
        private double fy;
        
        private double fz;
        
        [DataMember]
        public long iLoadCaseNo
        {
            get
            {
                return this.loadCaseNo;
            }
            set
            {
                this.loadCaseNo = value;
            }
        }
        
        [DataMember]
        public double dFx
        {
            get
            {
                return this.fx;
            }
            set
            {
                this.fx = value;
            }
        }
        
        [DataMember]
        public double dFy
        {
            get
            {
                return this.fy;
            }
            set
            {
                this.fy = value;
            }
        }
        
        [DataMember]
        public double dFz
        {
            get
            {
                return this.fz;
            }
            set
            {
                this.fz = value;
            }
        }
    }
    /// <summary>
    /// Element load record whose bool flag and start and end positions are stored independently, so
    /// nothing here ties the positions to the flag or keeps start before end.
    /// </summary>
    [DataContract]
    public class XmlAysLoadElement : XmlAysDataBase
    {
        private long loadCaseNo;
        
        private bool concentrate;
        
        private double force;
        
        private double startPos;
        
        private double endPos;
        
        private double dirLoadX;
        
        private double dirLoadY;
        
        private double dirLoadZ;
        
        [DataMember]
        public long iLoadCaseNo
        {
            get
            {
                return this.loadCaseNo;
            }
            set
            {
                this.loadCaseNo = value;
            }
        }
        
        [DataMember]
        public bool bConcentrate
        {
            // MarshalAs U1 marshals the bool as a single byte when this accessor is called across
            // the native boundary, instead of the default four-byte form.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.concentrate;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.concentrate = value;
            }
        }
        
        [DataMember]
        public double dForce
        {
            get
            {
                return this.force;
            }
            set
            {
                this.force = value;
            }
        }
        
        [DataMember]
        public double dStartPos
        {
            get
            {
                return this.startPos;
            }
            set
            {
                this.startPos = value;
            }
        }
        
        [DataMember]
        public double dEndPos
        {
            get
            {
                return this.endPos;
            }
            set
            {
                this.endPos = value;
            }
        }
        
        [DataMember]
        public double dDirLoadX
        {
            get
            {
                return this.dirLoadX;
            }
            set
            {
                this.dirLoadX = value;
            }
        }
        
        [DataMember]
        public double dDirLoadY
        {
            get
            {
                return this.dirLoadY;
            }
            set
            {
                this.dirLoadY = value;
            }
        }
        
        [DataMember]
        public double dDirLoadZ
        {
            get
            {
                return this.dirLoadZ;
            }
            set
            {
                this.dirLoadZ = value;
            }
        }
    }
    /// <summary>
    /// Owns one native CImportData object; construct, use it through Data, then Dispose, after
    /// which the pointer is null.
    /// </summary>
    public class AnalysisSapData : IDisposable
    {
        /// <summary>
        /// Null when allocation failed or after disposal, and each cleanup path checks it before
        /// releasing anything.
        /// </summary>
        protected unsafe CImportData* m_pData;
        
        public unsafe AnalysisSapData()
        {
            // Raw native memory is allocated first and the object is constructed in place as a
            // second step, so a failure in construction can still release the block.
            CImportData* ptr = (CImportData*)NativeModule.New(16UL);
            CImportData* importData;
            try
            {
                // When New returns null, construction is skipped and m_pData ends up null without
                // an exception, so callers of Data must check for null.
                if (ptr != null)
                {
                    importData = NativeModule.ConstructImportData(ptr);
                }
                else
                {
                    importData = null;
                }
            }
            catch
            {
                // Construction threw, so the raw block is freed before rethrowing; without this
                // the allocation would leak, because m_pData is never set on this path.
                NativeModule.Delete(ptr);
                throw;
            }
            // Assigned only after construction succeeded, so cleanup never destructs a half-built
            // object.
            this.m_pData = importData;
        }
        
        /// <summary>
        /// Runs only if Dispose was not called, because Dispose suppresses finalization; passes
        /// false to take the finalizer path.
        /// </summary>
        ~AnalysisSapData()
        {
            this.Dispose(false);
        }
        
        /// <summary>
        /// Cleanup for an explicit Dispose: the native destructor runs before the memory is
        /// released, because freeing first would leave the destructor working on freed memory.
        /// </summary>
        private unsafe void realDisposeImpl()
        {
            if (this.m_pData != null)
            {
                CImportData* ptr = this.m_pData;
                NativeModule.DestructImportData(ptr);
                NativeModule.Delete(ptr);
            }
            // Clearing the pointer makes a second Dispose skip the release instead of freeing
            // twice.
            this.m_pData = null;
        }
        
        /// <summary>
        /// Performs the same release as realDisposeImpl, and is the path taken from the finalizer.
        /// </summary>
        private unsafe void finalizeImpl()
        {
            if (this.m_pData != null)
            {
                CImportData* ptr = this.m_pData;
                NativeModule.DestructImportData(ptr);
                NativeModule.Delete(ptr);
            }
            this.m_pData = null;
        }
        
        /// <summary>
        /// Returns the owned pointer without transferring ownership; it is null after Dispose, and
        /// the caller must neither free it nor use it after disposal.
        /// </summary>
        public unsafe CImportData* Data()
        {
            return this.m_pData;
        }
        
        /// <summary>
        /// Receives true from Dispose() and false from the finalizer; both branches end with the
        /// native object released and m_pData null.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool isDisposing)
        {
            if (isDisposing)
            {
                this.realDisposeImpl();
            }
            else
            {
                this.finalizeImpl();
            }
        }
        
        public void Dispose()
        {
            this.Dispose(true);
            // Tells the runtime not to run the finalizer, since the native object is already
            // released.
            GC.SuppressFinalize(this);
        }
    }
}
