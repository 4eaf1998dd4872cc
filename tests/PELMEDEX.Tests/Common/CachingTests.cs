/*
 * Exercises three in-memory services: a cache whose keys are format strings filled in from
 * trailing arguments, a recent-item list kept to a fixed size per type that must survive binary
 * serialization, and a command registry whose commands run only when no CanExecute handler
 * cancels. Each test builds its own instances, so no state passes between tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using PELMEDEX.Caching;
using PELMEDEX.Commands;
using PELMEDEX.ComponentModel.RecentItems;
using Xunit;

namespace PELMEDEX.Tests.Common
{
    public class CachingTests
    {
        [Fact]
        public void CacheStoresUnderTheFormattedKey()
        {
            var cache = new InMemoryCacheManager();
            // Insert fills the key from the trailing argument, so "user:{0}" with 42 is stored as
            // "user:42". The same format with 43 makes a different key, which holds nothing.
            cache.Insert("user:{0}", "Ann", TimeSpan.FromMinutes(1), null, 42);

            Assert.Equal("Ann", cache.Get<string>("user:42"));
            Assert.Null(cache.Get<string>("user:{0}", 43));
        }

        [Fact]
        public void RecentItemsKeepTheNewestPerType()
        {
            // The manager is built with 2, and the adds go 1, 2, 1, 3. Only "1" and "3" remain for
            // the type, so "2" is the one dropped even though "1" was added before it.
            var manager = new RecentItemManager(2);
            var added = new List<string>();
            manager.RecentItemAdded += (s, e) => added.Add(e.RecentItem.ID);
            foreach (var id in new[] { "1", "2", "1", "3" })
            {
                manager.Add<Uri>(id, "item " + id);
                Thread.Sleep(20);
            }

            // RecentItemAdded fires on every add, including the re-add of an ID that is already
            // present.
            Assert.Equal(new[] { "1", "2", "1", "3" }, added);
            Assert.Equal(new[] { "1", "3" }, manager.GetSortedEnumerator(typeof(Uri).FullName).Select(i => i.ID).ToArray());

            var stream = new MemoryStream();
            // A BinaryFormatter round trip must keep the same items in the same order as the
            // original.
            new BinaryFormatter().Serialize(stream, manager);
            stream.Position = 0;
            var copy = (RecentItemManager)new BinaryFormatter().Deserialize(stream);
            Assert.Equal(new[] { "1", "3" }, copy.GetSortedEnumerator(typeof(Uri).FullName).Select(i => i.ID).ToArray());
        }

        [Fact]
        public void ManagedCommandsRunOnlyWhenAllowedAndReportChanges()
        {
            IManagedCommands commands = new CommandManager().Commands;
            var added = new List<string>();
            commands.Added += c => added.Add(c.Name);
            ICommandItem save = commands.Create("save", "Save", "Saves");
            object ran = null;
            bool veto = false;
            save.Execute += (s, e) => ran = e.Data;
            save.CanExecute += (s, e) => e.Cancel = veto;

            // A second Create under an existing name throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => commands.Create("save", "Again", null));
            // With no handler setting Cancel, ExecuteCommand returns true and passes its argument
            // to Execute as e.Data. Once veto is set it returns false and Execute does not run, so
            // ran still holds "doc".
            Assert.True(save.ExecuteCommand("doc"));
            veto = true;
            Assert.False(save.ExecuteCommand("other"));
            Assert.Equal("doc", ran);
            Assert.Equal(new[] { "save" }, added);
            // Added fired once, for the one successful Create. After Remove returns true, the
            // indexer gives null for that name.
            Assert.True(commands.Remove("save"));
            Assert.Null(commands["save"]);
        }
    }
}
