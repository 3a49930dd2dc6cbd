/*
 * Turns parsed neutral-file Component objects into filled NetComponent objects whose string
 * properties carry formatted values such as currents, short-circuit levels, voltage drops and
 * ratings. The constructor registers one fill function per supported component type in a
 * dictionary. GetFilledNetComponent looks up the function for a component's Type, runs it, and
 * then sets Handle and Name from the component's Name property. GetFilledNetComponentList walks an
 * ordered list, giving each component its previous entry as parent and its next entry as child.
 * Some fill functions use these neighbours: to choose a cable variant, to take a voltage drop from
 * downstream, to blank Sea at the end of a chain, or to borrow missing RCD data from upstream.
 */
using System;
using System.Collections.Generic;
using JaldeMex.EAP.Plugin.Foliotage.NeutralFileReader.InternalModel;
using JaldeMex.EAP.FunctionalBlockBuilder;
using System.Globalization;
using System.Text.RegularExpressions;


namespace JaldeMex.EAP.Plugin.Foliotage
{
    /// <summary>
    /// Holds no state besides the type-to-function map, so one instance can be reused for any
    /// number of components once constructed.
    /// </summary>
    class PropertyFiller
    {
        #region fields/properties


        /// <summary>
        /// Maps each supported component type to the function that builds its NetComponent; the
        /// three arguments are the component, its parent and its child, in that order. Types
        /// missing from this map make GetFilledNetComponent throw, so a new component type needs an
        /// entry here as well as a fill function.
        /// </summary>
        Dictionary<Utils.Enum.ComponentTypeEnum, Func<Component, Component, Component, NetComponent>> _map =
            new Dictionary<Utils.Enum.ComponentTypeEnum, Func<Component, Component, Component, NetComponent>>();


        #endregion

        #region constructors/destructors

        /// <summary>
        /// Fills the dispatch map; Dictionary.Add throws on a duplicate key, so each type can be
        /// registered only once, while one function may serve several types.
        /// </summary>
        public PropertyFiller()
        {
            _map.Add(Utils.Enum.ComponentTypeEnum.Busbar, FillBusbar);
            _map.Add(Utils.Enum.ComponentTypeEnum.LVSource, FillLVSource);
            _map.Add(Utils.Enum.ComponentTypeEnum.Generator, FillGeneratorSource);
            _map.Add(Utils.Enum.ComponentTypeEnum.Cable, FillCable);
            _map.Add(Utils.Enum.ComponentTypeEnum.CircuitBreaker, FillCircuitBreaker);
            _map.Add(Utils.Enum.ComponentTypeEnum.MVSource, FillMVSource);
            _map.Add(Utils.Enum.ComponentTypeEnum.MVSwitch, FillMVSwitch);
            _map.Add(Utils.Enum.ComponentTypeEnum.MVTransformer, FillMVTransformer);
            _map.Add(Utils.Enum.ComponentTypeEnum.Fuse, FillFuse);
            _map.Add(Utils.Enum.ComponentTypeEnum.BTS, FillBts);
            _map.Add(Utils.Enum.ComponentTypeEnum.Load, FillLoad);
            _map.Add(Utils.Enum.ComponentTypeEnum.BTSTransmission, FillBtsTransmission);
            _map.Add(Utils.Enum.ComponentTypeEnum.ResidualCurrentDevice, FillResidualCurrentDevice);
            _map.Add(Utils.Enum.ComponentTypeEnum.FakeCable, FillFakeCable);
            // Sockets share the load filler, so a socket produces a NetLoad with the same Ir and
            // short-circuit labels as a plain load.
            _map.Add(Utils.Enum.ComponentTypeEnum.Socket, FillLoad);
            _map.Add(Utils.Enum.ComponentTypeEnum.Switch, FillSwitch);
            _map.Add(Utils.Enum.ComponentTypeEnum.Capacitor, FillCapacitor);
            _map.Add(Utils.Enum.ComponentTypeEnum.BTSDistribution, FillBtsDistribution);
            _map.Add(Utils.Enum.ComponentTypeEnum.LoadMotor, FillMotorLoad);
            _map.Add(Utils.Enum.ComponentTypeEnum.VariableSpeedDrive, FillVariableSpeedDrive);

        }

        /// <summary>
        /// Registered for fake cables so they pass the type check without error, but it builds
        /// nothing.
        /// </summary>
        private NetComponent FillFakeCable(Component arg1, Component arg2, Component arg3)
        {
            // A null result is not named by GetFilledNetComponent and is left out of the list
            // built by GetFilledNetComponentList.
            return null;
        }

        /// <summary>
        /// Registered for residual current devices; returning null drops them from the output list.
        /// The RCD data they hold can still reach an adjacent breaker, fuse or switch through that
        /// element's parent fallback.
        /// </summary>
        private NetComponent FillResidualCurrentDevice(Component arg1, Component arg2, Component arg3)
        {
            return null;
        }

