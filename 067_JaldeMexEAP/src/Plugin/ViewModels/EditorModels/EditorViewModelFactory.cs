/*
 * Maps each network component configuration type to a handler that builds the property-editor view
 * model for it. Create looks up the config's exact runtime type in a table that the constructor
 * fills, then calls the matching handler with the config and an optional interaction command. Many
 * handlers return one fixed view model. The rest read local property values from the config to
 * choose between a data view and a solution view, a plain and an RCD variant, or a plain and an
 * SEA variant, and a matching switch command can force the choice. GetPropertyValue works apart
 * from this table and reads an attribute's default value straight from a config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaldeMex.EAP.Common;
using JaldeMex.EAP.FunctionalBlockBuilder;
using JaldeMex.EAP.Plugin.Ribbon.Edit;
using JaldeMex.EAP.Plugin.Resources;

namespace JaldeMex.EAP.Plugin.ViewModels.EditorModels
{
    /// <summary>
    /// Its only state is the handler table, so one instance can serve any number of Create calls.
    /// </summary>
    public class EditorViewModelFactory
    {
        /// <summary>
        /// Keys are concrete config types and Create compares them by exact type, so a class
        /// derived from a listed config does not match its base's entry. Each value takes the
        /// config and the command and returns a new view model.
        /// </summary>
        private readonly Dictionary<Type, Func<NetComponentConfig, ModelInteractionCommand, EditorBaseViewModel>> _map;

        public EditorViewModelFactory()
        {
            // Each entry binds a private handler of this instance, and a config type without an
            // entry makes Create throw. CableConfig is routed to HandleLVCableConfig, which
            // chooses between the LV cable data view and the LV cable solution view.
            _map = new Dictionary<Type, Func<NetComponentConfig, ModelInteractionCommand, EditorBaseViewModel>>
            {
                    { typeof(LvNetworkFeederConfig), HandleLVNetworkFeederConfig  },
                    { typeof(BusbarConfig), HandleBusbar  },
                    { typeof(CableConfig), HandleLVCableConfig  },
                    { typeof(CircuitBreakerConfig), HandleCircuitBreaker },
                    { typeof(MVCableConfig), HandleMVCable  },
                    { typeof(MVProtectionConfig), HandleMVProtection  },
                    { typeof(MVSourceConfig), HandleMVSource  },
                    { typeof(PassiveLoadConfig), HandlePassiveLoad  },
                    { typeof(PowerTransformerConfig), HandleTransformer  },
                    { typeof(FuseCombinationUnitConfig), HandleFuseCombinationUnit  },
                    { typeof(BtsConfig), HandleBTS  },
                    { typeof(DirectLinkConfig), HandleDirectLink  },
                    { typeof(InhibitConfig), HandleInhbit  },
                    { typeof(SynchronousGeneratorConfig), HandleSynchronousGenerator  },
                    { typeof(SocketLoadConfig), HandleSocketLoad  },
                    { typeof(SwitchConfig), HandleSwitch  },
                    { typeof(CapacitorConfig), HandleCapacitor  },
                    { typeof(BtsDistributionConfig), HandleBtsDistribution  },
                    { typeof(BtsRiserConfig), HandleBtsRiser  },
                    { typeof(VariableSpeedDriveConfig), HandleVariableSpeedDrive  },
                    { typeof(AsynchronousMotorConfig), HandleAsynchronousMotor  },
                };
        }

        /// <summary>
        /// Gets the property value.
        /// </summary>
        /// <param name="config">The configuration.</param>
        /// <param name="field">The field.</param>
        /// <param name="bNumericField">if set to <c>true</c> [b numeric field].</param>
        /// <returns>System.String.</returns>
        /// <exception cref="GenericException"></exception>
        internal string GetPropertyValue(NetComponentConfig config, string field, bool bNumericField = false)
        {
            // A null config, or a config without an attribute list, yields an empty string instead
            // of an error.
            if (config != null && config.ElectricalPropertyAttributeList != null)
            {
                // Matches by substring, not equality: the first attribute whose Id contains field
                // is taken, so a short field name can hit a longer Id that comes earlier in the
                // list.
                var elementfield = config.ElectricalPropertyAttributeList.Find(x => x.Id.Contains(field));

                if (elementfield == null)
                {
                    // No attribute Id contained the requested field, so the resource message is
                    // formatted with that field and thrown.
                    string message = string.Format(CompositeApplicationResource.resAttributeIdNotDefinedInTheXmlConfig, field);
                    throw new GenericException(message);
                }

                // For numeric fields an empty or null default is replaced by "0" and written back
                // into the attribute itself, so later reads of the same config also see "0".
                if (bNumericField && string.IsNullOrEmpty(elementfield.Value.DefaultValue))
                {
                    elementfield.Value.DefaultValue = "0";
                }

                return elementfield.Value.DefaultValue;
            }

            return string.Empty;

        }
        #region handle view model of network
        /// <summary>
        /// Handlers of this shape ignore the command and return the same view model type for every
        /// config of their kind.
        /// </summary>
        private EditorBaseViewModel HandlePassiveLoad(NetComponentConfig arg, ModelInteractionCommand command)
        {
            return new PassiveLoadViewModel(arg);
        }

        private EditorBaseViewModel HandleBusbar(NetComponentConfig arg, ModelInteractionCommand command)
        {
            return new BusbarViewModel(arg);
        }

        /// <summary>
        /// A BTS distribution with a stored Range opens the solution view. Without a Range it opens
        /// the data view, unless the SwitchToBtsDistributionSolutionView command asks for the
        /// solution view. Risers and plain BTS use the same rule with their own commands.
        /// </summary>
        private EditorBaseViewModel HandleBtsDistribution(NetComponentConfig arg, ModelInteractionCommand command)
        {
            var range = arg.GetPropertyLocalValue<NetBtsDistribution>(x => x.Range, false);
            if (!string.IsNullOrEmpty(range) ||
                command == ModelInteractionCommand.SwitchToBtsDistributionSolutionView)
            {
                return new BtsDistributionSolutionViewModel(arg);
            }
            return new BtsDistributionViewModel(arg);
        }

        /// <summary>
        /// Same rule as the BTS distribution: a non-empty Range or SwitchToBtsRiserSolutionView
        /// selects the solution view.
        /// </summary>
        private EditorBaseViewModel HandleBtsRiser(NetComponentConfig arg, ModelInteractionCommand command)
        {
            var range = arg.GetPropertyLocalValue<NetBtsRiser>(x => x.Range, false);
            if (!string.IsNullOrEmpty(range) ||
                command == ModelInteractionCommand.SwitchToBtsRiserSolutionView)
            {
                return new BtsRiserSolutionViewModel(arg);
            }
            return new BtsRiserViewModel(arg);
        }

        private EditorBaseViewModel HandleMVProtection(NetComponentConfig arg, ModelInteractionCommand command)
        {
            return new MVProtectionViewModel(arg);
        }

        private EditorBaseViewModel HandleVariableSpeedDrive(NetComponentConfig arg, ModelInteractionCommand command)
        {
            return new VariableSpeedDriveViewModel(arg);
        }

        private EditorBaseViewModel HandleAsynchronousMotor(NetComponentConfig arg, ModelInteractionCommand command)
        {
            return new AsynchronousMotorViewModel(arg);
        }

        /// <summary>
        /// Chooses among eight view models in three steps. First, an empty Sea or a Name containing
        /// "bis" (case-sensitive) selects the non-SEA family, and any other Sea selects the SEA
        /// family. Second, the solution view is used when FuseSize is set or the command is
        /// SwitchToFuseSolutionView or SwitchToFuseRcdSolutionView; otherwise the data view is
        /// used. Third, HasRcd equal to "yes" in any letter case, or the matching RCD command,
        /// selects the RCD variant.
        /// </summary>
        private EditorBaseViewModel HandleFuseCombinationUnit(NetComponentConfig arg, ModelInteractionCommand command)
        {
            var sea = arg.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Sea, false);
            var name = arg.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.Name, false);
            var fuseSize = (arg.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.FuseSize, false));
            var hasRcd = (arg.GetPropertyLocalValue<NetFuseCombinationUnit>(x => x.HasRcd, false));
            // Example: Sea empty, FuseSize empty, HasRcd "No", command None. The family test
            // passes. The solution test fails because FuseSize is empty and no solution command
            // was given. The RCD test fails too, so a FuseCombinationUnitViewModel is returned.
            if (string.IsNullOrEmpty(sea) || name.Contains("bis"))
            {
                // Reads as: not (no size and no plain solution command), or the RCD solution
                // command. With FuseSize "63" and command None the expression is true, so a
                // solution view follows.
                if (!(string.IsNullOrEmpty(fuseSize) && command != ModelInteractionCommand.SwitchToFuseSolutionView) ||
                    command == ModelInteractionCommand.SwitchToFuseRcdSolutionView)
                {
                    // In the solution branch only SwitchToFuseRcdSolutionView forces the RCD
                    // variant. In the data branch below, SwitchToFuseRcdDataView plays that role.
                    if (hasRcd.ToUpper() == "YES" || command == ModelInteractionCommand.SwitchToFuseRcdSolutionView)
                    {
                        return new RcdFuseCombinationUnitSolutionViewModel(arg);
                    }
                    else
                    {
                        return new FuseCombinationUnitSolutionViewModel(arg);
                    }
                }
                else
                {
                    if (hasRcd.ToUpper() == "YES" || command == ModelInteractionCommand.SwitchToFuseRcdDataView)
                    {
                        return new RcdFuseCombinationUnitViewModel(arg);
                    }
                    else
                    {
                        return new FuseCombinationUnitViewModel(arg);
                    }
                }
            }
            else
            {
                // Same size-and-command test as the non-SEA branch, but every outcome is one of
                // the SEA view models.
                if (!(string.IsNullOrEmpty(fuseSize) && command != ModelInteractionCommand.SwitchToFuseSolutionView) ||
                    command == ModelInteractionCommand.SwitchToFuseRcdSolutionView)
                {
                    if (hasRcd.ToUpper() == "YES" || command == ModelInteractionCommand.SwitchToFuseRcdSolutionView)
                    {
                        return new RcdSEAFuseCombinationUnitSolutionViewModel(arg);
                    }
                    else
                    {
                        return new SEAFuseCombinationUnitSolutionViewModel(arg);
                    }
                }
                else
                {
                    if (hasRcd.ToUpper() == "YES" || command == ModelInteractionCommand.SwitchToFuseRcdDataView)
                    {
                        return new RcdSEAFuseCombinationUnitViewModel(arg);
                    }
                    else
                    {
                        return new SEAFuseCombinationUnitViewModel(arg);
                    }
                }
            }
        }

        private EditorBaseViewModel HandleInhbit(NetComponentConfig arg, ModelInteractionCommand command)
        {
            return new InhibitViewModel(arg);
        }

        private EditorBaseViewModel HandleDirectLink(NetComponentConfig arg, ModelInteractionCommand command)
        {
            return new DirectLinkViewModel(arg);
        }

        private EditorBaseViewModel HandleCable(NetComponentConfig arg, ModelInteractionCommand command)
        {
            return new LVCableViewModel(arg);
        }

        /// <summary>
        /// A non-empty Range or the SwitchToBtsSolutionView command selects BtsSolutionViewModel;
        /// otherwise BTSViewModel is returned.
        /// </summary>
        private EditorBaseViewModel HandleBTS(NetComponentConfig arg, ModelInteractionCommand command)
        {
            var range = arg.GetPropertyLocalValue<NetBts>(x => x.Range, false);
            if (!string.IsNullOrEmpty(range) ||
                command == ModelInteractionCommand.SwitchToBtsSolutionView)
            {
                return new BtsSolutionViewModel(arg);
            }
            return new BTSViewModel(arg);
        }

        /// <summary>
        /// Only a Sea equal to "TT", ignoring case, selects the SEA transformer view. Any other
        /// value, empty included, gives the plain one, and the command is not consulted.
        /// </summary>
        private EditorBaseViewModel HandleTransformer(NetComponentConfig arg, ModelInteractionCommand command)
        {
            var sea = arg.GetPropertyLocalValue<NetPowerTransformer>(x => x.Sea, false);
            if (sea.Equals("TT", StringComparison.InvariantCultureIgnoreCase))
            {
                return new SEATransformerViewModel(arg);
            }
            return new TransformerViewModel(arg);
        }

        private EditorBaseViewModel HandleMVSource(NetComponentConfig arg, ModelInteractionCommand command)
        {
            return new MVSourceViewModel(arg);
        }

        private EditorBaseViewModel HandleMVCable(NetComponentConfig arg, ModelInteractionCommand command)
        {
            return new MVCableViewModel(arg);
        }

        /// <summary>
        /// Same three-step choice as the fuse combination unit, with two differences.
        /// BreakerDesignation marks that a solution exists, and the CB commands take the place of
        /// the fuse commands. Here a null Name skips the "bis" test.
        /// </summary>
        private EditorBaseViewModel HandleCircuitBreaker(NetComponentConfig arg, ModelInteractionCommand command)
        {
            var sea = arg.GetPropertyLocalValue<NetCircuitBreaker>(x => x.Sea, false);
            var name = arg.GetPropertyLocalValue<NetCircuitBreaker>(x => x.Name, false);
            var breakerDesignation = arg.GetPropertyLocalValue<NetCircuitBreaker>(x => x.BreakerDesignation, false);
            var hasRcd = arg.GetPropertyLocalValue<NetCircuitBreaker>(x => x.HasRcd, false);
            if (string.IsNullOrEmpty(sea) || (name != null && name.Contains("bis")))
            {
                // Example: BreakerDesignation empty and command SwitchToCBSolutionView. The inner
                // conjunction is false and its negation true, so a solution view is built before
                // any breaker is designated.
                if (!(string.IsNullOrEmpty(breakerDesignation) && command != ModelInteractionCommand.SwitchToCBSolutionView) ||
                    command == ModelInteractionCommand.SwitchToCBRcdSolutionView)
                {
                    if (hasRcd.ToUpper() == "YES" || command == ModelInteractionCommand.SwitchToCBRcdSolutionView)
                    {
                        return new RcdCircuitBreakerSolutionViewModel(arg);
                    }
                    else
                    {
                        return new CircuitBreakerSolutionViewModel(arg);
                    }
                }
                else
                {
                    if (hasRcd.ToUpper() == "YES" || command == ModelInteractionCommand.SwitchToCBRcdDataView)
                    {
                        return new RcdCircuitBreakerViewModel(arg);
                    }
                    else
                    {
                        return new CircuitBreakerViewModel(arg);
                    }
                }
            }
            else
            {
                if (!(string.IsNullOrEmpty(breakerDesignation) && command != ModelInteractionCommand.SwitchToCBSolutionView) ||
                    command == ModelInteractionCommand.SwitchToCBRcdSolutionView)
                {
                    if (hasRcd.ToUpper() == "YES" || command == ModelInteractionCommand.SwitchToCBRcdSolutionView)
                    {
                        return new RcdSEACircuitBreakerSolutionViewModel(arg);
                    }
                    else
                    {
                        return new SEACircuitBreakerSolutionViewModel(arg);
                    }
                }
                else
                {
                    if (hasRcd.ToUpper() == "YES" || command == ModelInteractionCommand.SwitchToCBRcdDataView)
                    {
                        return new RcdSEACircuitBreakerViewModel(arg);
                    }
                    else
                    {
                        return new SEACircuitBreakerViewModel(arg);
                    }
                }
            }


        }

        /// <summary>
        /// Only the exact string "0" for the phase conductor cross-section keeps the data view. Any
        /// other value, the empty string included, opens the solution view, and so does the
        /// SwitchToCableSolutionView command.
        /// </summary>
        private EditorBaseViewModel HandleLVCableConfig(NetComponentConfig arg, ModelInteractionCommand command)
        {
            var conductorCrossSectionArea = arg.GetPropertyLocalValue<NetCable>(x => x.PhaseConductorCrossSectionArea, false);
            if (conductorCrossSectionArea != "0" || command == ModelInteractionCommand.SwitchToCableSolutionView)
            {
                return new LVCableSolutionViewModel(arg);
            }

            return new LVCableViewModel(arg);
        }

        /// <summary>
        /// An LV network feeder with Sea "TT", in any letter case, gets the SEA source view; every
        /// other value gets LVSourceViewModel.
        /// </summary>
        private EditorBaseViewModel HandleLVNetworkFeederConfig(NetComponentConfig arg, ModelInteractionCommand command)
        {
            var sea = arg.GetPropertyLocalValue<NetLvNetworkFeeder>(x => x.Sea, false);
            if (sea.Equals("TT", StringComparison.InvariantCultureIgnoreCase))
            {
                return new SEALVSourceViewModel(arg);
            }
            return new LVSourceViewModel(arg);
        }

        /// <summary>
        /// Same "TT" test as the transformer and the feeder, choosing between the SEA and the plain
        /// generator view.
        /// </summary>
        private EditorBaseViewModel HandleSynchronousGenerator(NetComponentConfig arg, ModelInteractionCommand command)
        {
            var sea = arg.GetPropertyLocalValue<NetSynchronousGenerator>(x => x.Sea, false);
            if (sea.Equals("TT", StringComparison.InvariantCultureIgnoreCase))
            {
                return new SEAGeneratorViewModel(arg);
            }
            return new GeneratorViewModel(arg);
        }

        private EditorBaseViewModel HandleSocketLoad(NetComponentConfig arg, ModelInteractionCommand command)
        {
            return new SocketLoadViewModel(arg);
        }

        /// <summary>
        /// Switches have no SEA family. The solution branch uses the same designation-or-command
        /// test as breakers. It picks the RCD variant from a non-empty RcdDesignation or
        /// SwitchToSwitchRcdSolutionView, not from HasRcd.
        /// </summary>
        private EditorBaseViewModel HandleSwitch(NetComponentConfig arg, ModelInteractionCommand command)
        {
            var switchDesignation = arg.GetPropertyLocalValue<NetSwitch>(x => x.SwitchDesignation, false);
            var rcdDesignation = arg.GetPropertyLocalValue<NetSwitch>(x => x.RcdDesignation, false);
            var hasRcd = (arg.GetPropertyLocalValue<NetSwitch>(x => x.HasRcd, false));
            if (!(string.IsNullOrEmpty(switchDesignation) && command != ModelInteractionCommand.SwitchToSwitchSolutionView) ||
                    command == ModelInteractionCommand.SwitchToSwitchRcdSolutionView)
            {
                if (!string.IsNullOrEmpty(rcdDesignation) ||
                    command == ModelInteractionCommand.SwitchToSwitchRcdSolutionView)
                {
                    return new RcdSwitchSolutionViewModel(arg);
                }
                else
                {
                    return new SwitchSolutionViewModel(arg);
                }
            }
            else
            {
                // The data branch accepts "yes" or "true" in any letter case for HasRcd, or the
                // SwitchToSwitchRcdDataView command, to pick the RCD switch view.
                if (hasRcd.ToUpper() == "YES" || hasRcd.ToUpper() == "TRUE" ||
                    command == ModelInteractionCommand.SwitchToSwitchRcdDataView)
                {
                    return new RcdSwitchViewModel(arg);
                }
                else
                {
                    return new SwitchViewModel(arg);
                }
            }
        }

        private EditorBaseViewModel HandleCapacitor(NetComponentConfig arg, ModelInteractionCommand command)
        {
            return new CapacitorViewModel(arg);
        }

        #endregion

        /// <summary>
        /// The default command None means no view switch was requested, so handlers decide from the
        /// config's stored values alone. config must not be null, because its runtime type is read
        /// first.
        /// </summary>
        internal EditorBaseViewModel Create(NetComponentConfig config, ModelInteractionCommand command = ModelInteractionCommand.None)
        {
            // Exact-type lookup. An unsupported type falls through to a GenericException whose
            // message names the type.
            if (_map.ContainsKey(config.GetType()))
            {
                return _map[config.GetType()](config, command);
            }

            string message = string.Format(CompositeApplicationResource.resIsNotSupportedInViewmodelfactory, config.GetType().Name);
            throw new GenericException(message);
        }
    }
}
