using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.IO;
using System.Threading;

using MagiQpdSrv;
using QProductBrowse.QProductBrowserForm.QProductBrowseThreading;


namespace QProductBrowse.Common
{
    /// <summary>
    /// Static utility methods related to product items shown to user
    /// in the browser. Also implements IComparer interface for sorting
    /// product items.
    /// </summary>
    class CProductItemUtils : IComparer
    {
        /// <summary>
        /// If the provided object is a kind of CFlowProduct then the
        /// method just return it. If not then flow product calculator
        /// is produced and performance data from product item
        /// provided as the 1st argument.
        /// </summary>
        /// <param name="psi">
        /// From which performance data is got if
        /// calculator needs to be produced.
        /// </param>
        /// <param name="fpc">
        /// One of possible calculator objects.
        /// </param>
        public static void getFlowProductOf(CProductSearchItem psi, ref CFlowProductCalculator fpc)
        {
            // Only a null fpc is filled in; a non-null calculator is left untouched and gets no
            // units applied. Performance data is loaded only for size or family items that are
            // flow items; otherwise an empty calculator is returned with units applied. The
            // singleton searcher is used, not the per-thread one.
            if (fpc == null)
            {
                fpc = new CFlowProductCalculator();
                if (psi != null)
                {
                    if (psi.isProductSize() || psi.isProductFamily())
                    {
                        if (psi.isFlowProductItem())
                        {
                            CProductSearchManager.instance.productSearcher.getAsFlowProduct(ref psi, ref fpc);
                        }
                    }
                }
                // Set "standard" sonud value label!
                fpc.setSoundValueLabel("Lp10A");
                // And apply current system units also!
                QProductBrowse.Common.CProcessPresentation.applyActivePresentationUnits(fpc);
            }
        }

        /// <summary>
        /// If the provided object is a kind of CRadiatorCalculator then
        /// the method just return it. If not then radiator calculator is
        /// produced and 1st argument's performance data applied to it.
        /// </summary>
        /// <param name="psi">
        /// Performance data from this used to apply new calc object if necessary
        /// </param>
        /// <param name="rpc">
        /// new radiator calculator will be set here if necessary
        /// </param>
        public static void getRadiatorProductOf(CProductSearchItem psi, ref CRadiatorCalculator rpc)
        {
            // Same rule as getFlowProductOf: a non-null rpc is untouched, and data is loaded only
            // for radiator size or family items.
            if (rpc == null)
            {
                rpc = new CRadiatorCalculator();
                if (psi != null)
                {
                    if (psi.isProductSize() || psi.isProductFamily())
                    {
                        if (psi.isRadiatorItem())
                        {
                            CProductSearchManager.instance.productSearcher.getAsRadiatorProduct(ref psi, ref rpc);
                        }
                    }
                }
                QProductBrowse.Common.CProcessPresentation.applyActivePresentationUnits(rpc);
            }
        } // getRadiatorProductOf

        /// <summary>
        /// Utility for getting CAHUCalculator from given product search item
        /// </summary>
        /// <param name="psi">Product item to use as a base</param>
        /// <param name="apc">Final AHU calculator will be constructed to this</param>
        public static void getAhuProductOf(CProductSearchItem psi, ref CAHUCalculator apc)
        {
            // Same rule: only a null apc is built, and data is loaded only for AHU size or family
            // items.
            if (apc == null)
            {
                apc = new CAHUCalculator();
                if (psi != null)
                {
                    if (psi.isProductSize() || psi.isProductFamily())
                    {
                        if (psi.isAHUItem())
                        {
                            CProductSearchManager.instance.productSearcher.getAsAHUProduct(ref psi, ref apc);
                        }
                    }
                }
                QProductBrowse.Common.CProcessPresentation.applyActivePresentationUnits(apc);
            }
        }

        /// <summary>
        /// Utility for getting CPumpCalculator from given product item
        /// </summary>
        /// <param name="psi">Product item to use as a base</param>
        /// <param name="ppc">The pump calc object will be constructed to this</param>
        public static void getPumpProductOf(CProductSearchItem psi, ref CPumpCalculator ppc)
        {
            // Same rule: only a null ppc is built, and data is loaded only for pump size or family
            // items.
            if (ppc == null)
            {
                ppc = new CPumpCalculator();
                if (psi != null)
                {
                    if (psi.isProductSize() || psi.isProductFamily())
                    {
                        if (psi.isPumpItem())
                        {
                            CProductSearchManager.instance.productSearcher.getAsPumpProduct(ref psi, ref ppc);
                        }
                    }
                }
                QProductBrowse.Common.CProcessPresentation.applyActivePresentationUnits(ppc);
            }
        } // getPumpProductOf(...)

