using System;
using Common.Infrastructure.Enums;

namespace Sydalin.DAM.Core.Models.Nodes
{
    /// <summary>
    /// A top node that shows the catalog's images meeting a condition, wherever their folders are.
    /// </summary>
    public class SmartFilterModel : CatalogNodeModel
    {
        private readonly Func<IDAMImageModel, bool> _condition;

        public SmartFilterModel(string name, Func<IDAMImageModel, bool> condition)
            : base(name, NodeTypeEnum.SmartFilter, null)
        {
            _condition = condition;
        }

        public override bool ContainsImage(IDAMImageModel image)
        {
            return _condition(image);
        }
    }
}
