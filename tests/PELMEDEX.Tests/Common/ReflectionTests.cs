/*
 * Tests the reflection helpers: delegates compiled to create an object and to get and set a
 * property, an enum type emitted at run time from a list of objects, and a plugin manager that
 * loads implementations of an interface from assembly files. UpperPlugin, in this test assembly,
 * is the single ITextPlugin the plugin test expects to find.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELMEDEX.Reflection;
using PELMEDEX.Reflection.InterfacePluginModel;
using Xunit;

namespace PELMEDEX.Tests.Common
{
    public interface ITextPlugin { string Run(string text); }

    public class UpperPlugin : ITextPlugin { public string Run(string text) { return text.ToUpperInvariant(); } }

    public class ReflectionTests
    {
        public class Item
        {
            public string Text { get; set; }
            public string Code { get; set; }
        }

        [Fact]
        public void CompiledAccessorsCreateReadAndWrite()
        {
            // The instantiator delegate takes one argument; null is passed here, and it still
            // returns a new Item.
            var item = (Item)DynamicMethodCompiler.NewInstantiator<Item>()(null);
            Setter setText = DynamicMethodCompiler.NewSetter(typeof(Item).GetProperty("Text"));
            Getter getText = DynamicMethodCompiler.NewGetter(typeof(Item).GetProperty("Text"));

            setText(item, "hello");

            Assert.Equal("hello", item.Text);
            Assert.Equal("hello", getText(item));
        }

        [Fact]
        public void EnumEmitterBuildsAnEnumFromAList()
        {
            var items = new List<Item> { new Item { Text = "Low", Code = "1" }, new Item { Text = "High", Code = "9" } };

            // Text supplies the member names and Code their values, so Level gets Low = 1 and High
            // = 9 in namespace Emitted. BuildEnum returns a value of the new type, which is why
            // GetType is needed to reach the type.
            Type emitted = new EnumEmitter<Item>("Level", "Emitted", items, "Text", "Code").BuildEnum().GetType();

            Assert.True(emitted.IsEnum);
            Assert.Equal("Emitted.Level", emitted.FullName);
            Assert.Equal(9, (int)Enum.Parse(emitted, "High"));
        }

        [Fact]
        public void PluginManagerLoadsImplementationsAndReportsBadFiles()
        {
            string bad = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dll");
            File.WriteAllText(bad, "not an assembly");
            try
            {
                var manager = new PluginManager<ITextPlugin>();
                var failed = new List<string>();
                // The callback receives each file that fails to load, together with its error. The
                // text file saved as a .dll is reported, while notes.txt never reaches the
                // callback.
                manager.FindPlugins(new[] { typeof(UpperPlugin).Assembly.Location, bad, "notes.txt" }, (file, error) => { failed.Add(file); return true; });

                // Across all loaded plugins, exactly one ITextPlugin instance is found.
                ITextPlugin plugin = manager.Plugins.SelectMany(p => p.Instances).Single();
                Assert.Equal("ABC", plugin.Run("abc"));
                Assert.Equal(new[] { bad }, failed);
            }
            finally
            {
                File.Delete(bad);
            }
        }
    }
}
