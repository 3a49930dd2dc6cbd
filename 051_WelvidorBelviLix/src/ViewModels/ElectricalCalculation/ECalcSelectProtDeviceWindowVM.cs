/*
 * Drives a modal dialog for choosing a protective device for one network element. Init merges the
 * protective-device parameter group with the values read from the element and shows them as a
 * priority-sorted view. Once the window loads, each product-selection change is stored in a shared
 * EcodialProtDeviceData, and the supplied delegate is asked to refresh the related parameter's
 * allowed values, starting with "Range". ApplyPropertyValues copies the chosen values back into a
 * caller's list, and closing the window drops the messenger registration. Init must run before the
 * window loads, because the load handler queries Properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Welvidor.WPFAPI.ViewModels;
using Welvidor.BelviLix.GUI.Interfaces.Markers;
using Welvidor.BelviLix.Electrical.Ecodial;
using Welvidor.WPFAPI.Message;
using System.Windows.Data;

using Welvidor.BelviLix.Common.Data.Parameters;

namespace Welvidor.BelviLix.ViewModels.ElectricalCalculation
{
    class ECalcSelectProtDeviceWindowVM : ModalDlgVM, IRevEcodialSelectProtDeviceDlgVM

    {
        /// <summary>
        /// Callback from the owning window: given a parameter name and the device data gathered so
        /// far, it returns an EcodialResult and can fill value lists into that data.
        /// </summary>
        private ECalcWindowVM.ProtDeviceParamDelegate protDeviceParamDelegate;
        /// <summary>
        /// Holds the selections made so far; it is passed by ref to the delegate on each update, so
        /// the delegate may replace it.
        /// </summary>
        private EcodialProtDeviceData protDeviceData;
        /// <summary>
        /// Static, so item ids keep rising across all dialog instances instead of restarting at
        /// zero.
        /// </summary>
        static int itemcount = 0;
        public ECalcSelectProtDeviceWindowVM(ECalcWindowVM.ProtDeviceParamDelegate protDeviceParamDelegate)
        {
            this.protDeviceParamDelegate = protDeviceParamDelegate;
            protDeviceData = new EcodialProtDeviceData();
        }        

        public ListCollectionView Properties
        {
            get { return PropertyValue(()=>Properties); }
            set { SetPropertyValue(() => Properties, value); }
        }

        public Boolean ShowErrorMessage
        {
            get { return PropertyValue(() => ShowErrorMessage); }
            set { SetPropertyValue(() => ShowErrorMessage, value); }
        }

        public String ErrorMessage
        {
            get { return PropertyValue(() => ErrorMessage); }
            set { SetPropertyValue(() => ErrorMessage, value); }
        }

        public override void OnWindowLoaded()
        {
            base.OnWindowLoaded();

            Messenger.Default.Register<GenericMessage<Tuple<SimpleItemVM, EcodialParameterRelationship>>>(this, (message) =>
            {
                var prop = message.Sender as ECalcPropertyItemVM;
                // Only messages sent by ECalcPropertyItemVM items are handled, and only when a
                // delegate exists.
                if (prop == null || protDeviceParamDelegate == null)
                    return;
                if (message.Content.Item2.IsProductSelection == false)
                    return;

                // The changed value is stored before the delegate runs, so the refresh of the
                // target parameter sees it.
                protDeviceData.SetParamValue(prop.Attachment.Name, prop.NewInternalValue);

                string relatedName = message.Content.Item2.TargetParameter;
                // If no item in the view has the target parameter's name, nothing is refreshed.
                ECalcPropertyItemVM param = (from ECalcPropertyItemVM prop_ in Properties where prop_.Attachment.Name == relatedName select prop_).FirstOrDefault();
                if (param != null)
                    UpdateParameter(param);
            });

            // Fills the "Range" parameter's value list, if that parameter exists, as soon as the
            // window opens.
            ECalcPropertyItemVM rangeParam = (from ECalcPropertyItemVM prop_ in Properties where prop_.Attachment.Name == "Range" select prop_).FirstOrDefault();
            if (rangeParam != null)
                UpdateParameter(rangeParam);
        }

        public override void OnWindowClosed(bool result)
        {
            // Removes this instance's handlers, so a closed dialog stops reacting to later
            // parameter messages.
            Messenger.Default.UnRegister(this);
            base.OnWindowClosed(result);
        }

        public void Init(IEcodialNetworkElement elem)
        {
            EcodialParameterGroup group = null;
            EcodialParameterManager.Instance.GetParameterGroup(elem, EcodialParameterGroupId.ProtectiveDevice, elem.ProtectiveDeviceComponentType.Id, out group);
            List<ECalcPropertyItemVM> list = new List<ECalcPropertyItemVM>();

            List<EcodialParameter> elemParams = new List<EcodialParameter>();
            //get the parameters from Ecodial
            if (!elem.GetParametersByComponentType(elem.ProtectiveDeviceComponentType.Id, ref elemParams))
            {       
                // Shows an empty property list when the component's parameters cannot be read.
                Properties = new ListCollectionView(list);
                return;
            }

            //fetch parameters from Magi and intersect them with the Ecodial parameters
            foreach (EcodialParameter param in group.Parameters)
            {
                // Matching is by exact name; a group parameter with no counterpart keeps its
                // current value.
                EcodialParameter matchingParam = elemParams.Where(x => x.Name.Equals(param.Name)).FirstOrDefault();
                if (matchingParam != null)
                    param.Value = matchingParam.Value;
                var itm = ECalcPropertyItemVM.Create(param, (int)EcodialParameterGroupId.ProtectiveDevice);
                itm.OwnerName = elem.Name;
                itm.IsClearValueAllowed = false;
                // Ids come from the shared static counter, e.g. a second dialog of five items gets
                // ids 5 to 9 after a first one used 0 to 4.
                itm.Id = itemcount;
                itemcount++;
                list.Add(itm);
            }
            ListCollectionView view = new ListCollectionView(list);
            // The sort affects only the displayed order, not the SourceCollection order.
            view.SortDescriptions.Add(new SortDescription("Priority",ListSortDirection.Ascending));
            Properties = view;
        }

        public void ApplyPropertyValues(ref List<ECalcPropertyItemVM> sourceList)
        {
            // For each dialog item, the first same-named item in sourceList gets the edited value,
            // or the original value when nothing was edited.
            foreach (Object obj in Properties.SourceCollection)
            {
                ECalcPropertyItemVM prop = obj as ECalcPropertyItemVM;
                var protprop = (from ECalcPropertyItemVM prop_ in sourceList where prop_.Attachment.Name.Equals(prop.Attachment.Name) select prop_).FirstOrDefault();
                protprop.SetNewValue(prop.NewValue ?? prop.Value);
            }
        }
        
        private void UpdateParameter(ECalcPropertyItemVM param)
        {
            // Saved before the value list is replaced, so the current choice can be kept if it is
            // still allowed.
            dynamic param_value = param.NewValue ?? param.Value;

            EcodialResult dataResult = protDeviceParamDelegate(param.Attachment.Name, ref protDeviceData);
            // A null result is not treated as failure and falls through to the value-list branch.
            if (dataResult?.IsSuccess == false)
            {
                ErrorMessage = dataResult.Messages.FirstOrDefault().Message;
                // Setting the flag to true and then straight back to false raises two change
                // notifications, so a bound view sees a pulse even when the same error repeats.
                ShowErrorMessage = true;
                ShowErrorMessage = false;
            }
            else
            {
                List<string> newValues;
                // When the data has no list for this parameter, the item is left unchanged.
                if (protDeviceData.GetValueList(param.Attachment.Name,out newValues))
                {
                    param.Attachment.SetValueList(newValues);
                    param.ValueListFilter = newValues;
                    param.InitEdit();
                    // For example, a current value "C" with a new list {"B","C","D"} keeps "C";
                    // with {"B","D"} it becomes "B"; an empty list sets the default from
                    // FirstOrDefault.
                    if (param.ValueListFilter.Contains(param_value))

                        param.SetNewValue(param_value);
                    else
                        param.SetNewValue(param.ValueListFilter.FirstOrDefault());
                }
            }
        }


    }
}