        /// <summary>
        /// Returns true if the selected partclass item is or has size/item
        /// which is flow product
        /// </summary>
        /// <param name="psi">product search item to test</param>
        public static bool isFlowProductItem(CProductSearchItem psi)
        {
            // A family or subfamily is classified by its first size node only. A failed lookup or
            // no size nodes gives false.
            bool isRightItem = psi.isFlowProductItem();
            if (!isRightItem)
            {
                if (psi.isProductFamily() || psi.isProductSubFamily())
                {
                    CProductSearchItem[] sizeNodes = new CProductSearchItem[] { };
                    if (!CProductSearchManager.instance.productSearcher.getSizeNodesOf(ref psi, ref sizeNodes))
                    {
                        return isRightItem;
                    }
                    foreach (CProductSearchItem sizeNode in sizeNodes)
                    {
                        // Check only 1st item
                        isRightItem = sizeNode.isFlowProductItem();
                        break;
                    }
                }
            }
            return isRightItem;
        } // isFlowProductItem

        /// <summary>
        /// Returns true if the given product search items part class ID
        /// belongs to pipe based components
        /// </summary>
        /// <param name="psi">Item to test</param>
        public static bool isPipeComponentProductItem(CProductSearchItem psi)
        {
            // Exact part class match, so any class not listed gives false.
            if (psi.pcId() == partClassId.PC_STYRVENTIL ||
                psi.pcId() == partClassId.PC_AUTOVENTIL ||
                psi.pcId() == partClassId.PC_REGLERVENTIL ||
                psi.pcId() == partClassId.PC_BLANDVENTIL ||
                psi.pcId() == partClassId.PC_DONVENTIL ||
                psi.pcId() == partClassId.PC_SJALVREGLERVENTIL)
            {
                return true;
            }    
            return false;
        } // isPipeComponentProductItem

        /// <summary>
        /// Returns true the given product search items part class ID
        /// belongs to pump based components
        /// </summary>
        /// <param name="psi">Item to test</param>
        public static bool isPumpProductItem(CProductSearchItem psi)
        {
            // Same first-size-node rule as isFlowProductItem.
            bool isRightItem = psi.isPumpItem();
            if (!isRightItem )
            {
                if (psi.isProductFamily() || psi.isProductSubFamily())
                {
                    CProductSearchItem[] sizeNodes = new CProductSearchItem[] { };
                    if (!CProductSearchManager.instance.productSearcher.getSizeNodesOf(ref psi, ref sizeNodes))
                    {
                        return isRightItem;
                    }
                    foreach (CProductSearchItem sizeNode in sizeNodes)
                    {
                        // Check only 1st item
                        isRightItem = sizeNode.isPumpItem();
                        break;
                    }
                }
            }
            return isRightItem;
        } // isPumpProductItem

        /// <summary>
        /// Returns true the given product search items part class ID
        /// belongs to radiator component.
        /// </summary>
        /// <param name="psi">Item to test</param>
        public static bool isRadiatorProductItem(CProductSearchItem psi)
        {
            return psi.isRadiatorItem();
        } // isRadiatorProductItem

        /// <summary>
        /// Returns true the given product search items part class ID
        /// belongs to AHU component.
        /// </summary>
        /// <param name="psi">Item to test</param>
        public static bool isAHUProductItem(CProductSearchItem psi)
        {
            return psi.isAHUItem();
        } // isAHUProductItem

        public static MagiQpdSrv.processId defaultProcessIdOf(CProductSearchItem psi)
        {
            // Flow items get the calculator default, radiators and pumps get heating, AHU items
            // get V_FILTER, and anything else gets PROCESS_NONE. Flow is tested first, and that
            // may build a whole calculator just to read the default.
            MagiQpdSrv.processId prId = MagiQpdSrv.processId.PROCESS_NONE;
            if (isFlowProductItem(psi))
            {
                CFlowProductCalculator fpc = null;
                // After this call fpc is always non-null.
                getFlowProductOf(psi, ref fpc);
                if (fpc != null)
                {
                    prId = fpc.getDefaultProcessId();
                }
            }
            else if (isRadiatorProductItem(psi))
            {
                prId = MagiQpdSrv.processId.PROCESS_HEATING;
            }
            else if (isPumpProductItem(psi))
			{
				prId = MagiQpdSrv.processId.PROCESS_HEATING;
			} // isPumpProductItem
			else if (isAHUProductItem(psi))
			{
				prId = MagiQpdSrv.processId.PROCESS_V_FILTER;
			} // isAHUItem
            return prId;
        } // defaultProcessIdOf

