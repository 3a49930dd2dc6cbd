/*
 * Places a piping connection node and writes its entered design values onto the placed family
 * instance. saveData opens one Revit transaction and wraps familyInstance in a parameter writer.
 * Depending on the inherited pipeType code, it then writes a group of flow, pressure drop, power,
 * volume, temperature, device or sprinkler values taken from the private fields. The document's
 * domestic water and gas standard settings choose further variants within those groups. The fields
 * are read as they stand when saveData runs, so they must already hold the entered values. Two
 * static view model ids are made once per type load from fresh GUIDs.
 */
namespace Welvidor.BelviLix
{
    using Autodesk.Revit.Attributes;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Mechanical;
    using Autodesk.Revit.DB.Plumbing;
    using Welvidor;
    using Welvidor.BelviLix.Command;
    using Welvidor.RevitAPI.Element;
    using Welvidor.RevitCommonUtils;
    using Welvidor.WPFAPI;
    using Welvidor.WPFAPI.ViewModels;
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Data;

    [CommandId(CommandId.ConnectionNodeP), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData), ARevDatasetDemand(false)]
    public class CExtAddPipingConnectionNode : CExtAddConnectionNode
    {
        /// <summary>
        /// Identifier strings for view models, one general and one for sprinklers; set once by the
        /// static constructor and shared by every instance.
        /// </summary>
        public static string m_VmId;
        public static string m_VmIdSprinkler;
        private string m_comments;
        private double m_qv;
        private double m_dp;
        private double m_nominalFlowSum;
        private double m_maximumNominalFlow;
        private double m_power;
        private double m_sumOfLuOrCoefficient;
        private int m_numberOfDevices;
        private double m_continuousFlow;
        private double m_volume;
        private bool m_useTemperatureDifference;
        private double m_temperatureDifference;
        private bool m_useHigherHeating;
        private int m_numberOfSprinklers;
        private bool m_uniEn10779InUse;
        private int m_numberOfFireHydrantsSize25;
        private int m_numberOfFireHydrantsSize45;
        private int m_numberOfFireHydrantsSize70;

        /// <summary>
        /// Writes nothing into iData and reports success, as the base does.
        /// </summary>
        private protected override unsafe bool getInstallationData(CRevProduct product, CMrvDeviceInstallationInfo* iData)
        {
            return true;
        }

        protected override bool saveData()
        {
            CElementParameters parameters;
            Transaction transaction = null;
            parameters = null;
            int useHigherHeatingValue;
            bool saved;
            CElementParameters newParameters;
            // One transaction covers the comment and every type-specific write, so all of the
            // node's values are committed by the single Commit below.
            Transaction newTransaction = new Transaction(m_document, CRevString.localStr(0xf232, "Connection node"));
            bool transactionDone = false;
            try
            {
                transaction = newTransaction;
                transaction.Start();
                newParameters = new CElementParameters(familyInstance);
                bool parametersDone = false;
                try
                {
                    parameters = newParameters;
                    // The comment text is written for every pipe type, before any type-specific
                    // group.
                    parameters.setValue<string>(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, m_comments);
                    // Each pipeType check is a separate if rather than else-if, so only groups
                    // whose code matches are written; a code that none of them names gets just the
                    // comment.
                    if (pipeType == 40)
                    {
                        parameters.setValue(CParamIds.DEVICE_SPEC_FLOW, m_qv, UnitTypeId.LitersPerSecond);
                    }
                    if (pipeType == 0x2d)
                    {
                        parameters.setValue(CParamIds.DEVICE_SPEC_HEAT_TOTAL_NEEDED_FLOW, m_qv, UnitTypeId.LitersPerSecond);
                        parameters.setValue(CParamIds.DEVICE_SPEC_HEAT_TOTAL_NEEDED_POWER, m_power, UnitTypeId.Watts);
                        parameters.setValue<int>(CParamIds.DEVICE_COUNTER, m_numberOfDevices);
                        // isCiphe chooses between writing the storage pressure drop and the higher
                        // heating flag; the flag is stored as integer 1 when m_useHigherHeating is
                        // set and 0 otherwise.
                        if (isCiphe())
                        {
                            parameters.setValue(CParamIds.SYSTEM_CUST_STORAGE_DP, m_dp, UnitTypeId.Kilopascals);
                        }
                        else
                        {
                            if (m_useHigherHeating)
                            {
                                useHigherHeatingValue = 1;
                            }
                            else
                            {
                                useHigherHeatingValue = 0;
                            }
                            parameters.setValue<int>(CParamIds.SYSTEM_USE_HIGHER_HEATING_VALUE, useHigherHeatingValue);
                        }
                    }
                    // For codes 0x15 and 0x16 the four flow and pressure values are always
                    // written; the domestic water standard then decides where
                    // m_sumOfLuOrCoefficient goes.
                    if ((pipeType == 0x15) || (pipeType == 0x16))
                    {
                        parameters.setValue(CParamIds.SYSTEM_CUST_DEVICE_REQUIRED_FLOW, m_maximumNominalFlow, UnitTypeId.LitersPerSecond);
                        parameters.setValue(CParamIds.SYSTEM_CUST_FLOW_JUNCTION_DP, m_dp, UnitTypeId.Kilopascals);
                        parameters.setValue(CParamIds.SYSTEM_CUST_SUM_OF_FLOWS, m_nominalFlowSum, UnitTypeId.LitersPerSecond);
                        parameters.setValue(CParamIds.SYSTEM_CUST_FLOW_USING_DEVICE, m_continuousFlow, UnitTypeId.LitersPerSecond);
                        // Standards 4, 5 and 8, and 9 to 12 below, store the sum as the number of
                        // devices, with delta p and the device counter set to zero. Standard 3
                        // instead puts it in the delta p field together with the real device
                        // count. Any other standard zeroes all three.
                        if ((m_rdocument.domesticWaterStandard == 5) || ((m_rdocument.domesticWaterStandard == 4) || (m_rdocument.domesticWaterStandard == 8)))
                        {
                            parameters.setValue<double>(CParamIds.DEVICE_SPEC_NUMBER_OF_DEVICES, m_sumOfLuOrCoefficient);
                            parameters.setValue<double>(CParamIds.DEVICE_SPEC_DELTA_P, 0.0);
                            parameters.setValue<int>(CParamIds.DEVICE_COUNTER, 0);
                        }
                        else if (m_rdocument.domesticWaterStandard == 3)
                        {
                            parameters.setValue<double>(CParamIds.DEVICE_SPEC_DELTA_P, m_sumOfLuOrCoefficient);
                            parameters.setValue<double>(CParamIds.DEVICE_SPEC_NUMBER_OF_DEVICES, 0.0);
                            parameters.setValue<int>(CParamIds.DEVICE_COUNTER, m_numberOfDevices);
                        }
                        else if ((m_rdocument.domesticWaterStandard == 9) || ((m_rdocument.domesticWaterStandard == 10) || ((m_rdocument.domesticWaterStandard == 11) || (m_rdocument.domesticWaterStandard == 12))))
                        {
                            parameters.setValue<double>(CParamIds.DEVICE_SPEC_NUMBER_OF_DEVICES, m_sumOfLuOrCoefficient);
                            parameters.setValue<double>(CParamIds.DEVICE_SPEC_DELTA_P, 0.0);
                            parameters.setValue<int>(CParamIds.DEVICE_COUNTER, 0);
                        }
                        else
                        {
                            parameters.setValue<double>(CParamIds.DEVICE_SPEC_NUMBER_OF_DEVICES, 0.0);
                            parameters.setValue<double>(CParamIds.DEVICE_SPEC_DELTA_P, 0.0);
                            parameters.setValue<int>(CParamIds.DEVICE_COUNTER, 0);
                        }
                    }
                    // Codes 11 and 12 write pressure drop, total volume, heat-up power and
                    // temperature difference.
                    if ((pipeType == 11) || (pipeType == 12))
                    {
                        parameters.setValue(CParamIds.SYSTEM_CUST_FLOW_JUNCTION_DP, m_dp, UnitTypeId.Kilopascals);
                        parameters.setValue(CParamIds.DEVICE_SPEC_TOTAL_VOLUME, m_volume, UnitTypeId.Liters);
                        parameters.setValue(CParamIds.SYSTEM_HEAT_UP_POWER_NEEDED, m_power, UnitTypeId.Watts);
                        parameters.setValue(CParamIds.DEVICE_SPEC_HYDRAULIC_TEMPERATURE_DIFFERENCE, m_temperatureDifference, UnitTypeId.Celsius);
                    }
                    if (pipeType == 0x1f)
                    {
                        parameters.setValue(CParamIds.SYSTEM_CUST_SPRINKLER_FLOW, m_qv, UnitTypeId.LitersPerMinute);
                        // m_dp is divided by 1000 before being stored with the bar unit, so a
                        // field value of 2500 is written as 2.5.
                        parameters.setValue(CParamIds.SYSTEM_CUST_FLOW_JUNCTION_DP, m_dp / 1000.0, UnitTypeId.Bars);
                        parameters.setValue<int>(CParamIds.SYSTEM_CUST_SPRINKLER_COUNT, m_numberOfSprinklers);
                        // The three fire hydrant counts are written only when m_uniEn10779InUse is
                        // set; otherwise those parameters are left untouched.
                        if (m_uniEn10779InUse)
                        {
                            parameters.setValue<int>(CParamIds.SYSTEM_CUST_SPR_FIRE_HYDRANT_25, m_numberOfFireHydrantsSize25);
                            parameters.setValue<int>(CParamIds.SYSTEM_CUST_SPR_FIRE_HYDRANT_45, m_numberOfFireHydrantsSize45);
                            parameters.setValue<int>(CParamIds.SYSTEM_CUST_SPR_FIRE_HYDRANT_70, m_numberOfFireHydrantsSize70);
                        }
                    }
                    // Commit runs after all writes. saved becomes true only after it returns, and
                    // the done flags let the finally blocks dispose the writer and transaction
                    // when an exception skips the normal path.
                    transaction.Commit();
                    System.GC.KeepAlive(this);
                    saved = true;
                    parametersDone = true;
                }
                finally
                {
                    if (!parametersDone)
                    {
                        parameters.Dispose();
                    }
                }
                parameters.Dispose();
                transactionDone = true;
            }
            finally
            {
                if (!transactionDone)
                {
                    transaction.Dispose();
                }
            }
            transaction.Dispose();
            return saved;
        }

        /// <summary>
        /// Returns false only when the document's gas standard code is 5 and true for any other
        /// code; saveData uses the result to choose which of two parameters it writes.
        /// </summary>
        protected bool isCiphe()
        {
            bool result;
            CRevDocument document = null;
            document = CRevDocument.get(m_document);
            if (document.gasStandard == 5)
            {
                System.GC.KeepAlive(this);
                result = false;
            }
            else
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Reads the count from the list view's current item by parsing its Description as an
        /// integer. For example, "3" gives 3, while text that is not a whole number, such as "3.5"
        /// or "abc", gives 0.
        /// </summary>
        protected int getNumberOfFireHydrants(ListCollectionView listCollectionView)
        {
            int count;
            SimpleItemVM currentItem = null;
            count = 0;
            currentItem = (SimpleItemVM) listCollectionView.CurrentItem;
            int parsedCount = 0;
            if (int.TryParse(currentItem.Description, out parsedCount))
            {
                count = parsedCount;
            }
            System.GC.KeepAlive(this);
            return count;
        }
        /// <summary>
        /// Runs once before the type is first used, giving each id a new random GUID string; the
        /// ids are therefore the same for every instance within one load of the type.
        /// </summary>
        static CExtAddPipingConnectionNode()
        {
            Guid sprinklerGuid;
            Guid vmGuid = Guid.NewGuid();
            m_VmId = vmGuid.ToString();
            sprinklerGuid = Guid.NewGuid();
            m_VmIdSprinkler = sprinklerGuid.ToString();
        }
    }
}
