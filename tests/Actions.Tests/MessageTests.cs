/*
 * Tests Message. The constructor fills in a default content when none is given. Build sets each
 * field fluently, with format arguments, and clears every field it is not given, raising
 * PropertyChanged for each change.
 */
using System.Collections.Generic;
using Xunit;

namespace Actions.Tests
{
    public class MessageTests
    {
        [Fact]
        public void Message_DefaultsToPleaseWait_AndBuildSetsEveryFieldFluently()
        {
            Message message = new Message("Saving");
            Assert.Equal("Saving", message.Title);
            Assert.Equal("Please wait a little.", message.Content);

            message.Build()
                .Title("Saving {0} of {1}", 2, 5)
                .TitleShort("Saving")
                .Content("Writing report.pdf")
                .Details("C:\\reports");

            Assert.Equal("Saving 2 of 5", message.Title);
            Assert.Equal("Saving", message.TitleShort);
            Assert.Equal("Writing report.pdf", message.Content);
            Assert.Equal("C:\\reports", message.Details);
        }

        [Fact]
        public void Build_ClearsWhatItDoesNotSet_RaisingPropertyChangedForEachChange()
        {
            Message message = new Message("Saving", "Save", "Writing", "details");
            List<string> changed = new List<string>();
            message.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            message.Build().Title("Saved");

            Assert.Equal("Saved", message.Title);
            Assert.Null(message.TitleShort);
            Assert.Null(message.Content);
            Assert.Null(message.Details);
            // Build raises one event per cleared field and then one more for the Title it sets, so
            // Title changes twice: first to null, then to "Saved".
            Assert.Equal(new[] { "Title", "TitleShort", "Content", "Details", "Title" }, changed);
        }
    }
}