        /// <summary>
        /// Transmission busways get exactly the same NetBts content as plain busways.
        /// </summary>
        private NetComponent FillBtsTransmission(Component comp, Component parent, Component child)
        {
            return FillBts(comp, parent, child);
        }

        #endregion

        #region methods

        #region EXTERNAL
        /// <summary>
        /// Get a filled component
        /// </summary>
        /// <param name="comp">The component to fill</param>
        /// <returns></returns>
        public NetComponent GetFilledNetComponent(Component comp, Component parent = null, Component child = null)
        {
            // Stays null when the fill function returns null, so the caller receives null rather
            // than an unnamed component.
            NetComponent component = null;
            // Checks the type before indexing so an unsupported type ends in the descriptive
            // exception below rather than a KeyNotFoundException.
            if (_map.ContainsKey(comp.Type))
            {
                // The optional parent and child are passed through unchanged; when this method is
                // called directly without them, fill functions see null neighbours and act as if
                // the component were the first and last in a chain.
                component = _map[comp.Type](comp, parent, child);
                // Naming is applied here, after the type-specific fill, so every fill function can
                // ignore Handle and Name.
                if (component != null)
                {
                    // Reads the Name property; the code after it expects a non-empty value
                    // containing at least one part that is not a slash.
                    var name = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.Name, false);

                    // RemoveEmptyEntries drops empty pieces, so a name such as "/A/B" still yields
                    // "A" as its first part; only that first part is used for both values below.
                    string[] props = name.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    // Handle is the text After the "|" marker in the trimmed first part.
                    component.Handle = props[0].Trim().After("|");
                    // Name is the text Before the "|" marker in the same trimmed part, so Handle
                    // and Name come from the two sides of one marker.
                    component.Name = props[0].Trim().Before("|");
                }
            }
            else
            {
                // The message carries the enum name of the type, so a failing conversion can be
                // traced to the component type that has no registered function.
                var errorMsg =
                    String.Format("{0} is an unsupported component for PropertyFiller",
                        comp.Type.ToString());
                // Throws a plain Exception, so one unsupported component stops the whole list
                // conversion in GetFilledNetComponentList.
                throw new Exception(errorMsg);
            }
            // Returns either a named NetComponent or null for types whose fill function builds
            // nothing.
            return component;
        }

