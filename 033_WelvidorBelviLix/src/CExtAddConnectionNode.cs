/*
 * Sets up a connection node placement command on top of the product-adding base. The product is
 * the one already selected, its family symbol is taken straight from that product, and no
 * installation data is gathered. The placement state is held in private fields behind protected
 * properties so that subclasses can fill and read it. This state covers the family symbol and
 * instance, the picked reference, the connectors for the curve and for the supply and return
 * pipes, the point, level, file name, cancel flag and two integer codes. init and saveData are
 * virtual hooks: here they only reset the system type code and report success, and the piping
 * subclass overrides saveData to write the real parameters.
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
    using System;

    [ARevDatasetDemand(false), Transaction(TransactionMode.Manual), Journaling(JournalingMode.NoCommandData)]
    public class CExtAddConnectionNode : CExtAddProduct
    {
        private FamilySymbol m_familySymbol;
        private FamilyInstance m_familyInstance;
        private Reference m_reference;
        private Connector m_curveConnector;
        private Connector m_supplyPipeConnector;
        private Connector m_returnPipeConnector;
        private string m_filename;
        private XYZ m_installationPoint;
        private Level m_installationLevel;
        private bool m_userCanceled;
        /// <summary>
        /// Integer code that the piping subclass's saveData compares against fixed values to pick
        /// which parameter group it writes.
        /// </summary>
        private int m_pipeType;
        private int m_qpdSystemType;

        private protected override bool performCommandTasks()
        {
            return base.performCommandTasks();
        }

        private protected override CRevProduct selectProduct()
        {
            // Reuses the product already selected in the base instead of prompting for a new one.
            return selectedProduct();
        }

        private protected override bool installationDataNeeded()
        {
            // Reports that no installation data is needed; getInstallationData likewise leaves
            // iData untouched and returns true.
            return false;
        }

        private protected override FamilySymbol loadProduct(CRevProduct product)
        {
            // The symbol is returned as the product already holds it; nothing is loaded into the
            // document here.
            FamilySymbol familySymbol = product.familySymbol;
            System.GC.KeepAlive(this);
            return familySymbol;
        }

        private protected override unsafe bool getInstallationData(CRevProduct product, CMrvDeviceInstallationInfo* iData)
        {
            return true;
        }

        protected virtual bool init()
        {
            // Resets the system type code to 0 so a value from an earlier run on the same object
            // does not carry over.
            this.m_qpdSystemType = 0;
            return true;
        }

        protected virtual bool saveData()
        {
            // Writes nothing and reports success; the piping subclass overrides this to write the
            // node's parameters.
            return true;
        }

        protected FamilySymbol familySymbol
        {
            get
            {
                return this.m_familySymbol;
            }
            set
            {
                this.m_familySymbol = value;
            }
        }

        protected FamilyInstance familyInstance
        {
            get
            {
                return this.m_familyInstance;
            }
            set
            {
                this.m_familyInstance = value;
            }
        }

        protected Reference reference
        {
            get
            {
                return this.m_reference;
            }
            set
            {
                this.m_reference = value;
            }
        }

        protected Connector curveConnector
        {
            get
            {
                return this.m_curveConnector;
            }
            set
            {
                this.m_curveConnector = value;
            }
        }

        protected XYZ installationPoint
        {
            get
            {
                return this.m_installationPoint;
            }
            set
            {
                this.m_installationPoint = value;
            }
        }

        protected Level installationLevel
        {
            get
            {
                return this.m_installationLevel;
            }
            set
            {
                this.m_installationLevel = value;
            }
        }

        protected string filename
        {
            get
            {
                return this.m_filename;
            }
            set
            {
                this.m_filename = value;
            }
        }

        protected bool userCanceled
        {
            get
            {
                return this.m_userCanceled;
            }
            set
            {
                this.m_userCanceled = value;
            }
        }

        protected int pipeType
        {
            get
            {
                return this.m_pipeType;
            }
            set
            {
                this.m_pipeType = value;
            }
        }

        protected int qpdSystemType
        {
            get
            {
                return this.m_qpdSystemType;
            }
            set
            {
                this.m_qpdSystemType = value;
            }
        }

        protected Connector supplyPipeConnector
        {
            get
            {
                return this.m_supplyPipeConnector;
            }
            set
            {
                this.m_supplyPipeConnector = value;
            }
        }

        protected Connector returnPipeConnector
        {
            get
            {
                return this.m_returnPipeConnector;
            }
            set
            {
                this.m_returnPipeConnector = value;
            }
        }

    }
}
