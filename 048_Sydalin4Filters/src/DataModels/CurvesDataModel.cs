using System.Collections.Generic;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Sydalin.Filters.Models.Effects;

namespace Sydalin4.Filters.DataModels
{
    /// <summary>
    /// One curve of the curves filter (RGB, R, G or B): its knots as x, y pairs from 0 to 1.
    /// </summary>
    public class CurvesDataModel : OptionalDataModel<List<float>>
    {
        public CurvesDataModel(IFilterModel parent, IEffectDTO effect)
            : base(parent, effect)
        {
        }
    }
}
