/*
 * Supplies layer name numbers from existing layers, uint ids and GUID strings.
 */
using System.Collections.Generic;

namespace Common.Core.Interfaces
{
    public interface INumberGeneratorService
    {
        int GetNextLayerNameNumber(IEnumerable<ILayer> layers);

        uint GetNextID();

        string GetNextGUID();
    }
}
