/*
 * Turns command identifiers into display text and builds the Revit ribbon button data for commands
 * and command groups. CommandIdName reads the XmlEnumAttribute name of a CommandId member through
 * reflection. LocalCommandName maps each CommandId to a numbered resource string through
 * CRevString.localStr and can strip line breaks from it. The CreatePushBtnData overloads go from a
 * command class to its CommandIdAttribute, assembly and full name, and from an assembly to its
 * path; all of them end in the path-based overload, which localizes the text and tooltip and
 * attaches contextual help, and the pulldown and split button factories repeat those steps keyed
 * by CommandGroupId. The class keeps no state; the only shared state is the ContextualHelpManager
 * singleton, whose first access from these factories loads its embedded XML configuration.
 */
using Autodesk.Revit.UI;
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace Welvidor.BelviLix.Command
{
    /// <summary>
    /// Every member is static and none keeps data between calls, but the button factories reach
    /// into ContextualHelpManager, so the first factory call whose id passes the checks also
    /// triggers reading of the help configuration.
    /// </summary>
    static public class CommandUtils
    {
        /// <summary>
        ///  Return the command id name as a string for a command
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        static public string CommandIdName( CommandId id )
        {
            // Reflects over the enum type to find the member whose name matches the value; the
            // result is the serialized XML name, which can differ from the C# member name, e.g. a
            // member marked [XmlEnum("X")] yields "X".
            Type t = typeof( CommandId );
            // For a value with no named member, such as an integer cast to CommandId, ToString
            // yields the number, GetMember returns an empty array and mi[0] throws
            // IndexOutOfRangeException, so callers must pass defined members.
            MemberInfo[] mi = t.GetMember( id.ToString() );
            // Inherited attributes are not searched and only the first one found is read; a member
            // without XmlEnumAttribute leaves att empty and att[0] throws, which makes the
            // attribute a requirement on every member passed in.
            object[] att = mi[0].GetCustomAttributes( typeof( XmlEnumAttribute ), false );
            string name = ( (XmlEnumAttribute) att[0] ).Name;
            // Nothing is cached, so each call repeats the reflection lookup.
            return name;
        }

        /// <summary>
        /// Return the localized command name for any command
        /// </summary>
        /// <param name="cmdId"></param>
        /// <param name="removeLineBreaks">should newline chars be removed from localized string</param>
        /// <returns></returns>
        static public string LocalCommandName( CommandId cmdId, bool removeLineBreaks )
        {
            // Resolves through the single-argument overload, so an id with no case there throws
            // InvalidOperationException here as well, before any line-break handling.
            string s = LocalCommandName( cmdId );

            // breaks pulldown visible button indicator ;)
            if( removeLineBreaks )
            {
                // The order matters: "\n" is dropped first and "\r" then becomes a space, so
                // "Duct\r\nSizing" turns into "Duct Sizing" with a single space; the last replace
                // handles a break that followed a space, e.g. "Duct \r\nSizing" becomes "Duct
                // Sizing" and then "Duct Sizing". It runs once, so three spaces in a row only
                // shrink to two.
                s = s.Replace( "\n", string.Empty ).Replace( "\r", " " ).Replace( "  "," ");
            }
            // With removeLineBreaks false the localized text is returned unchanged, including any
            // line breaks it holds.
            return s;
        }

        /// <summary>
        /// Return the localized command name for any command
        /// </summary>
        /// <param name="cmdId"></param>
        /// <returns></returns>
        static public string LocalCommandName( CommandId cmdId )
        {
            // Generic text shared by most cases: it is returned as-is for UnknownCommand and
            // otherwise passed to CRevString.localStr as the default text next to the resource id.
            string strClassName = "Unknown command";

            // Each case returns at once, so there is no fall-through between commands; adding a
            // CommandId member needs a matching case here, or the method throws after the switch.
            switch( cmdId )
            {
                case CommandId.UnknownCommand:
                    // UnknownCommand never reaches the resource lookup, so it always yields the
                    // plain "Unknown command" text.
                    return strClassName;

                case CommandId.SelDataset:
                    // Every lookup pairs a numeric resource id with default text; the ids are used
                    // only as keys, and no code here depends on their order or range.
                    return CRevString.localStr(21008, strClassName);

                case CommandId.NewDataset:
                    return CRevString.localStr(21014, strClassName);

                case CommandId.ModifyDataset:
                    return CRevString.localStr(21022, strClassName);

                case CommandId.DisconnectDataset:
                    return CRevString.localStr(21018, strClassName);

                case CommandId.ManageDataset:
                    return CRevString.localStr(21005, strClassName);

                case CommandId.DesignData:
                    return CRevString.localStr(21026, strClassName);

                case CommandId.CloudProperties:
                    // Unlike most cases, this one passes its own English default instead of the
                    // shared "Unknown command" text; several schematic, panel border, flex
                    // conversion and component sizing cases further down do the same.
                    return CRevString.localStr(21361, "Linked Properties");

                case CommandId.Options:
                    return CRevString.localStr(21460, strClassName);

                case CommandId.About:
                    return CRevString.localStr(21464, strClassName);

                case CommandId.LocalHelp:
                    return CRevString.localStr(21510, strClassName);

                case CommandId.OnlineHelp:
                    return CRevString.localStr(21514, strClassName);

                case CommandId.Cfu:
                    return CRevString.localStr(21400, strClassName);

                case CommandId.Lmu:
                    return CRevString.localStr(21414, strClassName);

                case CommandId.ProductProperties:
                    return CRevString.localStr(21359, strClassName);

                case CommandId.ChangeProperties:
                    return CRevString.localStr(21358, strClassName);

                case CommandId.SelectionFilter:
                    return CRevString.localStr(21366, strClassName);

                case CommandId.ThreeDBox:
                    return CRevString.localStr(21430, strClassName);

                case CommandId.ModelCleanUp:
                    return CRevString.localStr(32518, strClassName);

                case CommandId.BatchExportBom:
                    return CRevString.localStr(46876, strClassName);

                case CommandId.Bom:
                    return CRevString.localStr(46684, strClassName);

                case CommandId.Crossing:
                    return CRevString.localStr(29216, strClassName);

                case CommandId.AtoH:
                    return CRevString.localStr(21370, strClassName);

                case CommandId.StdConnection:
                    return CRevString.localStr(21378, strClassName);

                case CommandId.DrawDuct:
                    return CRevString.localStr(21112, strClassName);

                case CommandId.DuctSeries:
                    return CRevString.localStr(21058, strClassName);

                case CommandId.DuctSeriesUpdater:
                    return CRevString.localStr(49204, strClassName);

                case CommandId.DuctRoutingTool:
                    return CRevString.localStr(67478, strClassName);

                case CommandId.PipeRoutingTool:
                    return CRevString.localStr(67510, strClassName);

                case CommandId.CableTrayRoutingTool:
                    return CRevString.localStr(67512, strClassName);

                case CommandId.ConduitRoutingTool:
                    return CRevString.localStr(67514, strClassName);

                case CommandId.CopyBranch:
                    return CRevString.localStr(21992, strClassName);

                case CommandId.EraseBranch:
                    return CRevString.localStr(21996, strClassName);

                case CommandId.MultiCrossing:
                    return CRevString.localStr(21521, strClassName);

                case CommandId.SplitSegments:
                    return CRevString.localStr(21426, strClassName);

                case CommandId.TagTool:
                    return CRevString.localStr(21374, strClassName);

                case CommandId.PovAutomatic:
                    return CRevString.localStr(49001, strClassName);

                case CommandId.PovManual:
                    return CRevString.localStr(49002, strClassName);

                case CommandId.PressureSensor:
                    return CRevString.localStr(21086, strClassName);

                case CommandId.SoundSource:
                    return CRevString.localStr(21090, strClassName);

                case CommandId.EccentricReducer:
                    return CRevString.localStr(21116, strClassName);

                case CommandId.AirDeviceCon:
                    return CRevString.localStr(21104, strClassName);

                // Two stacked case labels share one resource id, so both connection node commands
                // get the same name.
                case CommandId.ConnectionNodeV:
                case CommandId.ConnectionNodeP:
                    return CRevString.localStr(62002, strClassName);

                case CommandId.DuctSizing:
                    return CRevString.localStr(21062, strClassName);

                case CommandId.DuctBalancing:
                    return CRevString.localStr(21066, strClassName);

                case CommandId.EditProvision:
                    return CRevString.localStr(51216, strClassName);

                case CommandId.DuctSoundCalc:
                    return CRevString.localStr(21070, strClassName);

                case CommandId.SpaceSoundCalc:
                    return CRevString.localStr(21132, strClassName);

                case CommandId.Prodmodelupdater:
                    return CRevString.localStr(40110, strClassName);

                case CommandId.DuctImport:
                    return CRevString.localStr(21362, strClassName);

                case CommandId.IfcExport:
                    return CRevString.localStr(21398, strClassName);

                // The plain and the Auto batch export ids resolve to the same resource id and
                // therefore the same name.
                case CommandId.IfcBatchExport:
                case CommandId.IfcBatchExportAuto:
                    return CRevString.localStr(21399, strClassName);

                case CommandId.PropSetManager:
                    return CRevString.localStr(21396, strClassName);

                case CommandId.InstallProduct:
                    return CRevString.localStr(21351, strClassName);

                case CommandId.FindAndReplace:
                    return CRevString.localStr(21436, strClassName);

                case CommandId.CreateSimilar:
                    return CRevString.localStr(21353, strClassName);

                case CommandId.ChangeSegmentOffset:
                    return CRevString.localStr(69208, strClassName);

                case CommandId.ChangeSystem:
                    return CRevString.localStr(21108, strClassName);

                case CommandId.BcfManager:
                    return CRevString.localStr(21482, strClassName);

                case CommandId.SpreadSheetExport:
                    return CRevString.localStr(33504, strClassName);

                case CommandId.SpreadSheetImport:
                    return CRevString.localStr(33506, strClassName);

                case CommandId.AddSchmcSymbol:
                    return CRevString.localStr(21488, strClassName);

                case CommandId.DuctLine:
                    return CRevString.localStr(21490, strClassName);

                case CommandId.PipeLine:
                    return CRevString.localStr(21492, strClassName);

                case CommandId.WireLine:
                    return CRevString.localStr(21494, strClassName);

                case CommandId.SymbolOrganizer:
                    return CRevString.localStr(60901, strClassName);

                case CommandId.UpdateParameters:
                    return CRevString.localStr(21386, strClassName);

                case CommandId.RunningIndexManage:
                    return CRevString.localStr(11098, strClassName);

                case CommandId.ParamMergeConf:
                    return CRevString.localStr(34006, strClassName);

                case CommandId.MergeParameters:
                    return CRevString.localStr(34002, strClassName);

                case CommandId.CreateUserSymbol:
                    return CRevString.localStr(60110, strClassName);

                case CommandId.LegendTool:
                    return CRevString.localStr(21428, strClassName);

                case CommandId.RunningIndexInsert:
                    return CRevString.localStr(11001, strClassName);

                case CommandId.RunningIndexRemove:
                    return CRevString.localStr(11086, strClassName);

                case CommandId.RunningIndexShow:
                    return CRevString.localStr(11090, strClassName);

                case CommandId.RunningIndexHide:
                    return CRevString.localStr(11094, strClassName);

                case CommandId.ShowNodeNumbers:
                    return CRevString.localStr(21440, strClassName);

                case CommandId.HideNodeNumbers:
                    return CRevString.localStr(21444, strClassName);

                case CommandId.ResetNodeNumbers:
                    return CRevString.localStr(21404, strClassName);

                case CommandId.SheetManager:
                    return CRevString.localStr(21420, strClassName);

                case CommandId.SymbolConv:
                    return CRevString.localStr(21466, strClassName);

                case CommandId.ManageSymbols:
                    return CRevString.localStr(21478, strClassName);

                case CommandId.SetDscs:
                    return CRevString.localStr(21412, strClassName);

                case CommandId.ManageDscs:
                    return CRevString.localStr(21410, strClassName);

                case CommandId.SetIfcType:
                    return CRevString.localStr(21530, strClassName);

                case CommandId.DrawPipe:
                    return CRevString.localStr(21120, strClassName);

                case CommandId.PipeSeries:
                    return CRevString.localStr(21158, strClassName);

                case CommandId.SewerSeries:
                    return CRevString.localStr(21214, strClassName);

                case CommandId.CirculationPoint:
                    return CRevString.localStr(21198, strClassName);

                case CommandId.PipeSeriesUpdater:
                    return CRevString.localStr(49302, strClassName);

                case CommandId.Floorheat:
                    return CRevString.localStr(21210, strClassName);

                case CommandId.Plug:
                    return CRevString.localStr(29310, strClassName);

                case CommandId.HeatingSizing:
                    return CRevString.localStr(21162, strClassName);

                case CommandId.HeatingBalancing:
                    return CRevString.localStr(21166, strClassName);

                case CommandId.WaterSizing:
                    return CRevString.localStr(21186, strClassName);

                case CommandId.WaterBalancing:
                    return CRevString.localStr(21190, strClassName);

                case CommandId.Simultaneity:
                    return CRevString.localStr(62402, strClassName);

                case CommandId.SewerFlowCalc:
                    return CRevString.localStr(21500, strClassName);

                case CommandId.SprSizing:
                    return CRevString.localStr(40217, strClassName);

                case CommandId.SprCalculation:
                    return CRevString.localStr(40216, strClassName);

                case CommandId.SprDesignArea:
                    return CRevString.localStr(40278, strClassName);

                case CommandId.SpecificHeatCapa:
                    return CRevString.localStr(60202, strClassName);

                case CommandId.ValveTool:
                    return CRevString.localStr(21178, strClassName);

                case CommandId.PipeCon:
                    return CRevString.localStr(21202, strClassName);

                case CommandId.SewerDeviceCon:
                    return CRevString.localStr(21244, strClassName);

                case CommandId.SprinklerCon:
                    return CRevString.localStr(21496, strClassName);

                case CommandId.DrawCableTray:
                    return CRevString.localStr(21124, strClassName);

                case CommandId.DrawConduit:
                    return CRevString.localStr(21128, strClassName);

                case CommandId.DrawWire:
                    return CRevString.localStr(21268, strClassName);

                case CommandId.DialuxExport:
                    return CRevString.localStr(28428, strClassName);

                case CommandId.DialuxImport:
                    return CRevString.localStr(28422, strClassName);

                case CommandId.CreateSchmtc:
                    return CRevString.localStr(21282, strClassName);

                case CommandId.AddDetailSmb:
                    return CRevString.localStr(21290, strClassName);

                case CommandId.UpdateCircuits:
                    return CRevString.localStr(21284, strClassName);

                case CommandId.ManageCircuits:
                    return CRevString.localStr(21292, strClassName);

                case CommandId.ManageLinks:
                    return CRevString.localStr(74750, strClassName);

                case CommandId.SetCircuitProperties:
                    return CRevString.localStr(21288, strClassName);

                case CommandId.SchematicAlignObject:
                    return CRevString.localStr(73602, "Align");

                case CommandId.SchematicDeleteObject:
                    return CRevString.localStr(66074, "Remove Objects");

                case CommandId.ZoomToLinkedObject:
                    return CRevString.localStr(21616, strClassName);

                case CommandId.ShowOperationAreas:
                    return CRevString.localStr(40298, strClassName);

                case CommandId.HideOperationAreas:
                    return CRevString.localStr(40299, strClassName);

                case CommandId.SchematicMoveObject:
                    return CRevString.localStr(66090, "Move & Stretch");

                case CommandId.CreateSchematicLink:
                    return CRevString.localStr(21608, strClassName);

                case CommandId.SchematicUnlink:
                    return CRevString.localStr(21610, strClassName);

                case CommandId.SynchParameters:
                    return CRevString.localStr(21614, strClassName);

                case CommandId.LinkSpacesToSwitchboards:
                    return CRevString.localStr(67214, strClassName);

                case CommandId.UnlinkSpacesToSwitchboards:
                    return CRevString.localStr(67216, strClassName);

                case CommandId.RepairSchematicLinks:
                    return CRevString.localStr(21622, "Repair links");

                case CommandId.ShowRiseArrows:
                    return CRevString.localStr(68006, strClassName);

                case CommandId.HideRiseArrows:
                    return CRevString.localStr(68010, strClassName);

                case CommandId.ManageBackBoxes:
                    return CRevString.localStr(70314, strClassName);

                case CommandId.SchematicMatchProperties:
                    return CRevString.localStr(66180, strClassName);

                case CommandId.EditCableTrayFilling:
                    return CRevString.localStr(68018, strClassName);

                case CommandId.UpdateCableTrayFilling:
                    return CRevString.localStr(68022, strClassName);

                case CommandId.UnhideConduit:
                    return CRevString.localStr(73714, strClassName);

                case CommandId.PanelBorderArrows:
                    return CRevString.localStr(74151, "Panel Border Arrow");

                case CommandId.RigidToFlexPipe:
                    return CRevString.localStr(74402, "Convert To Flex");

                case CommandId.MoveSingleCircuit:
                    return CRevString.localStr(74802, strClassName);

                case CommandId.MoveMultipleCircuits:
                    return CRevString.localStr(74804, strClassName);

                case CommandId.CreateAndUpdateDeviceGroup:
                    return CRevString.localStr(74735, strClassName);

                case CommandId.CreateSwbPrintout:
                    return CRevString.localStr(74812, strClassName);

                case CommandId.ExportElectricalNetwork:
                    return CRevString.localStr(73402, strClassName);

                case CommandId.AddBendSymbols:
                    return CRevString.localStr(75702, strClassName);

                case CommandId.BendChanger:
                    return CRevString.localStr(75802, strClassName);

                case CommandId.SpaceIdaView:
                    return CRevString.localStr(25180, strClassName);

                case CommandId.HorizontalCrossing:
                    return CRevString.localStr(65921, strClassName);

                case CommandId.MultiHorizontalCrossing:
                    return CRevString.localStr(21523, strClassName);

                // The two component sizing cases use neighbouring resource ids and distinct
                // default texts.
                case CommandId.ComponentSizingVent:
                    return CRevString.localStr(75603, "Duct component sizing");

                case CommandId.ComponentSizingPiping:
                    return CRevString.localStr(75604, "Pipe component sizing");

                case CommandId.SchematicSplitObject:
                    return CRevString.localStr(66098, "Split");
            }

            // Reached only by a CommandId value with no case above, such as a newly added member
            // or an undefined integer cast; any caller that needs a name depends on this switch
            // staying in step with the enum.
            throw new InvalidOperationException( "Unknown command." );
        }


        /// <summary>
        /// Seek for a BelviLix CommandId based on the concrete BelviLix command class
        /// </summary>
        /// <param name="commandClass">BelviLix command type to look the command id for</param>
        /// <returns>the found id or UnknownCommand if no id is found</returns>
        static public CommandId SeekForCommandId(Type commandClass)
        {
            // Null is rejected up front, so the CreatePushBtnData overload that takes a Type also
            // fails here with ArgumentNullException, before it reads commandClass.Assembly.
            if (commandClass == null)
            {
                throw new ArgumentNullException("commandClass");
            }
                
            // Seek for id via BelviLix command specific custom attribute.
            object[] attributes = commandClass.GetCustomAttributes(typeof(CommandIdAttribute), true);

            // Result when the class carries no CommandIdAttribute; the button factories treat this
            // value as "no contextual help" rather than as an error.
            CommandId cmdId = CommandId.UnknownCommand;

            // The lookup was made with inherit set to true, so an attribute declared on a base
            // class also counts; when several are found only the first element of the array is
            // used.
            if (attributes.Length != 0) {                
                CommandIdAttribute cmdIdAttribute = (CommandIdAttribute)attributes[0];
                cmdId = cmdIdAttribute.CommandId;                
            }

            return cmdId;
        }

        /// <summary>
        /// Creates PushButtonData instance for BelviLix command.
        /// </summary>
        /// <param name="textId">resource string component id for the name of the command in the current language</param>
        /// <param name="defaultText">default text for the name of the component</param>
        /// <param name="toolTipTextId">resource string component id for the tooltip text of the command in the current language</param>
        /// <param name="defaultTip">default text for the name of the component</param>
        /// <param name="asmPath">full path for the command assembly</param>
        /// <param name="commandFullName">full path for the command class name</param>
        /// <param name="cid">The command id enumeration value. Short text will be localized via this id.</param>
        /// <returns></returns>
        static public PushButtonData CreatePushBtnData(int textId, string defaultText,
            int toolTipTextId, string defaultTip, string asmPath, string commandFullName, CommandId cid)
        {
            // The localized text serves as both the internal name and the visible text of the
            // button, so two buttons with the same localized name also get the same internal name.
            string cmdName = CRevString.localStr(textId, defaultText);

            // asmPath and commandFullName tell Revit which assembly to load and which class to
            // instantiate when the button is pressed.
            PushButtonData btnData = new PushButtonData(cmdName, cmdName, asmPath, commandFullName)
            {
                ToolTip = CRevString.localStr(toolTipTextId, defaultTip),
            };

            ContextualHelp ch;
            // The checks run left to right and stop at the first false: UnknownCommand and
            // undefined integer casts are filtered out before the ContextualHelpManager singleton
            // is touched, so a button without a command id never causes the help configuration to
            // load. TryGetContextualHelp catches its own exceptions and returns false on missing
            // or broken configuration, so the button is still created, only without help.
            if (cid != CommandId.UnknownCommand && Enum.IsDefined(typeof(CommandId), cid) && ContextualHelpManager.Instance.TryGetContextualHelp(cid, out ch))
            {
                // The help is a URL built by ContextualHelpDirectives.GetFullUrlOf from the
                // matching command directive and the active help language, and Revit uses it as
                // the button's contextual help.
                btnData.SetContextualHelp(ch);
            }

            return btnData;
        }

        /// <summary>
        /// Creates PushButtonData instance for BelviLix command.
        /// </summary>
        /// <param name="textId">resource string component id for the name of the command in the current language</param>
        /// <param name="defaultText">default text for the name of the component</param>
        /// <param name="toolTipTextId">resource string component id for the tooltip text of the command in the current language</param>
        /// <param name="defaultTip">default text for the name of the component</param>
        /// <param name="asm">Assembly object where the command class resides.</param>
        /// <param name="commandFullName">full path for the command class name</param>
        /// <param name="cid">The command id enumeration value. Short text will be localized via this id.</param>
        /// <returns></returns>
        static public PushButtonData CreatePushBtnData(int textId, string defaultText,
            int toolTipTextId, string defaultTip, Assembly asm, string commandFullName, CommandId cid)
        {
            // Only the file location of the assembly is passed on, so Revit has to be able to load
            // the assembly from that path; a null asm throws NullReferenceException here.
            string asmPath = asm.Location;

            // Delegates to the path-based overload, which is the only one that actually builds
            // PushButtonData, so changes to button setup belong there.
            return CreatePushBtnData(textId, defaultText, 
                toolTipTextId, defaultTip, asmPath, commandFullName, cid );
        }

        /// <summary>
        /// Creates PushButtonData instance for BelviLix command.
        /// </summary>
        /// <param name="textId">resource string component id for the name of the command in the current language</param>
        /// <param name="defaultText">default text for the name of the component</param>
        /// <param name="toolTipTextId">resource string component id for the tooltip text of the command in the current language</param>
        /// <param name="defaultTip">default text for the name of the component</param>
        /// <param name="commandClass">class type of the command that is invoked through the button.</param>
        /// <returns></returns>
        static public PushButtonData CreatePushBtnData( int textId, string defaultText,
            int toolTipTextId, string defaultTip, Type commandClass)
        {
            // The initial value is overwritten at once; SeekForCommandId returns UnknownCommand
            // for classes without the attribute, and the path-based overload then simply skips
            // contextual help.
            CommandId cid = CommandId.UnknownCommand;
            cid = SeekForCommandId(commandClass);
            
            // Passing the class's own assembly and full name ties the button to that exact type,
            // so the command id, the assembly path and the class name all come from one Type.
            return CreatePushBtnData( textId, defaultText, toolTipTextId, defaultTip,
                commandClass.Assembly, commandClass.FullName, cid);
        }


        /// <summary>
        /// Creates PulldownButtonData instance for BelviLix command.
        /// </summary>
        /// <param name="groupId">Command group's enumeration value for which the data is created. Used for resolving contextual help settings.</param>
        /// <param name="btnTextId">resource string component id for the name of the command in the current language</param>
        /// <param name="defaultText">default text for the name of the component</param>
        /// <param name="toolTipTextId">resource string component id for the tooltip shown when mouse cursor hovers-over</param>
        /// <param name="defaultTip">default text command tooltip</param>
        /// <returns></returns>
        static public PulldownButtonData CreatePullDownBtnData(CommandGroupId groupId, int btnTextId, string defaultText,
            int toolTipTextId, string defaultTip)
        {
            // Same pattern as the push button, but a pulldown carries no assembly or class because
            // it only groups other buttons; the localized text again doubles as the internal name.
            string btnName = CRevString.localStr(btnTextId, defaultText);

            PulldownButtonData data = new PulldownButtonData(btnName, btnName)
            {
                ToolTip = CRevString.localStr(toolTipTextId, defaultTip),
            };

            ContextualHelp ch;
            // Help here is keyed by CommandGroupId: the group overload of TryGetContextualHelp
            // searches for a group directive, builds its URL inline and, like the command
            // overload, returns false instead of throwing on configuration problems.
            if (groupId != CommandGroupId.Unknown && Enum.IsDefined(typeof(CommandGroupId), groupId) && ContextualHelpManager.Instance.TryGetContextualHelp(groupId, out ch))
            {
                data.SetContextualHelp(ch);
            }

            return data;
        }

        /// <summary>
        /// Builds a split button with the same text, tooltip and group-help steps as
        /// CreatePullDownBtnData; only the Revit type it creates differs.
        /// </summary>
        static public SplitButtonData CreateSplitBtnData(CommandGroupId groupId, int btnTextId, string defaultText,
            int toolTipTextId, string defaultTip)
        {
            string btnName = CRevString.localStr(btnTextId, defaultText);

            // As with the pulldown, the one localized string is used for both the name and the
            // visible text.
            SplitButtonData data = new SplitButtonData(btnName, btnName)
            {
                ToolTip = CRevString.localStr(toolTipTextId, defaultTip),
            };

            ContextualHelp ch;
            // Unknown and undefined group ids skip the help lookup, so the split button is
            // returned without contextual help rather than failing.
            if (groupId != CommandGroupId.Unknown && Enum.IsDefined(typeof(CommandGroupId), groupId) && ContextualHelpManager.Instance.TryGetContextualHelp(groupId, out ch))
            {
                data.SetContextualHelp(ch);
            }

            return data;
        }
    }
}
