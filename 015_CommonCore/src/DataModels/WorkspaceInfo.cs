/*
 * Describes a workspace by name, identifier, order, flags and the identifiers of its layers, and
 * converts to and from a property-list DictionaryNode. A workspace is either read from a node,
 * with IsStandard supplied by the caller, or created fresh for the user. GetDictionaryNode writes
 * the same keys SetDictionaryNode reads, so a written node can be read back.
 */
using System;
using System.Collections.Generic;

using Common.Infrastructure.Common;

using PListNet;
using PListNet.Nodes;

namespace Common.Core.DataModels
{
    public class WorkspaceInfo
    {
        public string Name { get; private set; }
        public string Identifier { get; private set; }
        public int Order { get; private set; }
        public bool Editable { get; private set; }
        public bool Expanded { get; private set; }
        public List<string> IdentifierLayers { get; private set; }
        public bool IsStandard { get; private set; }

        public WorkspaceInfo(DictionaryNode node, bool isStandard)
        {
            this.IsStandard = isStandard;
            SetDictionaryNode(node);
        }

        /// <summary>
        /// A new workspace gets a fresh Guid identifier and order 0, is editable and expanded, and
        /// keeps the given layer list by reference.
        /// </summary>
        public WorkspaceInfo(string name, List<string> identifierLayers)
        {
            this.Name = name;
            this.Identifier = Guid.NewGuid().ToString();
            this.Order = 0;
            this.Editable = true;
            this.Expanded = true;
            this.IdentifierLayers = identifierLayers;
            this.IsStandard = false;
        }

        public DictionaryNode GetDictionaryNode()
        {
            // IsStandard is not written, so after a round trip it comes only from the constructor
            // argument.
            DictionaryNode result = new DictionaryNode();
            result.Add(new KeyValuePair<string, PNode>("Editable", new BooleanNode(this.Editable)));
            result.Add(new KeyValuePair<string, PNode>("Expanded", new BooleanNode(this.Expanded)));
            result.Add(new KeyValuePair<string, PNode>("Identifier", new StringNode(this.Identifier)));
            ArrayNode arrayNode = new ArrayNode();
            foreach (string identifier in IdentifierLayers)
            {
                arrayNode.Add(new StringNode(identifier));
            }
            result.Add(new KeyValuePair<string, PNode>("IdentifierLayers", arrayNode));
            result.Add(new KeyValuePair<string, PNode>("Name", new StringNode(this.Name)));
            // Order is written as an integer node and read back as a long cast to int.
            result.Add(new KeyValuePair<string, PNode>("Order", new IntegerNode(this.Order)));
            return result;
        }

        private void SetDictionaryNode(DictionaryNode node)
        {
            try
            {
                // Any exception from the parse helpers propagates out of the constructor, so the
                // caller gets no partly read workspace.
                this.Identifier = PListParseHelper.GetValueStringNode(node, "Identifier");
                this.Name = PListParseHelper.GetValueStringNode(node, "Name");
                this.Order = (int)PListParseHelper.GetValueLongNode(node, "Order");
                this.Editable = PListParseHelper.GetValueBooleanNode(node, "Editable");
                this.Expanded = PListParseHelper.GetValueBooleanNode(node, "Expanded");
                ArrayNode arrayNode = PListParseHelper.GetArrayNode(node, "IdentifierLayers");
                this.IdentifierLayers = PListParseHelper.GetListStringNode(arrayNode);
            }
            catch
            {
                throw;
            }
        }
    }
}
