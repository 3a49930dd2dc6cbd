/*
 * Picks the item class by part class: FAN gets CProductPropertiesFanItem and every other part
 * class gets CProductPropertiesItem. A null prInfo selects the constructor without process info,
 * whose family owner receives no copy of a process.
 */
using MagiQpdSrv;
using QProductBrowse.Common;

namespace QProductProperties
{
    class CProductPropertiesItemFactory
    {
        public static CProductPropertiesItem createItem(partClassId pcId, string familyId, string sizeId, CConnectionSize conSize, CProcessInfo prInfo) {
            if (pcId == partClassId.FAN) {
                if (prInfo == null) {
                    return new CProductPropertiesFanItem(pcId, familyId, sizeId, conSize);
                }
                return new CProductPropertiesFanItem(pcId, familyId, sizeId, conSize, prInfo);
            }
            else {
                if (prInfo == null) {
                    return new CProductPropertiesItem(pcId, familyId, sizeId, conSize);
                }
                return new CProductPropertiesItem(pcId, familyId, sizeId, conSize, prInfo);
            }
        }
    }
}
