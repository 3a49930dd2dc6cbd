/*
 * A serializable specification line for one sub-part, holding its ID, specification text, count,
 * unit weight and price, three user-defined values and an article number. Every field is a value
 * type or a string, so both the ten-argument constructor and the copy constructor produce an
 * object independent of its source.
 */
using System;
using System.Runtime.Serialization;

namespace BrabeRex
{
    [Serializable]
    public class SubPartSpecProperty
    {
        /// <summary>
        /// articleNo is the third parameter even though ArticleNo is assigned last, so callers must
        /// pass it right after the specification.
        /// </summary>
        public SubPartSpecProperty(int ID, string spec, string articleNo, bool isSpecInit, int count, double unitweight, double unitprice, int userdef1, string userdef2, double userdef3)
        {
            this.ID = ID;
            this.Specification = spec;
            this.IsSpecInit = isSpecInit;
            this.Count = count;
            this.UnitWeight = unitweight;
            this.UnitPrice = unitprice;
            this.UserDef1 = userdef1;
            this.UserDef2 = userdef2;
            this.UserDef3 = userdef3;
            this.ArticleNo = articleNo;
        }

        public SubPartSpecProperty(SubPartSpecProperty subPartSpec)
        {
            this.ID = subPartSpec.ID;
            this.Specification = subPartSpec.Specification;
            this.IsSpecInit = subPartSpec.IsSpecInit;
            this.Count = subPartSpec.Count;
            this.UnitWeight = subPartSpec.UnitWeight;
            this.UnitPrice = subPartSpec.UnitPrice;
            this.UserDef1 = subPartSpec.UserDef1;
            this.UserDef2 = subPartSpec.UserDef2;
            this.UserDef3 = subPartSpec.UserDef3;
            this.ArticleNo = subPartSpec.ArticleNo;
        }

        /// <summary>
        /// Fields not set here keep their defaults: ID and Count 0, and Specification and UserDef2
        /// null.
        /// </summary>
        public SubPartSpecProperty()
        {
            this.IsSpecInit = false;
            this.ArticleNo = "";
        }

        public int ID;
        public string Specification;
        public bool IsSpecInit;
        public int Count;
        /// <summary>
        /// Data saved before the VersionAdded 2 fields existed loads them as 0 or null.
        /// </summary>
        [OptionalField(VersionAdded = 2)]
        public double UnitWeight;
        [OptionalField(VersionAdded = 2)]
        public double UnitPrice;
        [OptionalField(VersionAdded = 2)]
        public int UserDef1;
        [OptionalField(VersionAdded = 2)]
        public string UserDef2;
        [OptionalField(VersionAdded = 2)]
        public double UserDef3;
        [OptionalField(VersionAdded = 3)]
        public string ArticleNo;
    }
}