        /// <summary>
        /// Converts an ordered chain of components, where position alone decides which component is
        /// the parent and which is the child of another.
        /// </summary>
        public List<NetComponent> GetFilledNetComponentList(List<Component> compList)
        {
            // The result can be shorter than the input, because null results are skipped;
            // positions in the two lists then no longer line up.
            List<NetComponent> netcomponents = new List<NetComponent>();
            // For a list [A, B, C], A gets parent null and child B, B gets A and C, and C gets B
            // and null; a one-element list gets no neighbours at all.
            for (int i = 0; i < compList.Count; i++)
            {
                // Reset on every pass so the first element never inherits the neighbour of a
                // previous one.
                Component parent = null;
                Component child = null;
                if (i > 0)
                {
                    parent = compList[i - 1];
                }
                if (i < compList.Count - 1)
                {
                    child = compList[i + 1];
                }
                // Neighbours are always the raw input components, including ones that will later
                // map to null, such as fake cables or residual current devices.
                var netcomp = GetFilledNetComponent(compList[i], parent, child);
                // Filters out the null that fake cables and residual current devices produce.
                if (netcomp != null)
                {
                    netcomponents.Add(netcomp);
                }
            }
            return netcomponents;
        }
        #endregion

        
        /// <summary>
        /// Builds a NetBusbar from the component's own properties only; parent and child are
        /// ignored.
        /// </summary>
        private NetComponent FillBusbar(Component comp, Component parent = null, Component child = null)
        {
            NetBusbar busbar = new NetBusbar();
            // Takes the rated current from the LoadIr property, the same property the load filler
            // uses.
            busbar.Ir = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.LoadIr, false);
            busbar.Deltau = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralDeltaU, false);
            // The short-circuit values get fixed labels and a " kA" suffix; an empty property
            // still gives the label, as in "Ik1m:  kA".
            busbar.Ikmin = "Ik1m: " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIkmin, false) + " kA";
            busbar.Ikmax = "Ik3M: " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIkmax, false) + " kA";
            busbar.Ief = "Ief: " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIef, false) + " kA";
            // Adds " A" to the switchboard rating without checking whether a value was found.
            busbar.Rating = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.LvswitchBoardRating, false) + " A";

            return busbar;
        }
        /// <summary>
        /// Builds busway distribution data from the component alone; the label formats match those
        /// of the busbar filler.
        /// </summary>
        private NetComponent FillBtsDistribution(Component comp, Component parent = null, Component child = null)
        {
            NetBtsDistribution btsDistribution = new NetBtsDistribution();
            btsDistribution.DeltaUMax = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralDeltaU, false);//ok
            btsDistribution.Ikmin = "Ik1m: " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIkmin, false) + " kA";//ok
            btsDistribution.Ikmax = "Ik3M: " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIkmax, false) + " kA";//ok
            btsDistribution.Ief = "Ief: " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIef, false) + " kA";//ok
            string boardRange = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.BuswayDesignation, false); //73C32
            string boardConstitution = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.BuswayConstitution, false);// Segment(s) 3P+N
            // Range, Designation and Constitution are filled only when a designation exists;
            // otherwise they keep the NetBtsDistribution defaults.
            if (!String.IsNullOrEmpty(boardRange))
            {
                // Takes the first run of digits in the designation and uses only its length.
                string param = Regex.Match(boardRange, @"\d+").Value; //73
                // Drops as many characters from the end as the first digit run is long: for
                // "73C32" the run "73" has 2 characters, so Range is the first 3, "73C". With no
                // digits the match is empty and Range is the whole designation.
                btsDistribution.Range = boardRange.Substring(0, boardRange.Length - param.Length);
                btsDistribution.Designation = boardRange; //73C32
                btsDistribution.Constitution = boardConstitution;
            }
            return btsDistribution;
        }
        /// <summary>
        /// Fills an LV network feeder; only the multiplier and Sea are set.
        /// </summary>
        private NetComponent FillLVSource(Component comp, Component parent = null, Component child = null)
        {
            NetLvNetworkFeeder lvNetworkFeeder = new NetLvNetworkFeeder();
            // The multiplier is looked up twice, once for the null test and once for the text; a
            // value of "2" gives "(x2)", a null value gives an empty string, and an empty value
            // gives "(x)".
            lvNetworkFeeder.Multiplier = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SourceMultiplier, false) != null ? "(x" + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SourceMultiplier, false) + ")" : ""; //3.1.5   DA
            lvNetworkFeeder.Sea = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SEA, false);
            return lvNetworkFeeder;
        }
        /// <summary>
        /// Only the generator's rated power is transferred, taken from GeneratorSrg.
        /// </summary>
        private NetComponent FillGeneratorSource(Component comp, Component parent = null, Component child = null)
        {
            NetSynchronousGenerator source = new NetSynchronousGenerator();

            source.Sr = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneratorSrg, false);
            return source;
        }
        /// <summary>
        /// Reached only through FillCable when the cable's parent is an MV switch, so it is not in
        /// the dispatch map.
        /// </summary>
        private NetComponent FillMVCable(Component comp, Component parent = null, Component child = null)
        {
            NetMVCable MVCable = new NetMVCable();
            // Length always gets a " m" suffix, matching the LV cable length format.
            MVCable.Length = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CableLength, false) + " m";//ENH-4.3
            // Comp joins the phase conductor value and its core with one space.
            MVCable.Comp = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CablePhase, false) + " " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CablePhaseCore, false);
            // Info is filled from the CircuitBreakerIcn property of the cable component itself.
            MVCable.Info = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerIcn, false);
            return MVCable;
        }
        /// <summary>
        /// Chooses between an MV cable and an LV NetCable by the parent's type; only the LV path
        /// uses the child.
        /// </summary>
        private NetComponent FillCable(Component comp, Component parent = null, Component child = null)
        {
            // Decided only by the immediate predecessor in the list, so a cable is treated as MV
            // only when it directly follows an MV switch.
            if (parent != null && parent.Type == Utils.Enum.ComponentTypeEnum.MVSwitch)
                return FillMVCable(comp, parent, child);
            NetCable cable = new NetCable();

            //3.2.1
            var pen = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CablePEN, false);
            // Compared without regard to case, so "x0" and "X0" both mean no PEN conductor; the
            // label then shows the PE value with the "PE :" prefix, otherwise it shows the PEN
            // value with the "PEN:" prefix. Both branches append the PE core.
            if (pen.Equals("x0", StringComparison.InvariantCultureIgnoreCase))
            {
            //3.2.1   CK
            //3.2.1     CL
                cable.PE = "PE :" + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CablePE, false) + " " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CablePECore, false);
            }
            else
            {
                // The PEN branch still appends the PE core property, not a PEN-specific core.
                cable.PE = "PEN:" + pen + " " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CablePECore, false);
            }
            //3.2.1     CP
            //3.2.1   CM
            //3.2.1     CO
            //3.2.1   CN
            cable.Phase = "Ph :" + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CablePhase, false) + " " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CablePhaseCore, false);
            // Each conductor label joins its value and its core with one space after a fixed
            // prefix.
            cable.Neutral = "Ne :" + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CableNeutral, false) + " " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CableNeutralCore, false);

            // Section joins phase, neutral and PE values and then the phase core, each separated
            // by a single space.
            cable.Section = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CablePhase, false) + " " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CableNeutral, false) + " " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CablePE, false) + " " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CablePhaseCore, false);

            //ENH-4.1
            cable.Insulation = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CableInsulation, false);
            // Moi combines the reference method and the installation method number with one space.
            cable.Moi = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CableReferenceMethod, false) + " " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CableInstalationMethodNumber, false);
            //3.2.1   CH
            cable.Core = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CablePhaseCore, false);
            //3.2.1   CI
            if (string.IsNullOrEmpty(comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CableIz, false)))
                cable.Iz = "Iz : " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CableIz, false);//ENH - 4.2
            else cable.Iz = "Iz : " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CableIz, false) + " A";//ENH - 4.2

            //3.2.1   CJ
            cable.Un = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.Voltage, false);
            //3.2.1     CU
            cable.Ib = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CableIb, false);
            //3.2.1   CV

            cable.Length = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CableLength, false)+" m";//ENH-4.3
            // Only the first character of the polarity is used below, so any value beginning with
            // "3" counts as three-phase and any beginning with "2" as two-phase.
            string pol = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.Polarity, false);//3.2.1 CS CT
            // With no child, the cable's own values stand in for the downstream component in the
            // voltage drop checks below.
            if (child == null)
                child = comp;

            // The polarity prefix chooses which voltage drop label and value the cable shows.
            if (pol.StartsWith("3"))
            {
                // The verbatim string keeps the backslash sequences as literal text, so the
                // drawing text receives the Unicode escape codes for the sigma and delta signs
                // rather than characters converted by C#. The cumulative voltage drop is read from
                // the child, not from the cable itself; a cable at the end of the list uses its
                // own value.
                cable.Deltau = @"\u+03a3\u+0394u3p : " + child.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralDeltaU, false) + " %";
            }
            else if (pol.StartsWith("2"))
            {
                // The two-phase label still reads GeneralDeltaU from the child, just as the
                // three-phase case does.
                cable.Deltau = @"\u+03a3\u+0394u2p : " + child.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralDeltaU, false) + " %";
            }
            else
            {
                // For other polarities the result depends on what follows the cable: a socket or
                // load gives the single-phase drop, while anything else falls back to the
                // three-phase label.
                if (child.Type == Utils.Enum.ComponentTypeEnum.Socket || child.Type == Utils.Enum.ComponentTypeEnum.Load)
                {
                    // This branch reads GeneralDeltaUSinglePhase from the cable itself, not from
                    // the child as the other branches do.
                    cable.Deltau = @"\u+03a3\u+0394u1p : " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralDeltaUSinglePhase, false) + " %";
                }
                else
                {
                    // Same text as the three-phase branch, so a cable of another polarity feeding
                    // something other than a load or socket shows a three-phase drop.
                    cable.Deltau = @"\u+03a3\u+0394u3p : " + child.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralDeltaU, false) + " %";
                }


            }

            //3.2.1   CD
            cable.Ikmin = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIkmin, false);
            //3.2.1     CE
            cable.Ikmax = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIkmax, false);
            //3.2.1     CF
            cable.Ief = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIef, false);
            // Each conductor value is split at the lowercase letter 'x'; the part before it
            // becomes the conductor count and the part after it the cross-section area, so "3x95"
            // gives "3" and "95". The code expects every conductor value to contain an 'x'.
            var tmp = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CablePhase, false).Split(new char[] { 'x' });
            cable.PhaseConductorNumberOf = tmp[0];
            cable.PhaseConductorCrossSectionArea = tmp[1];
            // Phase and neutral Iz are set to empty strings rather than computed values.
            cable.PhaseIz = "";
            var tmpN = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CableNeutral, false).Split(new char[] { 'x' });
            cable.NeutralConductorNumberOf = tmpN[0];
            cable.NeutralConductorCrossSectionArea = tmpN[1];
            cable.NeutralIz = "";
            var tmpE = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CablePE, false).Split(new char[] { 'x' });
            cable.PEConductorNumberOf = tmpE[0];
            cable.PEConductorCrossSectionArea = tmpE[1];
            // The PEN value is split like the others, so the "x0" case above gives an empty count
            // and "0" as its area.
            var tmpPEN = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CablePEN, false).Split(new char[] { 'x' });
            cable.PENConductorNumberOf = tmpPEN[0];
            cable.PENConductorCrossSectionArea = tmpPEN[1];

            return cable;
        }
        /// <summary>
        /// Builds breaker data from the breaker itself, blanks Sea at the end of a chain, and
        /// borrows RCD data from the parent when the breaker has none.
        /// </summary>
        private NetComponent FillCircuitBreaker(Component comp, Component parent = null, Component child = null)
        {
            NetCircuitBreaker breaker = new NetCircuitBreaker();

            comp.GetComponentNameProperty();

            // Sea is read first and then cleared below when there is no child, so only a breaker
            // with a downstream component keeps it.
            breaker.Sea = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SEA, false);//ok
            breaker.Ikmin = "Ik1m:" + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIkmin, false) + " kA"; // DG
            breaker.Ikmax = "Ik3M:" + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIkmax, false) + " kA"; // DH
            breaker.Ief = "Ief: " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIef, false) + " kA"; // DI
            // A breaker with no child is the last element passed in, and its Sea is always
            // emptied.
            if (child == null)
                breaker.Sea = string.Empty;
            breaker.RcdDesignation = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdDesignation, false); //RCD DF
            breaker.Class = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdClass, false); //RCD DJ
            breaker.RcdRating = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdRating, false); //RCD DG
            string poles = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdPolesCount, false); //RCD DN "4P(3P+N)/4d"
            if (!String.IsNullOrEmpty(poles))
                breaker.PolesCount = poles.Substring(0, 1); //RCD nb of Poles "4"
            // Sensitivity is requested in amperes and rescaled by 1000 with no decimals: a value
            // of "0.03" becomes "30". Parsing and formatting both use the current culture, so the
            // decimal separator has to match the machine's settings.
            string temp = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdSensivities, Utils.Enum.UnitEnum.A); //RCD DK
            if (!String.IsNullOrEmpty(temp))
            {
                double tmp = Double.Parse(temp, System.Globalization.CultureInfo.CurrentCulture);
                breaker.Sensivities = Math.Round(tmp * 1000).ToString(System.Globalization.CultureInfo.CurrentCulture);
            }
            // Ideltan starts empty and stays empty when the property is missing; unlike
            // sensitivity, it is not borrowed from the parent.
            breaker.Ideltan = "";
            string temp2 = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdIDeltaN, Utils.Enum.UnitEnum.A);
            if (!String.IsNullOrEmpty(temp2))
            {
                double tmp = Double.Parse(temp2, System.Globalization.CultureInfo.CurrentCulture);
                // Keeps two decimals after scaling by 1000, so "0.0305" becomes "30.5".
                breaker.Ideltan = Math.Round(tmp * 1000, 2).ToString(System.Globalization.CultureInfo.CurrentCulture);
            }
            breaker.DeltaT = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdDeltaT, false);
            breaker.CtcDesignation = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.ContactorDesignation, false);
            breaker.CtcCoord = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.ContactorCoordination, false);
            // Pole joins the pole count and protected pole count with nothing between them and
            // adds "d" at the end.
            breaker.Pole = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerNumberOfPole, false) + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerNumberOfProtectedPole, false) + "d"; //19.2.5.4    CG3
            // Cbin reuses the Pole text built just above, so Pole must be set before this line.
            breaker.Cbin = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerIn, false) + " A / " + breaker.Pole; //19.2.5.4   CC3
            breaker.Icu = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerIcu, Utils.Enum.UnitEnum.KA); //19.2.5.4   CD3
            breaker.Icn = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerIcn, Utils.Enum.UnitEnum.KA); //19.2.5.4   CE3
            breaker.Curve = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerCurve, false); //19.2.5.4  CF3
            breaker.Isd = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerIsd, Utils.Enum.UnitEnum.A); //19.2.5.4   CH3
            breaker.Tsd = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerTsd, Utils.Enum.UnitEnum.S); //19.2.5.4   CI3
            breaker.Ir = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerIr, Utils.Enum.UnitEnum.A); //19.2.5.4   CJ3
            breaker.Tr = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerTr, Utils.Enum.UnitEnum.S); //19.2.5.4   CK3
            breaker.Li = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerLi, Utils.Enum.UnitEnum.A); //19.2.5.4   CL3
            breaker.Ti = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerTi, Utils.Enum.UnitEnum.A); //19.2.5.4   CM3
            breaker.BreakerDesignation = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerDesignation, false); //19.2.5.4   CO3
            breaker.Range = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerRange, false); //19.2.5.4   CP3
            // Rating, TripUnitRating and the first half of Cbin all come from the same
            // CircuitBreakerIn property.
            breaker.Rating = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerIn, false); //19.2.5.4   CQ3
            // Several of the following fields repeat values read above: Capacity matches Icu,
            // LongTimeDelay matches Tr, ShortTimeDelay matches Tsd, LongTime matches Ir and
            // ShortTime matches Isd.
            breaker.Capacity = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerIcu, Utils.Enum.UnitEnum.KA); //19.2.5.4   CR3
            breaker.LongTimeDelay = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerTr, Utils.Enum.UnitEnum.S); //19.2.5.4   CS3
            breaker.ShortTimeDelay = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerTsd, Utils.Enum.UnitEnum.S); //19.2.5.4   CT3
            breaker.LongTime = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerIr, Utils.Enum.UnitEnum.A); //19.2.5.4   CV3
            breaker.ShortTime = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerIsd, Utils.Enum.UnitEnum.A); //19.2.5.4   CW3
            breaker.TripUnitRating = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CircuitBreakerIn, false);


            // RCD data is borrowed from the parent field by field, and only for fields still
            // empty. An upstream element, such as a residual current device that produces nothing
            // itself, can thus supply these values.
            if (parent != null)
            {
                if (string.IsNullOrEmpty(breaker.RcdDesignation))
                    breaker.RcdDesignation = parent.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdDesignation, false); //RCD DF
                if (string.IsNullOrEmpty(breaker.Class))
                    breaker.Class = parent.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdClass, false); //RCD DJ
                if (string.IsNullOrEmpty(breaker.RcdRating))
                    breaker.RcdRating = parent.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdRating, false); //RCD DG
                // The parent's pole description is cut to its first character, exactly as for the
                // breaker's own value.
                if (string.IsNullOrEmpty(breaker.PolesCount))
                {
                    poles = parent.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdPolesCount, false); //RCD DN "4P(3P+N)/4d"
                    if (!String.IsNullOrEmpty(poles))
                        breaker.PolesCount = poles.Substring(0, 1);
                }
                // The parent sensitivity gets the same ampere request, current-culture parse and
                // 1000 scaling as the breaker's own.
                if (string.IsNullOrEmpty(breaker.Sensivities))
                {
                    temp = parent.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdSensivities, Utils.Enum.UnitEnum.A); //RCD DK
                    if (!String.IsNullOrEmpty(temp))
                    {
                        double tmp = Double.Parse(temp, System.Globalization.CultureInfo.CurrentCulture);
                        breaker.Sensivities = Math.Round(tmp * 1000).ToString(System.Globalization.CultureInfo.CurrentCulture);
                    }
                }

            }
            return breaker;
        }

        /// <summary>
        /// Fills an MV source using the same multiplier pattern as the LV feeder, writing the
        /// result to SkqMinMax.
        /// </summary>
        private NetComponent FillMVSource(Component comp, Component parent = null, Component child = null)
        {
            NetSource source = new NetSource();
            // "2" gives "(x2)" and a null property gives an empty string.
            source.SkqMinMax = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SourceMultiplier, false) != null ? "(x" + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SourceMultiplier, false) + ")" : "";
            return source;
        }

        /// <summary>
        /// Returns an empty NetMVProtection that only gets its Handle and Name in
        /// GetFilledNetComponent; it mainly matters as the parent type that turns the next cable
        /// into an MV cable.
        /// </summary>
        private NetComponent FillMVSwitch(Component comp, Component parent = null, Component child = null)
        {
            NetMVProtection MVprotection = new NetMVProtection();
            return MVprotection;
        }

        /// <summary>
        /// Fills a transformer with its rated power, short-circuit voltage, secondary voltage and
        /// Sea, each formatted with a label or unit.
        /// </summary>
        private NetComponent FillMVTransformer(Component comp, Component parent = null, Component child = null)
        {
            NetPowerTransformer transformer = new NetPowerTransformer();

            // The power is requested in kVA and then labelled with " kVA".
            transformer.Sr = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.TransformerSrT, Utils.Enum.UnitEnum.KVA) + " kVA";//3.2.1   APT            

            transformer.Ukr = "UkrT :" + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.TransformerShortCircuitVoltage, false) + " %";//3.2.1   APS

            transformer.Urt2 = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.TransformerUrT2, false) + " V";//3.2.1   APV

            transformer.Sea = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SEA, false);


            return transformer;
        }

        /// <summary>
        /// Mirrors the breaker filler: the same short-circuit labels, Sea clearing and RCD parent
        /// fallback, plus the fuse and fuse-carrier data.
        /// </summary>
        private NetComponent FillFuse(Component comp, Component parent = null, Component child = null)
        {
            NetFuseCombinationUnit Fuse = new NetFuseCombinationUnit();//11.1.1 

            Fuse.Sea = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SEA, false);
            Fuse.Ikmin = "Ik1m:" + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIkmin, false) + " kA"; // DG
            Fuse.Ikmax = "Ik3M:" + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIkmax, false) + " kA"; // DH
            Fuse.Ief = "Ief: " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIef, false) + " kA";
            // As with breakers, the last component in the list gets an empty Sea.
            if (child == null)
                Fuse.Sea = string.Empty;
            Fuse.RcdDesignation = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdDesignation, false); //RCD DF
            Fuse.Class = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdClass, false); //RCD DJ
            Fuse.RcdRating = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdRating, false); //RCD DG
            string poles = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdPolesCount, false); //RCD DN "4P(3P+N)/4d"
            if (!String.IsNullOrEmpty(poles))
                Fuse.PolesCount = poles.Substring(0, 1); //RCD nb of Poles "4"
            // The same conversion as for breakers: amperes times 1000, rounded to a whole number,
            // in the current culture.
            string temp = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdSensivities, Utils.Enum.UnitEnum.A); //RCD DK
            if (!String.IsNullOrEmpty(temp))
            {
                double tmp = Double.Parse(temp, System.Globalization.CultureInfo.CurrentCulture);
                Fuse.Sensivities = Math.Round(tmp * 1000).ToString(System.Globalization.CultureInfo.CurrentCulture);
            }
            // Designation is written here and again a few lines below from the same property, so
            // the second write leaves it unchanged.
            Fuse.Designation = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.FuseDesignation, false);//11.1.2  DF41
            // The text "Item" is removed from the pole value before it is appended after " A / ".
            Fuse.FuseIn = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.FuseIn, false) + " A / " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.FuseNumberOfPole, false).Replace("Item", "");//11.1.2  DH41
            // Standard joins the fuse standard and the fuse type with " / ".
            Fuse.Standard = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.FuseStandard, false) + " / " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.FuseType, false);//11.1.2    DI41
            Fuse.Size = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.FuseSize, false);//11.1.2    DL41
            Fuse.Designation = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.FuseDesignation, false);//11.1.2  DO41
            Fuse.Technology = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.FuseTechnology, false);//11.1.2    DP41
            Fuse.FuseTypeOf = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.FuseTypeOf, false);//11.1.2  DR41
            Fuse.FuseSize = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.FuseCombinationUnitSize, false);//11.1.2   DS41
            Fuse.PhaseRating = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.FusePhaseRating, Utils.Enum.UnitEnum.A);//11.1.2 DT41
            Fuse.NeutralRating = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.FuseNeutralRating, Utils.Enum.UnitEnum.A);//11.1.2    DV41
            Fuse.FuseCarrierRange = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.FuseCarrierRange, false);//11.1.2  DZ41
            Fuse.FuseCarrierDesignation = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.FuseCarrierDesignation, false);//11.1.2    EA41
            // Carrier polarity joins the pole count and protected pole count and adds "d", as
            // breaker Pole does.
            Fuse.FuseCarrierPolarity = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.FuseCarrierNumberOfPole, false) + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.FuseCarrierNumberOfProtectedPole, false) + "d";//11.1.2    EB41

            // Empty RCD fields are filled from the parent in the same order and with the same
            // conversions as in the breaker filler.
            if (parent != null)
            {
                if (string.IsNullOrEmpty(Fuse.RcdDesignation))
                    Fuse.RcdDesignation = parent.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdDesignation, false); //RCD DF
                if (string.IsNullOrEmpty(Fuse.Class))
                    Fuse.Class = parent.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdClass, false); //RCD DJ
                if (string.IsNullOrEmpty(Fuse.RcdRating))
                    Fuse.RcdRating = parent.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdRating, false); //RCD DG
                if (string.IsNullOrEmpty(Fuse.PolesCount))
                {
                    poles = parent.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdPolesCount, false); //RCD DN "4P(3P+N)/4d"
                    if (!String.IsNullOrEmpty(poles))
                        Fuse.PolesCount = poles.Substring(0, 1);
                }
                if (string.IsNullOrEmpty(Fuse.Sensivities))
                {
                    temp = parent.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdSensivities, Utils.Enum.UnitEnum.A); //RCD DK
                    if (!String.IsNullOrEmpty(temp))
                    {
                        double tmp = Double.Parse(temp, System.Globalization.CultureInfo.CurrentCulture);
                        Fuse.Sensivities = Math.Round(tmp * 1000).ToString(System.Globalization.CultureInfo.CurrentCulture);
                    }
                }
            }
            return Fuse;
        }

        /// <summary>
        /// Shared by plain busways and transmission busways; the designation parsing matches the
        /// distribution busway filler.
        /// </summary>
        private NetComponent FillBts(Component comp, Component parent = null, Component child = null)
        {
            NetBts busway = new NetBts();

            string boardRange = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.BuswayDesignation, false); //73C32
            string boardConstitution = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.BuswayConstitution, false);// Segment(s) 3P+N
            // Without a designation, Range, Designation and Constitution stay at their NetBts
            // defaults.
            if (!String.IsNullOrEmpty(boardRange))
            {
                string param = Regex.Match(boardRange, @"\d+").Value; //73
                // For "73C32" the first digit run is 2 characters long, so Range is "73C"; a
                // designation without digits is kept whole.
                busway.Range = boardRange.Substring(0, boardRange.Length - param.Length);
                busway.Designation = boardRange; //73C32
                busway.Constitution = boardConstitution;
            }
            // The voltage drop always comes from the child component, with the three-phase label;
            // unlike FillCable, this method does not replace a missing child with the busway
            // itself.
            busway.Deltau = @"\u+03a3\u+0394u3p : " + child.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralDeltaU, false) + " %";//19.1.1.2
            // Iz gets only its label, with no value after it.
            busway.Iz = "Iz: " ;//19.1.1.3

            return busway;
        }

        /// <summary>
        /// Used for both loads and sockets: rated current in amperes plus the three labelled
        /// short-circuit values.
        /// </summary>
        private NetComponent FillLoad(Component comp, Component parent = null, Component child = null)
        {
            NetLoad load = new NetLoad();
            load.Ir = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.LoadIr, Utils.Enum.UnitEnum.A);
            load.Ikmin = "Ik1m:"+comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIkmin, false) + " kA";
            load.Ikmax = "Ik3M:"+comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIkmax, false) + " kA";
            load.Ief = "Ief: " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIef, false) + " kA";

            return load;
        }

        /// <summary>
        /// Fills a motor load with the same fields and formats as a plain load, but as a
        /// NetAsynchronousMotor.
        /// </summary>
        private NetComponent FillMotorLoad(Component comp, Component parent = null, Component child = null)
        {
            NetAsynchronousMotor motory = new NetAsynchronousMotor();

            motory.Ir = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.LoadIr, Utils.Enum.UnitEnum.A);
            motory.Ikmin = "Ik1m:" + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIkmin, false) + " kA";
            motory.Ikmax = "Ik3M:" + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIkmax, false) + " kA";
            motory.Ief = "Ief: " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.GeneralIef, false) + " kA";


            return motory;
        }

        /// <summary>
        /// Only the drive's designation is transferred.
        /// </summary>
        private NetComponent FillVariableSpeedDrive(Component comp, Component parent = null, Component child = null)
        {
            NetVariableSpeedDrive vsd = new NetVariableSpeedDrive();

            vsd.VariableSpeedDriveDesignation = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.VariableSpeedDriveDesignation, false);


            return vsd;
        }

        /// <summary>
        /// Builds switch data in the same pattern as breakers and fuses: Sea is blanked at the end
        /// of a chain and RCD data is borrowed from the parent.
        /// </summary>
        private NetComponent FillSwitch(Component comp, Component parent = null, Component child = null)
        {
            NetSwitch switch1 = new NetSwitch();

            comp.GetComponentNameProperty();

            switch1.Sea = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SEA, false);//ok

                // A switch with no child has its Sea emptied, as breakers and fuses do.
                if (child == null)
                    switch1.Sea = string.Empty;

            switch1.Designation = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SwitchDesignation, false);//switch23
            // Cbin joins the switch current and its pole value with " A / ", with no "d" suffix or
            // pole concatenation.
            switch1.Cbin = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SwitchIn, false) + " A / " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SwitchPoles, false);//switch24
            switch1.RcdDesignation = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdDesignation, false); //RCD DF
            switch1.Class = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdClass, false); //RCD DJ
            switch1.RcdRating = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdRating, false); //RCD DG
            string poles = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdPolesCount, false); //RCD DN "4P(3P+N)/4d"
            if (!String.IsNullOrEmpty(poles))
                switch1.PolesCount = poles.Substring(0, 1); //RCD nb of Poles "4"
            // Converts the sensitivity the same way as the breaker and fuse fillers.
            string temp = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdSensivities, Utils.Enum.UnitEnum.A); //RCD DK
            if (!String.IsNullOrEmpty(temp))
            {
                double tmp = Double.Parse(temp, System.Globalization.CultureInfo.CurrentCulture);
                switch1.Sensivities = Math.Round(tmp * 1000).ToString(System.Globalization.CultureInfo.CurrentCulture);
            }
            switch1.Range = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SwitchRange, false);//switch23
            // SwitchDesignation and Designation both hold the SwitchDesignation property.
            switch1.SwitchDesignation = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SwitchDesignation, false);//switch24
            switch1.Rating = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SwitchRating, false);//switch25
            switch1.Poles = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SwitchPoles, false);//switch26
            switch1.IsBreakingVisible = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SwitchBreakVisible, false);//switch27
            switch1.Icm = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SwitchIcm, false);//switch28
            switch1.Icw = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.SwitchIcw, false);//switch29

            // Fills only the RCD fields that are still empty, using the parent's values with the
            // same conversions.
            if (parent != null)
            {
                if (string.IsNullOrEmpty(switch1.RcdDesignation))
                    switch1.RcdDesignation = parent.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdDesignation, false); //RCD DF
                if (string.IsNullOrEmpty(switch1.Class))
                    switch1.Class = parent.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdClass, false); //RCD DJ
                if (string.IsNullOrEmpty(switch1.RcdRating))
                    switch1.RcdRating = parent.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdRating, false); //RCD DG
                if (string.IsNullOrEmpty(switch1.PolesCount))
                {
                    poles = parent.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdPolesCount, false); //RCD DN "4P(3P+N)/4d"
                    if (!String.IsNullOrEmpty(poles))
                        switch1.PolesCount = poles.Substring(0, 1);
                }
                if (string.IsNullOrEmpty(switch1.Sensivities))
                {
                    temp = parent.GetComponentProperty(Utils.Enum.PropertyNameEnum.RcdSensivities, Utils.Enum.UnitEnum.A); //RCD DK
                    if (!String.IsNullOrEmpty(temp))
                    {
                        double tmp = Double.Parse(temp, System.Globalization.CultureInfo.CurrentCulture);
                        switch1.Sensivities = Math.Round(tmp * 1000).ToString(System.Globalization.CultureInfo.CurrentCulture);
                    }
                }

            }

            return switch1;
        }

        /// <summary>
        /// Fills a capacitor with its reactive power and its range and regulation type.
        /// </summary>
        private NetComponent FillCapacitor(Component comp, Component parent = null, Component child = null)
        {
            NetCapacitor capacitor = new NetCapacitor();

            comp.GetComponentNameProperty();

            // The power is requested with the KVA unit and then labelled " Kvar".
            capacitor.QR = "QR :" + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CapacitorQr, Utils.Enum.UnitEnum.KVA) + " Kvar"; // 21.3.1_E
            // CRange joins range and regulation type with " / ".
            capacitor.CRange = comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CapacitorRange, false) + " / " + comp.GetComponentProperty(Utils.Enum.PropertyNameEnum.CapacitorRegulationType, false); // 21.3.1_E


            return capacitor;
        }
        #endregion




    }
}
