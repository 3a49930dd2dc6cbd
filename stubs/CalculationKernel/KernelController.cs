// Stand-in for the external electrical calculation kernel (can't be had here): own small code, called members only.
namespace JaldeMex.CustomerSoftware.Kernel.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalEquipment.ElectricalProperties;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkCalculation;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalNetworkSelectivity;
    using JaldeMex.CustomerSoftware.Kernel.ElectricalTopology;

    /// <summary>Entry point of the kernel: holds the current project and hands out use cases on it.</summary>
    public class KernelController
    {
        public Project CurrentProject { get; internal set; } = new Project();

        /// <summary>Ratio of the PE conductor to the phase conductor section.</summary>
        public double PECorrectionFactor { get; set; } = 1;

        public UseCase GetUseCase(KernelUseCaseTypeEnumeration type)
        {
            switch (type)
            {
                case KernelUseCaseTypeEnumeration.NewProject: return new UseCaseNewProject(this);
                case KernelUseCaseTypeEnumeration.SaveProject: return new UseCaseSaveProject(this);
                case KernelUseCaseTypeEnumeration.ElectricalNetworkAddFunctionalBlock: return new UseCaseElectricalNetworkAddFunctionalBlock(this);
                case KernelUseCaseTypeEnumeration.ElectricalNetworkConnectComponent: return new UseCaseElectricalNetworkConnectComponents(this);
                case KernelUseCaseTypeEnumeration.CalculateNetwork: return new UseCaseCalculateNetwork(this);
                case KernelUseCaseTypeEnumeration.VerifySelectivity: return new UseCaseVerifySelectivity(this);
                case KernelUseCaseTypeEnumeration.ChangeNetworkSystemEarthingArrangement: return new UseCaseChangeNetworkSystemEarthingArrangement(this);
                case KernelUseCaseTypeEnumeration.SetManualChoiceController:
                case KernelUseCaseTypeEnumeration.DispatchingSetManualChoiceController:
                case KernelUseCaseTypeEnumeration.RcdSetManualChoiceController:
                case KernelUseCaseTypeEnumeration.SetRcdManualChoiceControler:
                    return new ElecricalComponentUseCases.UseCaseSetManualChoiceController(this);
                default: return new UseCaseCreateManualChoiceController(this, type);
            }
        }

        /// <summary>The electrical properties of a component by property name.</summary>
        public static Dictionary<string, PropertyInfo> ForceBuildComponentElectricalPropertyInfoList(ElectricalComponent component)
        {
            return component.GetType().GetProperties()
                .Where(p => typeof(ElectricalProperty).IsAssignableFrom(p.PropertyType))
                .ToDictionary(p => p.Name, p => p);
        }
    }
}
