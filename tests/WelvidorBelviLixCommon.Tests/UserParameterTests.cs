/*
 * Applies default values from an IUserParameterSource to chosen elements through
 * UserParameterManager.SetUserParameters, inside a transaction because it writes to the document.
 * The damper starts with its own value for each parameter, so a changed value shows a default was
 * written and an unchanged one shows it was skipped.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Welvidor.BelviLix.Common.Parameter;
using Welvidor.RevitCommonUtils;
using Xunit;

namespace WelvidorBelviLixCommon.Tests
{
    public class UserParameterTests
    {
        /// <summary>
        /// Gives three project parameters (empty Guid) with defaults "checked", "changed" and
        /// "Ann", for the duct accessory category that the damper has.
        /// </summary>
        private class Source : IUserParameterSource
        {
            public BuiltInCategory CategoryForParameterSource => BuiltInCategory.OST_DuctAccessory;
            public List<UserParameterDefinition> ParameterDefinitionsShared { get; } = new List<UserParameterDefinition>();
            public List<UserParameterDefinition> ParameterDefinitionsAll { get; } = new List<UserParameterDefinition>
            {
                new UserParameterDefinition(Guid.Empty, "Note", null, null, true, "checked"),
                new UserParameterDefinition(Guid.Empty, "Ignored", null, null, true, "changed"),
                new UserParameterDefinition(Guid.Empty, "Inspector", null, null, true, "Ann"),
            };
        }

        [Fact]
        public void Project_parameters_get_their_own_default_values_except_ignored_ones()
        {
            var doc = Model.Load(
                "1 Level name=\"Level 1\" category=OST_Levels elevation=0",
                "20 FamilyInstance name=\"Damper\" category=OST_DuctAccessory level=1 point=1,2,3 p:Note=open p:Ignored=kept p:Inspector=none");
            var manager = new UserParameterManager(new CParamDefs(null));
            // The skip list matches by name, so "Ignored" keeps "kept" instead of taking
            // "changed".
            var ignored = new List<CSharedParamDef> { new CSharedParamDef("Ignored", Guid.Empty, null, true, null, true, "", null, null) };

            Assert.True(Model.InTransaction(doc, () => manager.SetUserParameters(new Source(), doc, new List<ElementId> { new ElementId(20) }, false, ignored, false)));

            var damper = doc.GetElement(new ElementId(20));
            Assert.Equal("checked", damper.LookupParameter("Note").AsString());
            Assert.Equal("kept", damper.LookupParameter("Ignored").AsString());
            // Project parameters (no GUID) are found by name, each its own, whatever stands before it.
            Assert.Equal("Ann", damper.LookupParameter("Inspector").AsString());
            // An id that has no element in the model gives false.
            Assert.False(manager.SetUserParameters(new Source(), doc, new List<ElementId> { new ElementId(99) }, false, null, false));
        }
    }
}
