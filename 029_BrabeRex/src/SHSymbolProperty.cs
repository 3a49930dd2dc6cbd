/*
 * Serializable type-level data for a hanger or support symbol: ID, name, article number, range
 * conditions, numeric type parameters, install points, and two sub-part spec dictionaries. The
 * copy constructor rebuilds each collection with new element objects, so the copy can be edited
 * apart from its source. Collections marked OptionalField or NonSerialized may be null after
 * deserialization and are treated as empty when copied.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrabeRex
{
    [Serializable]
    public class SHSymbolProperty
    {
        public string ID;
        private string bph;
        public List<SHConditionProperty> ConditionPropertyList;
        /// <summary>
        /// Not serialized, so after deserialization TypeParameters is null. The copy constructor
        /// then treats it as empty.
        /// </summary>
        [NonSerialized]
        public Dictionary<string, double> TypeParameters;
        [OptionalField(VersionAdded = 3)]
        public Dictionary<string, RootInstallInfo> InstallPointsList;
        public Dictionary<int, SubPartSpecProperty> SubPartSpecList;
        [OptionalField(VersionAdded = 4)]
        public Dictionary<int, SubPartSpecED> SubPartSpecEDList;

        [OptionalField(VersionAdded = 5)]
        public string ArticleNo;
        public SHSymbolProperty(SHSymbolProperty sourceSHSymbol)
        {
            this.ID = sourceSHSymbol.ID;
            this.bph = sourceSHSymbol.bph;

            this.ArticleNo = sourceSHSymbol.ArticleNo;

            this.SubPartSpecList = new Dictionary<int, SubPartSpecProperty>();
            // The source's SubPartSpecList and ConditionPropertyList must not be null, because
            // neither is guarded like the later collections.
            foreach (var subPartSpec in sourceSHSymbol.SubPartSpecList)
            {
                this.SubPartSpecList.Add(subPartSpec.Key, new SubPartSpecProperty(subPartSpec.Value.ID, subPartSpec.Value.Specification, subPartSpec.Value.ArticleNo,
                    subPartSpec.Value.IsSpecInit, subPartSpec.Value.Count, subPartSpec.Value.UnitWeight, subPartSpec.Value.UnitPrice, subPartSpec.Value.UserDef1,
                    subPartSpec.Value.UserDef2, subPartSpec.Value.UserDef3));
            }

            this.ConditionPropertyList = new List<SHConditionProperty>();
            foreach (var curInfo in sourceSHSymbol.ConditionPropertyList)
            {
                // Each condition is a new object, so changing bounds or operators on the copy does
                // not affect the source's conditions.
                this.ConditionPropertyList.Add(new SHConditionProperty(curInfo));
            }

            this.TypeParameters = new Dictionary<string, double>();
            foreach (var typeParamter in sourceSHSymbol.TypeParameters ?? new Dictionary<string, double>())
            {
                this.TypeParameters.Add(typeParamter.Key, typeParamter.Value);
            }

            this.InstallPointsList = new Dictionary<string, RootInstallInfo>();
            foreach (var curInstallationPoint in sourceSHSymbol.InstallPointsList ?? new Dictionary<string, RootInstallInfo>())
            {
                // Only the connection mode and bolt layout are passed, and unlike the
                // SHInstanceProperty copy, IsEditablePro is not carried over.
                this.InstallPointsList.Add(curInstallationPoint.Key, new RootInstallInfo(curInstallationPoint.Value.CurConnectionMode, curInstallationPoint.Value.CurBoltLayout));
            }

            this.SubPartSpecEDList = new Dictionary<int, SubPartSpecED>();
            // SubPartSpecEDList is null for data without the VersionAdded 4 field, and each
            // present entry goes through the SubPartSpecED copy constructor.
            foreach (var curSubPart in sourceSHSymbol.SubPartSpecEDList ?? new Dictionary<int, SubPartSpecED>())
            {
                this.SubPartSpecEDList.Add(curSubPart.Key, new SubPartSpecED(curSubPart.Value));
            }
        }

        public SHSymbolProperty()
        {
            this.SubPartSpecList = new Dictionary<int, SubPartSpecProperty>();
            this.ConditionPropertyList = new List<SHConditionProperty>();
            this.TypeParameters = new Dictionary<string, double>();
            this.InstallPointsList = new Dictionary<string, RootInstallInfo>();
            this.SubPartSpecEDList = new Dictionary<int, SubPartSpecED>();

            // ArticleNo is empty here, but older data lacking the VersionAdded 5 field
            // deserializes it as null.
            this.ArticleNo = "";
        }

        /// <summary>
        /// Name reads and writes bph, the same field the copy constructor takes from its source.
        /// </summary>
        public string Name
        {
            get { return bph; }
            set { bph = value; }
        }
    }
}
