using DalneNex.Connect.Common.Models;

namespace DalneNex.Connect.Revit.Product.Hood
{
    public partial class HoodRevitService
    {
        /// <summary>
        /// Deletes the placed hood and its devices, then places the new hood in their stead.
        /// </summary>
        public bool ReplaceHood(KitchenHood oldHood, KitchenHood newHood)
        {
            if (!DeleteHood(oldHood))
            {
                return false;
            }
            kitchenHood = newHood;
            AddHood();
            return true;
        }
    }
}
