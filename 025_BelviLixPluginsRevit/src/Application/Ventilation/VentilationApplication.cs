/*
 * Abstract base for the ventilation plug-in's command entry points. Most commands are virtual with
 * empty bodies, so a subclass overrides only the commands it supports and the rest do nothing when
 * called. The four abstract members, which cover room settings, systems selection and the two
 * project-link operations, must be implemented by every subclass. The three service properties are
 * assigned from outside after construction. EditRoom is the only command with a body here, and it
 * works entirely through SpaceService and the inherited PlatformSettings.
 */
using System;
using System.Collections.Generic;
using BelviLix.Plugins.Common;
using BelviLix.Plugins.Models;
using BelviLix.Plugins.Models.Spaces;
using BelviLix.Plugins.Services;

namespace BelviLix.Plugins.Application.Ventilation
{
    /// <summary>Ventilation application: the product, room and system commands; the platform services do the model work.</summary>
    public abstract class VentilationApplication : BasePluginApplication
    {
        protected VentilationApplication(string pluginName) : base(pluginName)
        {
        }
    
        public VentilationService VentilationService { get; set; }
    
        /// <summary>
        /// Must be assigned before EditRoom runs, because EditRoom calls it without a null check.
        /// </summary>
        public SpaceService SpaceService { get; set; }
    
        public PipingService PipingService { get; set; }
    
        /// <summary>
        /// The two CommandInsert overloads differ in their second parameter, a bool or an
        /// InsertMode; a call that passes only the version binds to this bool overload, because the
        /// other overload requires the mode.
        /// </summary>
        public virtual void CommandInsert(Version pluginVersion, bool showInsertView = false, InsertProductsViewConfig viewConfig = null, int operation = 0)
        {
        }
    
        public virtual void CommandInsert(Version pluginVersion, InsertMode insertMode, InsertProductsViewConfig viewConfig = null, int operation = 0)
        {
        }
    
        public virtual void CommandInsertDuctAccessory(Version pluginVersion, InsertProductsViewConfig viewConfig = null, string productClass = "dSilencerType")
        {
        }
    
        public virtual void CommandLinkToProjectView(Version pluginVersion, bool showInsertView = false, InsertProductsViewConfig viewConfig = null)
        {
        }
    
        public virtual void CommandDesign(Version pluginVersion, InsertProductsViewConfig viewConfig)
        {
        }
    
        /// <summary>Selects the rooms and offers their products for insertion.</summary>
        public virtual void EditRoom(Version pluginVersion, RoomSelectionType selType = RoomSelectionType.Integrated, double roomHeight = 0,
            InsertProductsViewConfig viewConfig = null, Func<List<ProductInstance>, object[]> systemsSelectionAllowanceFunc = null, bool singleOnly = true,
            SupportedRoomShapes allowedRoomShapes = SupportedRoomShapes.RectangleOnly, bool showErrorMessageForDisallowedShapes = false)
        {
            // Prompts for rooms with the given selection mode, height, single-or-multiple choice
            // and shape restriction, all passed through to SpaceService unchanged.
            var project = SpaceService.SpaceSelection("Select room", singleOnly, selType, roomHeight, allowedRoomShapes, showErrorMessageForDisallowedShapes);
            // The null-conditional chain makes a null project or a null space list compare as
            // false, so an empty result ends the command without showing the view.
            if (project?.SpaceList?.Count > 0)
                SpaceService.ShowInsertProductsView(project, viewConfig, null, PlatformSettings);
        }
    
        public virtual void ImportProductsToSpaces(Version pluginVersion, List<BelviLixProjectSystem> ventilationSystems, List<BelviLixProjectSystem> pipingSystems,
            InsertProductsViewConfig config)
        {
        }
    
        public virtual void ViewRoomAirDistribution(Version pluginVersion, RoomSelectionType selType, double roomHeight,
            Func<List<ProductInstance>, object[]> systemsSelectionAllowanceFunc = null)
        {
        }
    
        public virtual void ViewRoom(Version pluginVersion, RoomSelectionType selType, double roomHeight)
        {
        }
    
        public virtual void ViewRoomSound(Version pluginVersion, RoomSelectionType selType, double roomHeight)
        {
        }
    
        public virtual void ViewProduct(Version pluginVersion)
        {
        }
    
        public virtual void ViewProductSoundData(Version pluginVersion)
        {
        }
    
        /// <summary>
        /// Each subclass supplies this lookup; it receives a list of ids and returns their room
        /// settings.
        /// </summary>
        public abstract RoomSettings GetRoomSettings(List<string> idList);
    
        /// <summary>
        /// Unlike the other commands, this one takes its platform settings as a parameter instead
        /// of reading the inherited PlatformSettings.
        /// </summary>
        public virtual void CommandInsertFanCoil(InsertMode insertMode, bool userPipeSelection = true, PlatformSettings platformSettings = null,
            InsertProductsViewConfig viewConfig = null)
        {
        }
    
        public abstract List<BelviLixProjectSystem> VentilationSystemsSelection(object[] values);
    
        public abstract bool LinkSelectionToolProjectToCADProject(CADSelToolProjectLink projectLinkInfo);
    
        public abstract bool GetSelectionToolCADProjectLink(CADSelToolProjectLink projectLinkInfo);
    }
}