        /// <summary>
        /// Treeview can contain several different items which shall not categorize
        /// by level 1 categorize method. Especially Dimensioalinmi drawings
        /// and diagram items are collected into "Ongelmia - Missa viteissa?"
        /// wich should be generic for the whole database
        /// </summary>
        /// <param name="pcId">item to test</param>
        public static bool isCategorizablePartClass(MagiQpdSrv.partClassId pcId)
        {
            // Pipe accessories & dimension drawings
            if ((int)partClassId.PC_RUUVIT == (int)pcId || 
                (int)partClassId.PC_PULTIT == (int)pcId ||
                (int)partClassId.PC_MUTTERIT == (int)pcId ||
                (int)partClassId.PC_HYLSYT == (int)pcId ||
                (int)partClassId.PC_TIIVISTEET == (int)pcId ||
                (int)partClassId.PC_ESIEISTUKAT == (int)pcId ||
                (int)partClassId.PC_LIIPAISIMET == (int)pcId ||
                (int)partClassId.PC_LAPPUALUSLEVYT == (int)pcId ||
                (int)partClassId.PC_SAUMAT == (int)pcId ||
                (int)partClassId.PC_SAPLUUNAT == (int)pcId ||
                (int)partClassId.PC_VIENTI == (int)pcId ||
                
                (int)partClassId.PC_KUPARIRUUVIT == (int)pcId ||
                (int)partClassId.PC_KUPARIHYLSYT == (int)pcId ||
                (int)partClassId.PC_KERAYSPUTKI == (int)pcId ||
                (int)partClassId.PC_KIINNITYSLISTA == (int)pcId ||
                (int)partClassId.PC_LIITOSRENGAS == (int)pcId ||
                (int)partClassId.PC_KIINNITYSKORVA == (int)pcId ||
                (int)partClassId.PC_RAPPIRENGAS == (int)pcId ||
                (int)partClassId.PC_SULKEIS == (int)pcId ||
                (int)partClassId.PC_KATISTYSAINE == (int)pcId ||
                (int)partClassId.PC_VETOLAITE == (int)pcId ||
                (int)partClassId.PC_KIINNIKE == (int)pcId ||

                (int)partClassId.PC_KUOPATUSPAINE == (int)pcId ||
                (int)partClassId.PC_SULKUKYTKIN == (int)pcId ||
                (int)partClassId.PC_RUUVIKIINNIKE == (int)pcId ||
                (int)partClassId.PC_SUOJAPUTKISARJA == (int)pcId ||
                (int)partClassId.PC_XPSVAROITIN == (int)pcId || 

                (int)partClassId.PC_THERMOSWITCH == (int)pcId ||
                (int)partClassId.PC_RAMMAT == (int)pcId || 
                (int)partClassId.PC_ELEMENTIT == (int)pcId ||
                
                // Diagram items
                (int)partClassId.PC_VVDIAGRAM == (int)pcId ||
                (int)partClassId.PC_VVPIIROS == (int)pcId ||
                (int)partClassId.PC_VVPIIRIKUVA == (int)pcId ||
                (int)partClassId.PC_VPIIROS == (int)pcId ||
                (int)partClassId.PC_VPIIRIKUVA == (int)pcId ||
                (int)partClassId.PC_PUUTTUUVIT == (int)pcId ||
				(int)partClassId.PC_LAMPOTILAN_MAARITYS == (int)pcId ||

				// Pump pipe parts
				(int)partClassId.PC_2_SUUNTAINEN == (int)pcId ||
				(int)partClassId.PC_2_SUUNTAINEN_LEIKKAUSVENTIILI == (int)pcId ||
				(int)partClassId.PC_3_SUUNTAINEN == (int)pcId ||
				(int)partClassId.PC_3_SUUNTAINEN_LEIKKAUSVENTIILI == (int)pcId ||
				(int)partClassId.PC_KOLMITIEVENTTIILI == (int)pcId ||
				(int)partClassId.PC_KOLMITIE_LEIKKAUSVENTTIILI == (int)pcId ||
				(int)partClassId.PC_SULKUVENTTIILI == (int)pcId ||
				(int)partClassId.PC_TARKISTUSVENTTIILI == (int)pcId ||
				(int)partClassId.PC_HORMIPUTKI == (int)pcId ||
				(int)partClassId.PC_KUPARIRAPPI == (int)pcId ||
				(int)partClassId.PC_KUPARIMUHVI == (int)pcId ||
				(int)partClassId.PC_REUNALAIPPA == (int)pcId ||
				(int)partClassId.PC_KUPARILAIPPA == (int)pcId 

                )
            {
                // Only the listed part classes give true; any other class, including new ones,
                // gives false.
                return true;
            }    
            return false;
        } // isCategorizablePartClass

