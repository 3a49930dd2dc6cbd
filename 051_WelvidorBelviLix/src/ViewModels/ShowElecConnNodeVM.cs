using System.Collections.Generic;
using System.Drawing;
using Welvidor.WPFAPI.ViewModels;

namespace Welvidor.BelviLix.ViewModels
{
    /// <summary>
    /// Shows a connection node: the instance and type parameters of its host, the host's family
    /// and type names and product image, and a 3D preview of the node (the views it may be shown
    /// in).
    /// </summary>
    public class ShowElecConnNodeVM : WindowVM
    {
        public ShowElecConnNodeVM(List<ParameterAndValueItemVM> instanceParameters, List<ParameterAndValueItemVM> typeParameters, string familyName, string typeName, Image productImage)
        {
            InstanceParameters = instanceParameters;
            TypeParameters = typeParameters;
            FamilyName = familyName;
            TypeName = typeName;
            ProductImage = productImage;
            PreviewVm = new CRevViewSelectorVM();
        }

        public List<ParameterAndValueItemVM> InstanceParameters { get; }

        public List<ParameterAndValueItemVM> TypeParameters { get; }

        public string FamilyName { get; }

        public string TypeName { get; }

        public Image ProductImage { get; }

        public CRevViewSelectorVM PreviewVm { get; }
    }
}
