/*
 * Defines the data carried as JSON between the analysis results, the check input and the check
 * records. Analysis results nest in three levels: an XMLCalModelResult holds XMLCalElementResult
 * entries, and each of those holds XMLCalLoadCaseResult entries with their XMLSectionDisp and
 * XMLSectionForce lists. XMLCheckInputFile bundles a model, those results and the code settings.
 * It is the only type that does file I/O: Serialize writes the whole graph with
 * DataContractJsonSerializer and Deserialize reads it back. The remaining structs and classes are
 * flat records for steel, section, effective-section, check-parameter, check-result and weld
 * values. For types marked DataContract, each JSON key comes from the Name on a DataMember
 * attribute, so these strings, not the property names, fix the file format.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
using Verification;
using System.Runtime.Serialization.Json;
using System.Runtime.InteropServices;

namespace Verification
{
    #region 挠度、内力
    /// <summary>
    /// Holds the results of one load case for one element, with the displacement list and the
    /// section-force list side by side. Nothing here ties the length of either list to the other or
    /// to the owning element's iSectNum.
    /// </summary>
    [DataContract]
    public class XMLCalLoadCaseResult
    {

        private long _iLoadCaseNo;
        private List<XMLSectionDisp> _DispResults;
        private List<XMLSectionForce> _SectForceResults;

        /// <summary>
        /// Sets iLoadCaseNo to -1 and allocates both lists, so code that builds results can call
        /// Add without null checks. DataContractJsonSerializer does not run this constructor when
        /// it reads. After Deserialize, a list whose key is absent from the JSON is therefore null,
        /// and a missing iLoadCaseNo is 0 rather than -1.
        /// </summary>
        public XMLCalLoadCaseResult()
        {
            this._iLoadCaseNo = -1;
            _DispResults = new List<XMLSectionDisp>();
            _SectForceResults = new List<XMLSectionForce>();
        }

        [DataMemberAttribute(Name = ("iLoadCaseNo"))]
        public long iLoadCaseNo
        {
            get
            {
                return this._iLoadCaseNo;
            }
            set
            {
                this._iLoadCaseNo = value;
            }
        }
        /// <summary>
        /// Serialized under the key DispResults, not CalDispResults. The setter replaces the
        /// reference, so a null assigned here is written to the file as a JSON null.
        /// </summary>
        [DataMemberAttribute(Name = ("DispResults"))]
        public List<XMLSectionDisp> CalDispResults
        {
            get
            {
                return this._DispResults;
            }
            set
            {
                this._DispResults = value;
            }
        }
        /// <summary>
        /// Serialized under the key SectForceResults. As with the displacement list, the setter
        /// stores whatever reference it is given, null included.
        /// </summary>
        [DataMemberAttribute(Name = ("SectForceResults"))]
        public List<XMLSectionForce> CalSectForceResults
        {
            get
            {
                return this._SectForceResults;
            }
            set
            {
                this._SectForceResults = value;
            }
        }

    }
    /// <summary>
    /// Describes one element: its number, its section count, the positions of those sections and
    /// one entry per load case. The count and the positions list are stored independently.
    /// </summary>
    [DataContract]
    public class XMLCalElementResult
    {
        private long _iElemNo;
        private int _iSectNum;
        private List<double> _SecPositions;
        private List<XMLCalLoadCaseResult> _LoadCaseResults;

        /// <summary>
        /// Code-built elements start with number -1, zero sections and empty lists. A deserialized
        /// element skips this constructor, so a missing key there leaves the number at 0 and the
        /// lists null.
        /// </summary>
        public XMLCalElementResult()
        {
            this._iElemNo = -1;
            this._iSectNum = 0;
            this._LoadCaseResults = new List<XMLCalLoadCaseResult>();
            _SecPositions = new List<double>(); ;
        }
        /// <summary>
        /// Written under the short key iNo; the property name iElemNo never appears in the file.
        /// </summary>
        [DataMemberAttribute(Name = ("iNo"))]
        public long iElemNo
        {
            get
            {
                return this._iElemNo;
            }
            set
            {
                this._iElemNo = value;
            }
        }

        /// <summary>
        /// Stored separately from CalSecPositions, and nothing here checks that it equals
        /// CalSecPositions.Count. Writers keep the two in step themselves.
        /// </summary>
        [DataMemberAttribute(Name = ("iSectNum"))]
        public int iSectNum
        {
            get
            {
                return this._iSectNum;
            }
            set
            {
                this._iSectNum = value;
            }
        }
        /// <summary>
        /// Serialized under the key SecPositions. For example, an element numbered 12 with two
        /// sections at 0 and 3.5 is written as "iNo":12, "iSectNum":2 and "SecPositions":[0,3.5].
        /// </summary>
        [DataMemberAttribute(Name = ("SecPositions"))]
        public List<double> CalSecPositions
        {
            get
            {
                return this._SecPositions;
            }
            set
            {
                this._SecPositions = value;
            }
        }
        /// <summary>
        /// Serialized under the key LoadCaseResults. Entries are kept in insertion order and are
        /// not looked up by iLoadCaseNo, so two entries with the same number both survive a round
        /// trip.
        /// </summary>
        [DataMemberAttribute(Name = ("LoadCaseResults"))]
        public List<XMLCalLoadCaseResult> CalLoadCaseResults
        {
            get
            {
                return this._LoadCaseResults;
            }
            set
            {
                this._LoadCaseResults = value;
            }
        }
    }
    /// <summary>
    /// Root of the result tree, written under the key calResult inside XMLCheckInputFile. Element
    /// entries are kept as a plain list with no index by element number, so duplicate iNo values
    /// stay as separate entries.
    /// </summary>
    [DataContract]
    public class XMLCalModelResult
    {
        private List<XMLCalElementResult> _EleCalResults;
        /// <summary>
        /// Allocates the list for code-built results. After Deserialize this constructor has not
        /// run, so a file without an ElemResults key yields a null list.
        /// </summary>
        public XMLCalModelResult()
        {
            _EleCalResults = new List<XMLCalElementResult>();
        }
        /// <summary>
        /// The JSON key is ElemResults, while the property is EleCalResults.
        /// </summary>
        [DataMemberAttribute(Name = ("ElemResults"))]
        public List<XMLCalElementResult> EleCalResults
        {
            get
            {
                return this._EleCalResults;
            }
            set
            {
                this._EleCalResults = value;
            }
        }


    }

    #endregion

    #region 结构

    /// <summary>
    /// Serves as the envelope read and written as one JSON document, holding the model, the
    /// analysis results and the code settings together. Instances built in code start with all
    /// three parts null. Because the attributes keep the default EmitDefaultValue, Serialize writes
    /// a null part as an explicit JSON null instead of omitting it.
    /// </summary>
    [DataContract]
    public class XMLCheckInputFile
    {
        private XmlCalModel _calModel;
        private XMLCalModelResult _calResult;
        private XmlCodeSetting _config;

        /// <summary>
        /// All three parts start null, so a caller fills each one before Serialize if the file is
        /// to carry it.
        /// </summary>
        public XMLCheckInputFile()
        {
            this._calModel = null;
            this._calResult = null;
            this._config = null;
        }
        /// <summary>
        /// The property calModal is written under the key calModel. The wire name comes from the
        /// attribute, so renaming the property would not change the file format.
        /// </summary>
        [DataMemberAttribute(Name = ("calModel"))]
        public XmlCalModel calModal
        {
            get
            {
                return this._calModel;
            }
            set
            {
                this._calModel = value;
            }
        }
        [DataMemberAttribute(Name = ("calResult"))]
        public XMLCalModelResult calResult
        {
            get
            {
                return this._calResult;
            }
            set
            {
                this._calResult = value;
            }
        }
        /// <summary>
        /// Exposed as calSetting but written under the key calConfig.
        /// </summary>
        [DataMemberAttribute(Name = ("calConfig"))]
        public XmlCodeSetting calSetting
        {
            get
            {
                return this._config;
            }
            set
            {
                this._config = value;
            }
        }

        /// <summary>
        /// Writes config as JSON to xmlPath and reports success as a bool marshalled as one byte
        /// for native callers. A null config returns false before any file is opened. Any exception
        /// from opening, writing or closing is caught and turned into a false return, so the caller
        /// gets no detail about the cause.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        static public bool Serialize(string xmlPath, XMLCheckInputFile config)
        {
            if (null == config)
            {
                return false;
            }
            // Declared outside the try so that the cleanup after the catch can reach the stream.
            System.IO.FileStream fs = null;
            try
            {
                // Built for the root type only; nested contracts are found from the declared types
                // of its DataMember properties.
                DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(XMLCheckInputFile));
                // FileMode.Create makes a new file or truncates an existing one. If WriteObject
                // then throws, xmlPath keeps whatever part of the JSON was written before the
                // failure.
                fs = new System.IO.FileStream(xmlPath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                ds.WriteObject(fs, config);
                // Closes on the success path before returning true; the close after the catch runs
                // only once an exception has occurred.
                fs.Close();
                return true;
            }
            catch (Exception)
            {
            }
            // Reached only after an exception. The stream is still null if the FileStream
            // constructor itself failed, for example on a bad path or a missing directory, and
            // this check prevents a null dereference.
            if (null != fs)
            {
                fs.Close();
            }

            return false;
        }
        /// <summary>
        /// Reads a check input written by Serialize. Returns null when the file is missing,
        /// empty or not a check input.
        /// </summary>
        static public XMLCheckInputFile Deserialize(string xmlPath)
        {
            try
            {
                // The using block closes the file before the result leaves the method, including
                // when ReadObject throws.
                using (System.IO.FileStream fs = new System.IO.FileStream(xmlPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    // A successful read does not guarantee all three parts are present: a key
                    // missing from the JSON leaves that part null in the returned object, so
                    // callers check calModal, calResult and calSetting individually.
                    return (XMLCheckInputFile)new DataContractJsonSerializer(typeof(XMLCheckInputFile)).ReadObject(fs);
                }
            }
            catch (Exception)
            {
                // Every failure, from a missing file to malformed JSON, collapses into this null,
                // and the cause is not passed on.
                return null;
            }
        }

        /// <summary>
        /// Returns a bare file name with no directory. A path built from it alone resolves against
        /// the process's current directory when it is handed to Serialize or Deserialize.
        /// </summary>
        static public string FileName()
        {
            return "check.in";
        }


    };

    /// <summary>
    /// Stores four steel values, each serialized under a key equal to its property name. As a
    /// struct it has no constructor, so an unset instance is written with all four values as 0.
    /// </summary>
    [DataContract]
    public struct XMLOutSteelInfo
    {
        private double _df;
        private double _dfy;
        private double _dfv;
        private double _dfu;



        [DataMemberAttribute(Name = ("df"))]
        public double df
        {
            get
            {
                return this._df;
            }
            set
            {
                this._df = value;
            }
        }
        [DataMember(Name = ("dfy"))]
        public double dfy
        {
            get
            {
                return this._dfy;
            }
            set
            {
                this._dfy = value;
            }
        }
        [DataMemberAttribute(Name = ("dfv"))]
        public double dfv
        {
            get
            {
                return this._dfv;
            }
            set
            {
                this._dfv = value;
            }
        }
        [DataMemberAttribute(Name = ("dfu"))]
        public double dfu
        {
            get
            {
                return this._dfu;
            }
            set
            {
                this._dfu = value;
            }
        }
    }
    /// <summary>
    /// Holds the section properties of one cross-section. Area is written as dA, and each other
    /// member uses its property name as its key. Being a struct, every read through a property or a
    /// list indexer yields an independent copy, so changing a member of that copy leaves the stored
    /// value unchanged.
    /// </summary>
    [DataContract]
    public struct XMLOutSectInfo
    {
        private double _dA;
        private double _Ix, _Iy ,_W1x, _W2x, _W1y, _W2y, _Rx, _Ry;
        private double _Sx, _Sy, _dNetSectCoeff;

        /// <summary>
        /// The key dA is shared with XMLOutEffectiveSectInfo and XMLWeldSectInfo, which also expose
        /// it as Area.
        /// </summary>
        [DataMemberAttribute(Name = ("dA"))]
        public double Area
        {
            get
            {
                return this._dA;
            }
            set
            {
                this._dA = value;
            }
        }
        [DataMemberAttribute(Name = ("Ix"))]
        public double Ix
        {
            get
            {
                return this._Ix;
            }
            set
            {
                this._Ix = value;
            }
        }
        [DataMemberAttribute(Name = ("Iy"))]
        public double Iy
        {
            get
            {
                return this._Iy;
            }
            set
            {
                this._Iy = value;
            }
        }
        [DataMemberAttribute(Name = ("W1x"))]
        public double W1x
        {
            get
            {
                return this._W1x;
            }
            set
            {
                this._W1x = value;
            }
        }
        [DataMemberAttribute(Name = ("W2x"))]
        public double W2x
        {
            get
            {
                return this._W2x;
            }
            set
            {
                this._W2x = value;
            }
        }
        [DataMemberAttribute(Name = ("W1y"))]
        public double W1y
        {
            get
            {
                return this._W1y;
            }
            set
            {
                this._W1y = value;
            }
        }
        [DataMemberAttribute(Name = ("W2y"))]
        public double W2y
        {
            get
            {
                return this._W2y;
            }
            set
            {
                this._W2y = value;
            }
        }
        [DataMemberAttribute(Name = ("Rx"))]
        public double Rx
        {
            get
            {
                return this._Rx;
            }
            set
            {
                this._Rx = value;
            }
        }
        [DataMemberAttribute(Name = ("Ry"))]
        public double Ry
        {
            get
            {
                return this._Ry;
            }
            set
            {
                this._Ry = value;
            }
        }
        [DataMemberAttribute(Name = ("Sx"))]
        public double Sx
        {
            get
            {
                return this._Sx;
            }
            set
            {
                this._Sx = value;
            }
        }
        [DataMemberAttribute(Name = ("Sy"))]
        public double Sy
        {
            get
            {
                return this._Sy;
            }
            set
            {
                this._Sy = value;
            }
        }

        /// <summary>
        /// A double like the rest, written under the key dNetSectCoeff. The effective-section
        /// record carries a member of the same name.
        /// </summary>
        [DataMemberAttribute(Name = ("dNetSectCoeff"))]
        public double dNetSectCoeff
        {
            get
            {
                return this._dNetSectCoeff;
            }
            set
            {
                this._dNetSectCoeff = value;
            }
        }
    }
    /// <summary>
    /// Holds the effective-section values for a calculation point. It lives by value inside
    /// XMLCheckParameters, so an unset effectiveSectInfo reads as bVaild false with every number 0.
    /// </summary>
    public struct XMLOutEffectiveSectInfo
    {
        /// <summary>
        /// The field, property and key all share the spelling bVaild, and readers of the JSON must
        /// match it exactly.
        /// </summary>
        private bool _bVaild;
        private double _dA;
        private double _Ix, _Iy, _W1x, _W2x, _W1y, _W2y;
        private double _ex, _ey;/**< 有效截面形心相对于计算点的位置, m */
        private double _dNetSectCoeff;
        private double _dFlagCalcWe;
        private double _dWebCalcCoeff;

        [DataMember(Name = ("bVaild"))]
        public bool bVaild
        {
            // U1 on the get and set makes this bool cross to native code as a single byte rather
            // than the four-byte default for bool.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this._bVaild;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this._bVaild = value;
            }
        }
        /// <summary>
        /// The property is Area, but the attribute names the key dA, matching the plain section
        /// record.
        /// </summary>
        [DataMemberAttribute(Name = ("dA"))]
        public double Area
        {
            get
            {
                return this._dA;
            }
            set
            {
                this._dA = value;
            }
        }
        [DataMemberAttribute(Name = ("Ix"))]
        public double Ix
        {
            get
            {
                return this._Ix;
            }
            set
            {
                this._Ix = value;
            }
        }
        [DataMemberAttribute(Name = ("Iy"))]
        public double Iy
        {
            get
            {
                return this._Iy;
            }
            set
            {
                this._Iy = value;
            }
        }
        [DataMemberAttribute(Name = ("W1x"))]
        public double W1x
        {
            get
            {
                return this._W1x;
            }
            set
            {
                this._W1x = value;
            }
        }
        [DataMemberAttribute(Name = ("W2x"))]
        public double W2x
        {
            get
            {
                return this._W2x;
            }
            set
            {
                this._W2x = value;
            }
        }
        [DataMemberAttribute(Name = ("W1y"))]
        public double W1y
        {
            get
            {
                return this._W1y;
            }
            set
            {
                this._W1y = value;
            }
        }
        [DataMemberAttribute(Name = ("W2y"))]
        public double W2y
        {
            get
            {
                return this._W2y;
            }
            set
            {
                this._W2y = value;
            }
        }
        [DataMemberAttribute(Name = ("ex"))]
        public double ex
        {
            get
            {
                return this._ex;
            }
            set
            {
                this._ex = value;
            }
        }
        [DataMemberAttribute(Name = ("ey"))]
        public double ey
        {
            get
            {
                return this._ey;
            }
            set
            {
                this._ey = value;
            }
        }
        [DataMemberAttribute(Name = ("dNetSectCoeff"))]
        public double dNetSectCoeff
        {
            get
            {
                return this._dNetSectCoeff;
            }
            set
            {
                this._dNetSectCoeff = value;
            }
        }
        [DataMemberAttribute(Name = ("dFlagCalcWe"))]
        public double dFlagCalcWe
        {
            get
            {
                return this._dFlagCalcWe;
            }
            set
            {
                this._dFlagCalcWe = value;
            }
        }
        [DataMemberAttribute(Name = ("dWebCalcCoeff"))]
        public double dWebCalcCoeff
        {
            get
            {
                return this._dWebCalcCoeff;
            }
            set
            {
                this._dWebCalcCoeff = value;
            }
        }
    }
    /// <summary>
    /// Collects the per-point check values into one struct: coefficients, classification integers,
    /// ratio-and-limit pairs with their exceed flags, and an embedded effective-section record.
    /// Nothing here recomputes an exceed flag from its ratio and limit, so whoever fills the struct
    /// sets all three consistently. An unset instance has every number 0 and every flag false.
    /// </summary>
    [DataContract]
    public struct XMLCheckParameters
    {
        private double _dGama0;
        private double _dfy;
        private double _dEpsilonk;

        private int _nType_x;
        private int _nType_y;
        private double _dLamdax;
        private double _dLamday;
        private double _dLamdayz;

        private double _dPhibXBeam;
        /**< 临时用于关联梁侧向稳定系数 */
        private double _dPhibYBeam;
        /**< 临时用于关联梁侧向稳定系数 */
        private double _dPhibXAxis;
        /**< 临时用于关联柱侧向稳定系数 */
        private double _dPhibYAxis;
        /**< 临时用于关联柱侧向稳定系数 */
        private double _dAlpha0;
        /**< 临时用于关联弯扭屈曲系数 */
        private double _dGamaX;
        /**< 模型X方向的曲线方程系数 */
        private double _dGamaY;
        /**< 模型Y方向的曲线方程系数 */
        private double _dBeta_mx, _dBeta_my, _dBeta_tx, _dBeta_ty;
        /**< 等效弯矩系数 */
        private double _dYita;

        /**< 计算点截面的宽厚比等级 */
        private int _iSectWTRClass;
        /**< 塑性应变发展程度：1-全截面塑性 2-部分截面塑性 3-弹性 */
        private int _iFlagWTRClass;
        /**< 塑性应变发展程度结果值相对于截面宽厚比限值的大小比值 */
        private double _dFlagWTR;
        /**< 塑性应变发展程度限值：全截面塑性--1，部分截面塑性--2 */
        private double _dFlagWTRLimit;
        /**< 塑性应变发展程度判定值是否大于限值 */
        private bool _bFlagWTRExceedLimit;

        /**< 截面腹板受压区应变发展程度等级 */
        private int _iWebWTRClass;
        /**< 受压区部分截面腹板应变发展程度：1-全截面塑性 2-部分截面塑性 3-弹性 */
        private double _dWebWTR;
        /**< 受压区部分截面腹板应变发展程度最大值 */
        private double _dWebWTRLimit;
        /**< 受压区部分截面腹板应变发展程度是否大于限值 */
        private bool _bWebWTRExceedLimit;

        /// <summary>
        /// Held by value, so this struct's size includes the whole effective-section record.
        /// Copying the parameters also copies that record.
        /// </summary>
        private XMLOutEffectiveSectInfo _EffectiveSectInfo;
        private double _dBeta1;

        [DataMemberAttribute(Name = ("dGama0"))]
        public double dGama0
        {
            get
            {
                return this._dGama0;
            }
            set
            {
                this._dGama0 = value;
            }
        }
        [DataMemberAttribute(Name = ("dfy"))]
        public double dfy
        {
            get
            {
                return this._dfy;
            }
            set
            {
                this._dfy = value;
            }
        }
        [DataMemberAttribute(Name = ("dEpsilonk"))]
        public double dEpsilonk
        {
            get
            {
                return this._dEpsilonk;
            }
            set
            {
                this._dEpsilonk = value;
            }
        }
        /// <summary>
        /// Written as nTypex without the underscore; nType_y is written as nTypey in the same way.
        /// </summary>
        [DataMemberAttribute(Name = ("nTypex"))]
        public int nType_x
        {
            get
            {
                return this._nType_x;
            }
            set
            {
                this._nType_x = value;
            }
        }
        [DataMemberAttribute(Name = ("nTypey"))]
        public int nType_y
        {
            get
            {
                return this._nType_y;
            }
            set
            {
                this._nType_y = value;
            }
        }
        [DataMemberAttribute(Name = ("dLamdax"))]
        public double dLamdax
        {
            get
            {
                return this._dLamdax;
            }
            set
            {
                this._dLamdax = value;
            }
        }
        [DataMemberAttribute(Name = ("dLamday"))]
        public double dLamday
        {
            get
            {
                return this._dLamday;
            }
            set
            {
                this._dLamday = value;
            }
        }
        [DataMemberAttribute(Name = ("dLamdayz"))]
        public double dLamdayz
        {
            get
            {
                return this._dLamdayz;
            }
            set
            {
                this._dLamdayz = value;
            }
        }
        [DataMemberAttribute(Name = ("dPhibXBeam"))]
        public double dPhibXBeam
        {
            get
            {
                return this._dPhibXBeam;
            }
            set
            {
                this._dPhibXBeam = value;
            }
        }
        [DataMemberAttribute(Name = ("dPhibYBeam"))]
        public double dPhibYBeam
        {
            get
            {
                return this._dPhibYBeam;
            }
            set
            {
                this._dPhibYBeam = value;
            }
        }
        [DataMemberAttribute(Name = ("dPhibXAxis"))]
        public double dPhibXAxis
        {
            get
            {
                return this._dPhibXAxis;
            }
            set
            {
                this._dPhibXAxis = value;
            }
        }
        [DataMemberAttribute(Name = ("dPhibYAxis"))]
        public double dPhibYAxis
        {
            get
            {
                return this._dPhibYAxis;
            }
            set
            {
                this._dPhibYAxis = value;
            }
        }
        [DataMemberAttribute(Name = ("dAlpha0"))]
        public double dAlpha0
        {
            get
            {
                return this._dAlpha0;
            }
            set
            {
                this._dAlpha0 = value;
            }
        }
        [DataMemberAttribute(Name = ("dGamaX"))]
        public double dGamaX
        {
            get
            {
                return this._dGamaX;
            }
            set
            {
                this._dGamaX = value;
            }
        }
        [DataMemberAttribute(Name = ("dGamaY"))]
        public double dGamaY
        {
            get
            {
                return this._dGamaY;
            }
            set
            {
                this._dGamaY = value;
            }
        }
        [DataMemberAttribute(Name = ("dBeta_mx"))]
        public double dBeta_mx
        {
            get
            {
                return this._dBeta_mx;
            }
            set
            {
                this._dBeta_mx = value;
            }
        }
        [DataMemberAttribute(Name = ("dBeta_my"))]
        public double dBeta_my
        {
            get
            {
                return this._dBeta_my;
            }
            set
            {
                this._dBeta_my = value;
            }
        }
        [DataMemberAttribute(Name = ("dBeta_tx"))]
        public double dBeta_tx
        {
            get
            {
                return this._dBeta_tx;
            }
            set
            {
                this._dBeta_tx = value;
            }
        }
        [DataMemberAttribute(Name = ("dBeta_ty"))]
        public double dBeta_ty
        {
            get
            {
                return this._dBeta_ty;
            }
            set
            {
                this._dBeta_ty = value;
            }
        }
        [DataMemberAttribute(Name = ("dYita"))]
        public double dYita
        {
            get
            {
                return this._dYita;
            }
            set
            {
                this._dYita = value;
            }
        }


        /// <summary>
        /// Stored as a plain int with no range check. Any integer a writer puts here is serialized
        /// unchanged, including values outside the classes that the field comments list.
        /// </summary>
        [DataMemberAttribute(Name = ("iSectWTRClass"))]
        public int iSectWTRClass
        {
            get
            {
                return this._iSectWTRClass;
            }
            set
            {
                this._iSectWTRClass = value;
            }
        }
        [DataMemberAttribute(Name = ("iFlagWTRClass"))]
        public int iFlagWTRClass
        {
            get
            {
                return this._iFlagWTRClass;
            }
            set
            {
                this._iFlagWTRClass = value;
            }
        }

        /// <summary>
        /// Like dWebWTR, this ratio is stored as given. The exceed flag that goes with it is a
        /// separate member set by the writer, not derived here.
        /// </summary>
        [DataMemberAttribute(Name = ("dFlagWTR"))]
        public double dFlagWTR
        {
            get
            {
                return this._dFlagWTR;
            }
            set
            {
                this._dFlagWTR = value;
            }
        }
        [DataMemberAttribute(Name = ("dFlagWTRLimit"))]
        public double dFlagWTRLimit
        {
            get
            {
                return this._dFlagWTRLimit;
            }
            set
            {
                this._dFlagWTRLimit = value;
            }
        }
        [DataMemberAttribute(Name = ("bFlagWTRExceedLimit"))]
        public bool bFlagWTRExceedLimit
        {
            // One-byte marshalling as for the other bool members in this file, so native code sees
            // 0 or 1 in a single byte.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this._bFlagWTRExceedLimit;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this._bFlagWTRExceedLimit = value;
            }
        }

        [DataMemberAttribute(Name = ("iWebWTRClass"))]
        public int iWebWTRClass
        {
            get
            {
                return this._iWebWTRClass;
            }
            set
            {
                this._iWebWTRClass = value;
            }
        }
        [DataMemberAttribute(Name = ("dWebWTR"))]
        public double dWebWTR
        {
            get
            {
                return this._dWebWTR;
            }
            set
            {
                this._dWebWTR = value;
            }
        }
        [DataMemberAttribute(Name = ("dWebWTRLimit"))]
        public double dWebWTRLimit
        {
            get
            {
                return this._dWebWTRLimit;
            }
            set
            {
                this._dWebWTRLimit = value;
            }
        }
        /// <summary>
        /// Set independently of dWebWTR and dWebWTRLimit. A record can carry a flag that disagrees
        /// with the two numbers if the writer does not keep them in step.
        /// </summary>
        [DataMemberAttribute(Name = ("bWebWTRExceedLimit"))]
        public bool bWebWTRExceedLimit
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this._bWebWTRExceedLimit;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this._bWebWTRExceedLimit = value;
            }
        }
        /// <summary>
        /// Because the struct is held by value, this getter returns a copy: assigning
        /// effectiveSectInfo.Area directly will not compile. To change one member, read the struct
        /// into a local, modify it, and assign it back through this property.
        /// </summary>
        [DataMemberAttribute(Name = ("EffectiveSectInfo"))]
        public XMLOutEffectiveSectInfo effectiveSectInfo
        {
            get
            {
                return this._EffectiveSectInfo;
            }
            set
            {
                this._EffectiveSectInfo = value;
            }
        }
        [DataMemberAttribute(Name = ("dBeta1"))]
        public double dBeta1
        {
            get
            {
                return this._dBeta1;
            }
            set
            {
                this._dBeta1 = value;
            }
        }
    }
    /// <summary>
    /// Holds weld section properties, embedded by value in XMLWeldCheckParameters. As in the other
    /// section records, Area is written as dA, and each remaining member uses its property name as
    /// the key.
    /// </summary>
    [DataContract]
    public struct XMLWeldSectInfo
    {
        private double _dA;
        private double _dTw, _dTf , _ex, _ey, _Ix, _Iy, _J, _Wx, _Wy;
        private double _Sx, _Sy;

        [DataMemberAttribute(Name = ("dA"))]
        public double Area
        {
            get
            {
                return this._dA;
            }
            set
            {
                this._dA = value;
            }
        }
        [DataMemberAttribute(Name = ("dTw"))]
        public double dTw
        {
            get
            {
                return this._dTw;
            }
            set
            {
                this._dTw = value;
            }
        }
        [DataMemberAttribute(Name = ("dTf"))]
        public double dTf
        {
            get
            {
                return this._dTf;
            }
            set
            {
                this._dTf = value;
            }
        }
        [DataMemberAttribute(Name = ("ex"))]
        public double ex
        {
            get
            {
                return this._ex;
            }
            set
            {
                this._ex = value;
            }
        }
        [DataMemberAttribute(Name = ("ey"))]
        public double ey
        {
            get
            {
                return this._ey;
            }
            set
            {
                this._ey = value;
            }
        }
        [DataMemberAttribute(Name = ("Ix"))]
        public double Ix
        {
            get
            {
                return this._Ix;
            }
            set
            {
                this._Ix = value;
            }
        }
        [DataMemberAttribute(Name = ("Iy"))]
        public double Iy
        {
            get
            {
                return this._Iy;
            }
            set
            {
                this._Iy = value;
            }
        }
        [DataMemberAttribute(Name = ("J"))]
        public double J
        {
            get
            {
                return this._J;
            }
            set
            {
                this._J = value;
            }
        }
        [DataMemberAttribute(Name = ("Wx"))]
        public double Wx
        {
            get
            {
                return this._Wx;
            }
            set
            {
                this._Wx = value;
            }
        }
        [DataMemberAttribute(Name = ("Wy"))]
        public double Wy
        {
            get
            {
                return this._Wy;
            }
            set
            {
                this._Wy = value;
            }
        }
        [DataMemberAttribute(Name = ("Sx"))]
        public double Sx
        {
            get
            {
                return this._Sx;
            }
            set
            {
                this._Sx = value;
            }
        }
        [DataMemberAttribute(Name = ("Sy"))]
        public double Sy
        {
            get
            {
                return this._Sy;
            }
            set
            {
                this._Sy = value;
            }
        }
    }
    /// <summary>
    /// Records one check outcome: the computed value, its limit and a pass flag, kept as separate
    /// members with no code deriving bValid from the two numbers. Because it is a struct stored in
    /// List&lt;XMLCheckResult&gt;, list[i] returns a copy. To change a result, copy it out, modify
    /// it, and write it back with list[i] = copy.
    /// </summary>
    [DataContract]
    public struct XMLCheckResult
    {
        /**< 结果类型： 1--弯矩作用平面内的平面稳定性 2--弯矩作用平面外稳定性 3--抗拉强度 4--抗压强度 5--抗剪强度*/
        private int _iCheckType;
        /**< 计算结果值 */
        private double _ResultValue;
        /**< 限值 */
        private double _LimitValue;
        /**< false:未通过 */
        private bool _bValid;

        private int _iSectIdx;
        /**< 应力点对应的截面ID */
        private int _iGroupIdx;
        private int _iCodeItem;
        /**< 结构抗力调整系数 */
        private double _dGamaRE;

        private double _df;
        /**< 采用的钢材设计强度值 */

        [DataMemberAttribute(Name = ("iType"))]
        public int iCheckType
        {
            get
            {
                return this._iCheckType;
            }
            set
            {
                this._iCheckType = value;
            }
        }
        /// <summary>
        /// The property is ResultValue, but the key in the file is dResult.
        /// </summary>
        [DataMemberAttribute(Name = ("dResult"))]
        public double ResultValue
        {
            get
            {
                return this._ResultValue;
            }
            set
            {
                this._ResultValue = value;
            }
        }
        /// <summary>
        /// The property is LimitValue, but the key in the file is dLimit.
        /// </summary>
        [DataMemberAttribute(Name = ("dLimit"))]
        public double LimitValue
        {
            get
            {
                return this._LimitValue;
            }
            set
            {
                this._LimitValue = value;
            }
        }
        /// <summary>
        /// Written under the key bValid and marshalled as a single byte. A default-constructed
        /// result has this false until a writer sets it.
        /// </summary>
        [DataMemberAttribute(Name = ("bValid"))]
        public bool bValid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this._bValid;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this._bValid = value;
            }
        }

        /// <summary>
        /// A plain int with no bounds check. Nothing here verifies that it indexes an existing
        /// section.
        /// </summary>
        [DataMemberAttribute(Name = ("iSectIdx"))]
        public int iSectIdx
        {
            get
            {
                return this._iSectIdx;
            }
            set
            {
                this._iSectIdx = value;
            }
        }
        [DataMemberAttribute(Name = ("iGroupIdx"))]
        public int iGroupIdx
        {
            get
            {
                return this._iGroupIdx;
            }
            set
            {
                this._iGroupIdx = value;
            }
        }
        [DataMemberAttribute(Name = ("iCodeItem"))]
        public int iCodeItem
        {
            get
            {
                return this._iCodeItem;
            }
            set
            {
                this._iCodeItem = value;
            }
        }

        [DataMemberAttribute(Name = ("dGamaRE"))]
        public double dGamaRE
        {
            get
            {
                return this._dGamaRE;
            }
            set
            {
                this._dGamaRE = value;
            }
        }
        [DataMemberAttribute(Name = ("df"))]
        public double df
        {
            get
            {
                return this._df;
            }
            set
            {
                this._df = value;
            }
        }

    }

    /// <summary>
    /// Holds the weld check inputs and intermediate values. Unlike the structs above it is a class,
    /// so the XMLWeldCheckResult that owns one shares that same instance with any caller that reads
    /// chkParameters and changes it.
    /// </summary>
    [DataContract]
    public class XMLWeldCheckParameters
    {
        private double _dGama0;
        private double _dHfMin;
        private double _dHfMax;
        private double _dHf;
        private double _dWeldAngle;
        private double _dHe;
        /**< 角焊缝有效截面积 */
        private double _dNLw;
        private double _dAN;
        private double _dN1Lw;

        private double _dOverlapLen;
        /**< 搭接长度 */
        private bool _bOverlapConnect;
        /**< 截面*/
        private double _dK1;
        /**< 搭接角焊缝系数 */
        private double _dK2;

        /**< 角焊缝计算长度 */
        private double _dEndN;
        /**< ( aN0' / l >= 25)--(6.4.1-10b,c中的 2^0.5 * 4eN0' /l) */
        private double _dVLw;
        private double _dAV;
        /**< 角焊缝有效截面积 */

        private double _ffw;
        private double _fcw;
        private double _ftw;
        private double _fvw;
        /**< 角焊缝强度设计值 */

        /**< 焊材材料XML文件中设定的材料ID */

        private int _iWeldRodType;
        private string _strWeldRodType;
        private int _iWeldConstructType;
        private int _iWeldQualityType;
        /**< 角焊缝受力特点：0--正面角焊缝 1--侧面角焊缝 2--混合 */
        private int _iSideWeld;
        /**< 正面角焊增大系数 */
        private double _dBetaf;

        private XMLWeldSectInfo _weldSectInfo;

        /// <summary>
        /// Leaves every number 0, the overlap flag false, strWeldRodType null and weldSectInfo all
        /// zeros. A null string is written to JSON as null, not as an empty string.
        /// </summary>
        public XMLWeldCheckParameters()
        {
        }

        [DataMemberAttribute(Name = ("dGama0"))]
        public double dGama0
        {
            get
            {
                return this._dGama0;
            }
            set
            {
                this._dGama0 = value;
            }
        }
        [DataMemberAttribute(Name = ("dHfMin"))]
        public double dHfMin
        {
            get
            {
                return this._dHfMin;
            }
            set
            {
                this._dHfMin = value;
            }
        }
        [DataMemberAttribute(Name = ("dHfMax"))]
        public double dHfMax
        {
            get
            {
                return this._dHfMax;
            }
            set
            {
                this._dHfMax = value;
            }
        }
        [DataMemberAttribute(Name = ("dHf"))]
        public double dHf
        {
            get
            {
                return this._dHf;
            }
            set
            {
                this._dHf = value;
            }
        }
        [DataMemberAttribute(Name = ("dWeldAngle"))]
        public double dWeldAngle
        {
            get
            {
                return this._dWeldAngle;
            }
            set
            {
                this._dWeldAngle = value;
            }
        }
        [DataMemberAttribute(Name = ("dHe"))]
        public double dHe
        {
            get
            {
                return this._dHe;
            }
            set
            {
                this._dHe = value;
            }
        }
        [DataMemberAttribute(Name = ("dNLw"))]
        public double dNLw
        {
            get
            {
                return this._dNLw;
            }
            set
            {
                this._dNLw = value;
            }
        }
        [DataMemberAttribute(Name = ("dAN"))]
        public double dAN
        {
            get
            {
                return this._dAN;
            }
            set
            {
                this._dAN = value;
            }
        }
        [DataMemberAttribute(Name = ("dN1Lw"))]
        public double dN1Lw
        {
            get
            {
                return this._dN1Lw;
            }
            set
            {
                this._dN1Lw = value;
            }
        }
        [DataMemberAttribute(Name = ("dOverlapLen"))]
        public double dOverlapLen
        {
            get
            {
                return this._dOverlapLen;
            }
            set
            {
                this._dOverlapLen = value;
            }
        }
        /// <summary>
        /// One-byte marshalled like the other flags here. It is the only bool in this class.
        /// </summary>
        [DataMemberAttribute(Name = ("bOverlapConnect"))]
        public bool bOverlapConnect
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this._bOverlapConnect;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this._bOverlapConnect = value;
            }
        }
        [DataMemberAttribute(Name = ("dK1"))]
        public double dK1
        {
            get
            {
                return this._dK1;
            }
            set
            {
                this._dK1 = value;
            }
        }
        [DataMemberAttribute(Name = ("dK2"))]
        public double dK2
        {
            get
            {
                return this._dK2;
            }
            set
            {
                this._dK2 = value;
            }
        }
        [DataMemberAttribute(Name = ("dEndN"))]
        public double dEndN
        {
            get
            {
                return this._dEndN;
            }
            set
            {
                this._dEndN = value;
            }
        }
        [DataMemberAttribute(Name = ("dVLw"))]
        public double dVLw
        {
            get
            {
                return this._dVLw;
            }
            set
            {
                this._dVLw = value;
            }
        }
        [DataMemberAttribute(Name = ("dAV"))]
        public double dAV
        {
            get
            {
                return this._dAV;
            }
            set
            {
                this._dAV = value;
            }
        }
        [DataMemberAttribute(Name = ("ffw"))]
        public double ffw
        {
            get
            {
                return this._ffw;
            }
            set
            {
                this._ffw = value;
            }
        }
        [DataMemberAttribute(Name = ("fcw"))]
        public double fcw
        {
            get
            {
                return this._fcw;
            }
            set
            {
                this._fcw = value;
            }
        }
        [DataMemberAttribute(Name = ("ftw"))]
        public double ftw
        {
            get
            {
                return this._ftw;
            }
            set
            {
                this._ftw = value;
            }
        }
        [DataMemberAttribute(Name = ("fvw"))]
        public double fvw
        {
            get
            {
                return this._fvw;
            }
            set
            {
                this._fvw = value;
            }
        }
        /// <summary>
        /// Kept alongside strWeldRodType, and nothing here keeps the integer and the string in
        /// agreement.
        /// </summary>
        [DataMemberAttribute(Name = ("iWeldRodType"))]
        public int iWeldRodType
        {
            get
            {
                return this._iWeldRodType;
            }
            set
            {
                this._iWeldRodType = value;
            }
        }
        /// <summary>
        /// The only reference-typed member apart from the record itself. It is null until set, both
        /// in code-built instances and after reading a file that lacks the key.
        /// </summary>
        [DataMemberAttribute(Name = ("strWeldRodType"))]
        public string strWeldRodType
        {
            get
            {
                return this._strWeldRodType;
            }
            set
            {
                this._strWeldRodType = value;
            }
        }
        [DataMemberAttribute(Name = ("iWeldConstructType"))]
        public int iWeldConstructType
        {
            get
            {
                return this._iWeldConstructType;
            }
            set
            {
                this._iWeldConstructType = value;
            }
        }
        [DataMemberAttribute(Name = ("iWeldQualityType"))]
        public int iWeldQualityType
        {
            get
            {
                return this._iWeldQualityType;
            }
            set
            {
                this._iWeldQualityType = value;
            }
        }
        /// <summary>
        /// Stored as a plain int; the field comment lists the expected codes, but no check limits
        /// the value to them.
        /// </summary>
        [DataMemberAttribute(Name = ("iSideWeld"))]
        public int iSideWeld
        {
            get
            {
                return this._iSideWeld;
            }
            set
            {
                this._iSideWeld = value;
            }
        }
        [DataMemberAttribute(Name = ("dBetaf"))]
        public double dBetaf
        {
            get
            {
                return this._dBetaf;
            }
            set
            {
                this._dBetaf = value;
            }
        }

        /// <summary>
        /// Returns a copy of the embedded struct, so setting weldSectInfo.Area directly will not
        /// compile. Modify a local copy and assign it back through this property.
        /// </summary>
        [DataMemberAttribute(Name = ("weldSectInfo"))]
        public XMLWeldSectInfo weldSectInfo
        {
            get
            {
                return this._weldSectInfo;
            }
            set
            {
                this._weldSectInfo = value;
            }
        }
    }
    /// <summary>
    /// Pairs a list of individual weld check outcomes with one XMLWeldCheckParameters. The
    /// constructor allocates both, so a result built in code always has a non-null list and
    /// parameters. A deserialized result skips the constructor, and either member is null if its
    /// key is missing.
    /// </summary>
    [DataContract]
    public class XMLWeldCheckResult
    {
        private List<XMLCheckResult> _CheckDatas;
        private XMLWeldCheckParameters _chkParameters;

        public XMLWeldCheckResult()
        {
            _CheckDatas = new List<XMLCheckResult>();
            _chkParameters = new XMLWeldCheckParameters();
        }

        /// <summary>
        /// Written under the key CheckDatas. Entries are XMLCheckResult structs, so changing one
        /// means replacing it in the list, as noted on that type.
        /// </summary>
        [DataMemberAttribute(Name = ("CheckDatas"))]
        public List<XMLCheckResult> CheckDatas
        {
            get
            {
                return this._CheckDatas;
            }
            set
            {
                this._CheckDatas = value;
            }
        }

        /// <summary>
        /// The property is chkParameters, but the JSON key is CheckParameters. The setter accepts
        /// null and stores it as given.
        /// </summary>
        [DataMemberAttribute(Name = ("CheckParameters"))]
        public XMLWeldCheckParameters chkParameters
        {
            get
            {
                return this._chkParameters;
            }
            set
            {
                this._chkParameters = value;
            }
        }
    }
    #endregion
}
