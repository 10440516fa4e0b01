/*
 * Checks that FixupCollection ignores adding an item it already holds and keeps first-added order.
 * It also checks that Clear reports its items through Remove events only, a then b, and leaves the
 * collection empty.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Entities;
using Xunit;

public class FixupCollectionTests
{
    [Fact]
    public void KeepsOneOfEachItemAndClearsThemOneAtATime()
    {
        var collection = new FixupCollection<string> { "a", "b", "a" };
        Assert.Equal(new[] { "a", "b" }, collection);

        var removed = new List<string>();
        collection.CollectionChanged += (sender, e) =>
        {
            Assert.Equal(NotifyCollectionChangedAction.Remove, e.Action);
            removed.AddRange(e.OldItems.Cast<string>());
        };
        collection.Clear();
        Assert.Equal(new[] { "a", "b" }, removed);
        Assert.Empty(collection);
    }
}
