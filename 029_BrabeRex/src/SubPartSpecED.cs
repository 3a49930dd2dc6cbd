using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BrabeRex
{
    [Serializable]
    public class SubPartSpecED
    {
        public int                                                          ID;
        /// <summary>
        /// Maps family ID to its allowed spec IDs. A null list means every spec of that family is
        /// allowed; an empty list allows none; a missing key leaves the family out.
        /// </summary>
        public Dictionary<String, List<String>>                             avPartSpecList;

        #region SubPartSpecED

        //copy constructor
        public SubPartSpecED(SubPartSpecED partSpecED)
        {
            this.ID = partSpecED.ID;
            this.avPartSpecList = new Dictionary<String, List<String>>();
            // Each list is copied so later edits on either object do not reach the other; null
            // lists stay null to keep the all-available meaning. A null source map, which the
            // queries treat as empty, gives an empty map.
            foreach (KeyValuePair<String, List<String>> kvp in partSpecED.avPartSpecList ?? new Dictionary<String, List<String>>())
            {
                if (kvp.Value != null)
                {
                    List<String> vlist = new List<String>();
                    foreach (String s in kvp.Value)
                        vlist.Add(s);
                    this.avPartSpecList.Add(kvp.Key, vlist);
                }
                else
                    this.avPartSpecList.Add(kvp.Key, null);
            }
            
            return;
        }
        
		//<summary>set partSpec ID </summary>
		public SubPartSpecED(Int32 id)
		{
			// Leaves the map null; the add methods create it on first use and the queries treat
			// null as empty.
			this.ID = id;
		}

        /// <summary>
        /// central constructor
        /// </summary>
        public SubPartSpecED()
        {
            this.avPartSpecList = new Dictionary<String,List<String>>();
        }
        #endregion

        /// <summary>
        /// Marshals the result as a one-byte boolean for native callers.
        /// </summary>
        [return:MarshalAs(UnmanagedType.U1)]
        public Boolean AddPartSpecED(String strPartSpecID, String strPartFamilyID)
        {
            // Adding a spec that is already listed changes nothing but still returns true.
            if (!String.IsNullOrWhiteSpace(strPartSpecID) && !String.IsNullOrWhiteSpace(strPartFamilyID))
            {
                if (this.avPartSpecList == null)
                    this.avPartSpecList = new Dictionary<String, List<String>>();

                //if not TK Family then create list
                if (!this.avPartSpecList.ContainsKey(strPartFamilyID))
                    this.avPartSpecList.Add(strPartFamilyID, new List<String>());

                //if PartSpecID does not exist in list then add id to list
                if (!this.avPartSpecList[strPartFamilyID].Contains(strPartSpecID))
                    this.avPartSpecList[strPartFamilyID].Add(strPartSpecID);
                
                return true;
            }
            return false;
        }

        /// <summary>
        /// used for AV pipes (all specs are available)
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean AddPartAllSpecED(String strPartFamilyID)
        {
            if (String.IsNullOrWhiteSpace(strPartFamilyID))
                return false;

            if (this.avPartSpecList == null)
                this.avPartSpecList = new Dictionary<String, List<String>>();

            //if not family then create list
            if (!this.avPartSpecList.ContainsKey(strPartFamilyID))
                this.avPartSpecList.Add(strPartFamilyID, null);
            else
            {
                //inner list must be empty
                if (this.avPartSpecList[strPartFamilyID] != null)
                {
                    this.avPartSpecList[strPartFamilyID].Clear();
                    // Null rather than an empty list, because an empty list would mean no spec of
                    // this family is available.
                    this.avPartSpecList[strPartFamilyID] = null;
                }
            }
            return true;
        }

        /// <summary>
        /// removePartSpecED
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean RemovePartSpecED(String strPartSpecID, String strPartFamilyID)
        {
            if (!String.IsNullOrWhiteSpace(strPartSpecID) && !String.IsNullOrWhiteSpace(strPartFamilyID))
            {
                //if this.PartSpecED_Database exist and key exist and list contains id inside then remove it
                if( this.avPartSpecList != null && this.avPartSpecList.ContainsKey(strPartFamilyID) && this.avPartSpecList[strPartFamilyID] != null && this.avPartSpecList[strPartFamilyID].Contains(strPartSpecID))
                {
                    // A family marked all-available (null list) is not matched above, so it stays
                    // all-available and false is returned. Removing the last spec leaves an empty
                    // list, so the family is still known but allows nothing.
                    this.avPartSpecList[strPartFamilyID].Remove(strPartSpecID);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// IsMyFamily
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsMyFamily(String strPartFamilyID)
        {
            if (String.IsNullOrWhiteSpace(strPartFamilyID))
                return false;

            if (this.avPartSpecList != null && this.avPartSpecList.ContainsKey(strPartFamilyID))
                return true;

            return false;
        }

        /// <summary>
        /// IsMyPartSpec
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsMyPartSpec(String strPartSpecID, String strPartFamilyID)
        {
            //if both ids are not empty
            if (!String.IsNullOrWhiteSpace(strPartSpecID) && !String.IsNullOrWhiteSpace(strPartFamilyID))
            {
                //db exists and family exists 
                if (this.avPartSpecList != null && this.avPartSpecList.ContainsKey(strPartFamilyID))
                {
                    //id is contained or all is available 
                    if (this.avPartSpecList[strPartFamilyID] == null || this.avPartSpecList[strPartFamilyID].Contains(strPartSpecID))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// resetPartSpecED
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean ResetSubPartSpecED()
        {
            if (this.avPartSpecList == null)
                this.avPartSpecList = new Dictionary<String, List<String>>();
            else
            {                
                // Inner lists are emptied too, so any other holder of one of these lists sees it
                // empty afterward.
                foreach (KeyValuePair<String, List<String>> kvp in this.avPartSpecList)
                {
                    if (kvp.Value != null)
                        kvp.Value.Clear();
                }
                this.avPartSpecList.Clear();
            }
            
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsEmptyPartSpecED()
        {
            if (this.avPartSpecList == null || this.avPartSpecList.Count < 1)
                return true;
            else
                return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean IsAvailableSpec(String familyCode, String symbolGuid)
        {
            // Only null is rejected here; blank codes go on to the lookup.
            if (familyCode == null || symbolGuid == null)
				return false;

            // A null or empty map means no restriction, so any spec counts as available here,
            // whereas IsMyPartSpec and IsMyFamily return false in that state.
            if (this.avPartSpecList == null || this.avPartSpecList.Count < 1)
				return true;

			if (!this.avPartSpecList.ContainsKey(familyCode))
				return false;
            
            if (this.avPartSpecList[familyCode] == null) //all is available
				return true;
            else
                return this.avPartSpecList[familyCode].Contains(symbolGuid); //one case
		}

    }
}
