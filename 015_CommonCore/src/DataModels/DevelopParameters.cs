/*
 * Three amounts (FixLensDistortion, RemoveChromaticAberration, Defringe) that start at zero and
 * can be set only inside this assembly, plus four string constants. Clone is a member-wise copy,
 * which fully separates the result because each stored value is a double.
 */
using System;

using MiplWrapper;

namespace Common.Core.DataModels
{
    public class DevelopParameters : ICloneable
    {
        public const string MiplEffectName = "MIPLLensCorrectionEffect";
        public const string AutoLensCorrectionOn = "AutoLensCorrectionOn";
        public const string ChromaticAberrationOn = "ChromaticAberrationOn";
        public const string DefringeOn = "DefringeOn";

        public double FixLensDistortion { get; internal set; }
        public double RemoveChromaticAberration { get; internal set; }
        public double Defringe { get; internal set; }

        public DevelopParameters()
        {
            FixLensDistortion = 0;
            RemoveChromaticAberration = 0;
            Defringe = 0;
        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
