/*
 * Checks that ObservableCompositeCollection flattens a tree of single items and nested collections
 * into one sequence, and raises Reset when any part changes.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Ellemex.Framework.Picker.DataLibrary;
using Xunit;

namespace MediaHome.Wpf.Tests
{
    public class ObservableCompositeCollectionTests
    {
        [Fact]
        public void ShowsContentFlattenedAndReportsChangesOfItsParts()
        {
            var part = new ObservableCollection<string> { "b", "c" };
            // The root holds the leaf a and the part collection, so Content has two entries until
            // e is added as a third.
            var tree = new ObservableCompositeCollection<string>("a", part);
            var resets = 0;
            tree.CollectionChanged += (s, e) => { if (e.Action == NotifyCollectionChangedAction.Reset) resets++; };

            // A change inside the nested part reaches the tree's own subscribers as a Reset, not
            // as an Add.
            part.Add("d");
            Assert.Equal(1, resets);
            tree.Content.Add(new ObservableCompositeCollection<string>("e"));

            Assert.Equal(new[] { "a", "b", "c", "d", "e" }, tree.ToArray());
            Assert.Equal(5, tree.Count);
            Assert.Equal(3, tree.Content.Count);
            // Indexing and Count follow the flattened order a, b, c, d, e, so index 3 is d.
            Assert.Equal("d", tree[3]);
            Assert.Equal(2, resets);
        }
    }
}
