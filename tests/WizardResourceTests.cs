using RalroTia.Resources;
using Xunit;

namespace RalroTia.Tests
{
    /// <summary>
    /// The captions of the merged-print wizard (015, J24) come from its embedded resources, which
    /// its resource classes find under their manifest names.
    /// </summary>
    public class WizardResourceTests
    {
        [Fact]
        public void WizardFindsItsCaptionsInTheEmbeddedResources()
        {
            Assert.Equal("Select positions", WizardResource.WizardTitel);
            Assert.Equal("Finish", WizardResource.Finished);
            Assert.Equal("Select all", TreeViewResource.SelectAll);
            Assert.Equal("Positions", TreeViewResource.Positions);
        }
    }
}
