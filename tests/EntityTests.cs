/*
 * Checks the entity base layer with Item, a minimal entity whose Clone, CloneTo and
 * EqualsByContent all work on Name. One test drives a ChangeBench built from a list and checks how
 * its explicitly added items join the items it sorts by their states. The other checks that an
 * entity collection clones item by item and compares by content regardless of order.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.CommonUnits.EntityBase;
using Xunit;

namespace QuaneRen.MP2003.CommonUnits.Tests
{
   public class Item : EntityBaseObject, IClonableTo<Item>, IEquatableByContent<Item>
   {
      public string Name;

      public Item(string name, EntityState state) : base(state)
      {
         Name = name;
      }

      /// <summary>
      /// Clone carries the state across, while CloneTo copies only Name and leaves the target's
      /// state as it was.
      /// </summary>
      public override object Clone()
      {
         return new Item(Name, State);
      }

      public void CloneTo(Item target)
      {
         target.Name = Name;
      }

      public bool EqualsByContent(Item target)
      {
         return target.Name == Name;
      }
   }

   public class EntityTests
   {
      [Fact]
      public void ChangeBenchJoinsExplicitListsWithTheCollectionsStates()
      {
         Item created = new Item("created", EntityState.Created);
         // Per the next assertion, marking a Created entity as changed keeps it Created, so it
         // still counts as a new item.
         created.SetState(EntityState.Changed);
         Assert.Equal(EntityState.Created, created.State);
         Item changed = new Item("changed", EntityState.Actual);
         changed.SetState(EntityState.Changed);
         Item deleted = new Item("deleted", EntityState.Deleted);

         ChangeBench<Item> bench = new ChangeBench<Item>(new List<Item> { created, changed, new Item("actual", EntityState.Actual) });
         Item added = new Item("added", EntityState.Created);
         bench.AddCreatedItem(added);
         bench.AddDeletedItem(deleted);
         // Explicitly added items come before those taken from the list, and the Actual item
         // appears in no list.
         Assert.Equal(new[] { added, created }, bench.CreatedItems);
         Assert.Equal(new[] { changed }, bench.ChangedItems);
         Assert.Equal(new[] { deleted }, bench.DeletedItems);
         Assert.True(bench.HasChanges);

         Assert.Throws<ArgumentException>(() => bench.AddChangedItem(deleted));
         Assert.Throws<ArgumentException>(() => bench.AddDeletedItem(changed));
         Assert.Throws<ArgumentException>(() => bench.AddCreatedItem(changed));
         // created came from the list rather than from AddCreatedItem, and the test expects
         // removing it to throw, while removing added succeeds.
         Assert.Throws<ArgumentOutOfRangeException>(() => bench.RemoveFromCreatedItems(created));
         bench.RemoveFromCreatedItems(added);
         bench.SetActualState();
         bench.SetItems(new List<Item>());
         Assert.False(bench.HasChanges);
      }

      [Fact]
      public void CollectionClonesDeeplyAndComparesByContent()
      {
         EntityCollectionBase<Item> collection = new EntityCollectionBase<Item>(new[] { new Item("a", EntityState.Actual), new Item("b", EntityState.Actual) });
         EntityCollectionBase<Item> clone = (EntityCollectionBase<Item>)collection.Clone();
         Assert.Equal(2, clone.Count);
         Assert.NotSame(collection[0], clone[0]);
         Assert.True(clone.EqualsByContent(collection));

         EntityCollectionBase<Item> target = new EntityCollectionBase<Item>(new[] { new Item("old", EntityState.Actual) });
         collection.CloneTo(target);
         clone[0].Name = "changed";
         Assert.Equal(new[] { "a", "b" }, new[] { target[0].Name, target[1].Name });
         Assert.False(clone.EqualsByContent(collection));

         EntityCollectionBase<Item> reversed = new EntityCollectionBase<Item>(new[] { new Item("b", EntityState.Actual), new Item("a", EntityState.Actual) });
         // Order does not matter for EqualsByContent but count does, so a one-item collection
         // differs from the two-item one.
         Assert.True(reversed.EqualsByContent(collection));
         Assert.False(new EntityCollectionBase<Item>(new[] { collection[0] }).EqualsByContent(collection));
      }
   }
}
