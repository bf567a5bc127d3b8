/*
 * Loads a small XML plist with PListNet and checks the typed lookup extensions on its nodes, then
 * checks that NodeSerializer.ComputeNodeHash ignores identifiers and the values of disabled
 * filters but separates different values.
 */
using System.IO;
using System.Text;
using Common.Core.Models.HistoryStep;
using Common.Core.PlistParser;
using Common.Infrastructure.Common;
using PListNet;
using PListNet.Nodes;
using Xunit;

namespace Sydalin4.Tests.Core
{
    public class PlistTests
    {
        [Fact]
        public void StateValuesAreReadFromAPlistAsTheParsersAskForThem()
        {
            const string text = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<plist version=""1.0""><dict>
  <key>Name</key><string>Sky</string>
  <key>Opacity</key><real>0.5</real>
  <key>Order</key><integer>3</integer>
  <key>Enabled</key><true/>
  <key>Layers</key><array><dict><key>uuid</key><string>a</string></dict><dict><key>uuid</key><string>b</string></dict></array>
  <key>Names</key><array><string>x</string><integer>1</integer><string>y</string></array>
</dict></plist>";
            var root = (DictionaryNode)PList.Load(new MemoryStream(Encoding.UTF8.GetBytes(text)));

            Assert.Equal("Sky", root.GetValueStringNode("Name"));
            // A missing key gives an empty string, not null.
            Assert.Equal(string.Empty, root.GetValueStringNode("Missing"));
            // GetValue reads both reals and integers as double and gives null for a string node.
            Assert.Equal(0.5, root.GetValue("Opacity"));
            Assert.Equal(3d, root.GetValue("Order"));
            Assert.Null(root.GetValue("Name"));
            Assert.Equal(3, root.GetValueLongNode("Order"));
            Assert.True(root.GetValueBooleanNode("Enabled"));
            // The nullable reader gives null for an absent key rather than false.
            Assert.Null(root.GetValueBooleanNullableNode("Missing"));
            // Only string nodes are kept; the integer 1 between them is skipped.
            Assert.Equal(new[] { "x", "y" }, root.GetArrayNode("Names").GetListStringNode());
            // The returned node is the same instance as the array's second dictionary, the one
            // whose uuid is "b".
            Assert.Same(root.GetArrayNode("Layers")[1], root.GetArrayNode("Layers").SelectNodeFromArray("uuid", "b"));
            Assert.True(root.TryGetValueByKey("Order", out long order) && order == 3);
            // The lookup fails when the stored node is an integer and a string is asked for.
            Assert.False(root.TryGetValueByKey("Order", out string _));
            Assert.Equal("Sky", root.GetValue<string>("Name"));
        }

        [Fact]
        public void StateHashTellsStatesApartAndIgnoresIdsAndDisabledFilters()
        {
            // Builds a state dictionary with identifier, enabled flag and values, which the hash
            // assertions vary one at a time.
            DictionaryNode State(PNode values, bool enabled = true, string id = "1") => new DictionaryNode
            {
                { "Identifier", new StringNode(id) }, { "Enabled", new BooleanNode(enabled) }, { "Values", values }
            };

            Assert.Equal(NodeSerializer.ComputeNodeHash(State(new RealNode(1), id: "1")), NodeSerializer.ComputeNodeHash(State(new RealNode(1), id: "2")));
            // With the filter off, values 1 and 2 still hash the same.
            Assert.Equal(NodeSerializer.ComputeNodeHash(State(new RealNode(1), false)), NodeSerializer.ComputeNodeHash(State(new RealNode(2), false)));
            Assert.NotEqual(NodeSerializer.ComputeNodeHash(State(new RealNode(1))), NodeSerializer.ComputeNodeHash(State(new RealNode(2))));
            // Distinct values that read alike when written one after another.
            Assert.NotEqual(NodeSerializer.ComputeNodeHash(State(new ArrayNode { new RealNode(1), new RealNode(12) })),
                NodeSerializer.ComputeNodeHash(State(new ArrayNode { new RealNode(11), new RealNode(2) })));
            // Data nodes are hashed by their bytes, so one differing byte changes the hash.
            Assert.NotEqual(NodeSerializer.ComputeNodeHash(State(new DataNode(new byte[] { 1 }))), NodeSerializer.ComputeNodeHash(State(new DataNode(new byte[] { 2 }))));
        }
    }
}
