/*
 * Checks that Clone on the BCF topic and component row view models copies every field, including
 * unset ones, and that changing a copy leaves the original unchanged.
 */
using Welvidor.BelviLix.ViewModels;
using Xunit;

namespace WelvidorBelviLixGUI.Tests
{
    public class BcfRowTests
    {
        /// <summary>The BCF manager's topic and component rows clone into copies of their texts and state that change alone.</summary>
        [Fact]
        public void BcfRowsCloneIntoIndependentCopies()
        {
            // ModifiedTime is never set, so both the original and the copy hold an empty string.
            var topic = new CRevBcfTopicItemVM("Clash at grid B", "Clash", "Open") { CreationTime = "2024-01-02", IsSelected = true, Id = 7 };
            var copy = (CRevBcfTopicItemVM)topic.Clone();
            Assert.Equal(("Clash at grid B", "Clash", "Open", "2024-01-02", "", true, 7L),
                (copy.Title, copy.TopicType, copy.TopicStatus, copy.CreationTime, copy.ModifiedTime, copy.IsSelected, copy.Id));
            // Changing the copy's status must not reach the original.
            copy.TopicStatus = "Closed";
            Assert.Equal("Open", topic.TopicStatus);

            // CategoryName is left unset and comes through the clone as an empty string.
            var component = new CRevBcfComponentItemVM { Name = "Supply duct", IfcGuid = "3Jd9", ShowMagnifier = true, Text1 = "Ducts" };
            var componentCopy = (CRevBcfComponentItemVM)component.Clone();
            Assert.Equal(("Supply duct", "3Jd9", "", true, "Ducts"),
                (componentCopy.Name, componentCopy.IfcGuid, componentCopy.CategoryName, componentCopy.ShowMagnifier, componentCopy.Text1));
        }
    }
}