        /// <summary>
        /// Provides product item from which the product family item
        /// is a descendant. If given item itself is a database item
        /// the method returns true and provided item is set as a result.
        /// </summary>
        /// <param name="psi">
        /// Item to get ancestor (or itself) from 
        /// descendants is the base product family item
        /// </param>
        /// <param name="dbItem">
        /// receives the database item
        /// </param>
        /// <returns>true if succeeds to find the ancestor</returns>
        public static bool getDatabaseItemOf(CProductSearchItem psi, out CProductSearchItem dbItem)
        {
            // dbItem is null whenever false is returned.
            dbItem = null;
            CProductSearchItem ownerNode = null;
            CProductSearchItem[] siblingNodes = new CProductSearchItem[] {};
            // Get right CProductSearch object
            CProductSearch ps = CThreadManager.instance.productSearcherByThread(Thread.CurrentThread);
            // The searcher of the calling thread is used; a thread without one gets false.
            if (ps == null)
            {
                return false;
            }
            // Only owners are tested, so psi itself is never returned. The walk ends with false at
            // the top or on a failed lookup.
            while (ps.getOwnerAndSiblingNodesOf(ref psi, ref ownerNode, ref siblingNodes))
            {
                if (ownerNode == null)
                {
                    break;
                }
                if (ownerNode.isDatabase())
                {
                    dbItem = ownerNode;
                    return true;
                }
                psi = ownerNode;
                // Reset so that a lookup leaving ownerNode untouched ends the loop instead of
                // repeating the last owner.
                ownerNode = null;
            }
            return false;
        } // getDatabaseItemOf(...)

        /// <summary>
        /// Use search code to get product ID for given product family
        /// </summary>
        /// <param name="psi">searcher's family item</param>
        /// <returns>right product family item if succeeds and empty string if fails</returns>
        public static string productId(CProductSearchItem psi)
        {
            if(psi.isProductFamily() || psi.isProductSubFamily() || psi.isProductSize())
            {
                // id is ';'-separated. For a size, cell 3 holds a column number: below 3 gives
                // cell 5, otherwise cell 4. For example "a;b;c;2;X;Y" gives Y and "a;b;c;7;X;Y"
                // gives X. Families take cell 4.
                string[] cells = psi.id.Split(';');
                try
                {
                    if (psi.isProductSize())
                    {
                        // Search "Material" column number
                        int matColNr = -1;
                        // A non-numeric cell 3 gives "".
                        if (!int.TryParse(cells[3], out matColNr))
                        {
                            return "";
                        }
                        if (matColNr < 3)
                        {
                            return cells[5];
                        }
                        else
                        {
                            return cells[4];
                        }
                    }
                    return cells[4];
                }
                catch (IndexOutOfRangeException)
                {
                    // Too few cells give "" instead of an exception.
                    return "";
                }
            }
            return "";
        } // productId

        public static string previewFileName(CProductSearchItem psi)
		{
			// An empty product ID gives just ".png".
			string fileName = ReplaceIllegalFileNameChars(productId(psi));
			fileName += ".png";
			return fileName;
		} // previewFileName

		#region IComparer Members

		/// <summary>
		/// See if product search items can be returned in alphabetical order
		/// according to their product code infos (MENEKKI1)
		/// </summary>
		/// <param name="x">Compare this</param>
		/// <param name="y">with this</param>
		/// <returns>0 if equals, -1 if <, 1 if ></returns>
		public int Compare(object x, object y)
		{
			// since exceptions are not so good, ensure concsintency here
			if (!(x is CProductSearchItem) || !(y is CProductSearchItem))
			{
				// null or any other type throws. The code of x must be non-null; string.CompareTo
				// compares culture-sensitively.
				throw new ArgumentException("Both arguments must be type of \"CProductSearchItem\"");
			}
			// Must be CProductSearchItems
			CProductSearchItem xPsi = x as CProductSearchItem;
			CProductSearchItem yPsi = y as CProductSearchItem;
			return xPsi.code.CompareTo(yPsi.code);
		} // Compare

		#endregion
		/// <summary>
		/// Characters invalid in file names or paths are removed, not replaced. For example "A/B:1"
		/// becomes "AB1". The regex is rebuilt on every call.
		/// </summary>
		static string ReplaceIllegalFileNameChars(string fileName)
		{
			string illegalStr = new string(Path.GetInvalidFileNameChars())
				 + new string(Path.GetInvalidPathChars());
			Regex containsABadCharacter = new Regex("["
			  + Regex.Escape(illegalStr) + "]");

			string replaced = containsABadCharacter.Replace(fileName, string.Empty);
			return replaced;
		} // ReplaceIllegalFileNameChars
	} // CProductItemUtils
}
