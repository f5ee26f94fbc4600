using System;
using System.Linq;
using RalroTia.Windows.Controls.ProjectExplorer;
using SellaVia.Data;
using Xunit;

namespace RalroTia.Tests
{
    /// <summary>
    /// The Project Explorer's tree model, which runs without WPF.
    /// </summary>
    public class ProjectExplorerTests
    {
        /// <summary>
        /// A bare position: Mono cannot read back the program's positions from a BinaryFormatter
        /// stream (their layer list holds a delegate to a generic method), .NET Framework can.
        /// </summary>
        [Serializable]
        private sealed class Item : StructurePosition
        {
            public override StructureElement Clone()
            {
                return new Item { Text = this.Text };
            }
        }

        [Fact]
        public void CheckedPositionsPasteAsNumberedCopiesWhoseNodesFollowRenames()
        {
            var data = new StructureData(null, string.Empty);
            data.RootComponent.Add(new Item { Text = "C1" });
            data.RootComponent.Add(new Item { Text = "C2" });
            var explorer = new ProjectExplorerViewModel(data);

            explorer.PositionsNode.Items[0].IsChecked = true;
            Assert.Null(explorer.PositionsNode.IsChecked);
            explorer.Copy();
            explorer.Insert(null);
            explorer.Insert(null);

            Assert.Equal(new[] { "C1", "C2", "C1 - Copy (1)", "C1 - Copy (2)" }, data.RootComponent.List.Select(e => e.Text));
            Assert.Equal(data.RootComponent.List.Select(e => e.Text), explorer.PositionsNode.Items.Select(i => i.Text));
            Assert.NotSame(data.RootComponent.List[0], data.RootComponent.List[2]);

            string changed = null;
            explorer.PositionsNode.Items[3].PropertyChanged += (s, e) => changed = e.PropertyName;
            data.RootComponent.List[3].Text = "C3";
            Assert.Equal("Text", changed);
        }

        /// <summary>
        /// Copies of a name holding "[" are numbered on; a copy with nothing checked pastes the
        /// selected position, not the clones of an earlier checked copy.
        /// </summary>
        [Fact]
        public void NamesWithPatternCharactersAreNumberedAndAnUncheckedCopyPastesTheSelection()
        {
            var data = new StructureData(null, string.Empty);
            data.RootComponent.Add(new Item { Text = "C[1]" });
            data.RootComponent.Add(new Item { Text = "C2" });
            var explorer = new ProjectExplorerViewModel(data);

            explorer.PositionsNode.Items[0].IsChecked = true;
            explorer.Copy();
            explorer.Insert(null);
            explorer.Insert(null);
            explorer.PositionsNode.Items[0].IsChecked = false;
            data.SelectedElement = data.RootComponent.List[1];
            explorer.Copy();
            explorer.Insert(null);

            Assert.Equal(new[] { "C[1]", "C2", "C[1] - Copy (1)", "C[1] - Copy (2)", "C2 - Copy (1)" }, data.RootComponent.List.Select(e => e.Text));
        }
    }
}
