/*
 * Adds an effect to an adjustment layer and then pushes only those parameters that differ from
 * their defaults. Execute first calls AddEffect with the image, layer ID, effect ID and name. It
 * then walks Parameters in order, sending changed values through SetEffectParameter and changed
 * optional data through SetParameterOptionalData. The effect must exist before its parameters are
 * set, so AddEffect has to come first. A null manager returns before anything is done.
 */
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Processing;
using Common.Infrastructure.Enums;
using MiplWrapper;
using System.Collections.Generic;

namespace Common.Core.Operations.Layers
{
    internal class AddEffectOperation : ProcessingOperation
    {
        #region Properties

        public uint AdjustmentLayerID { get; set; }

        public uint EffectID { get; set; }

        public string EffectName { get; set; }

        public IMiplImage Image { get; set; }

        public IList<EffectDTO> Parameters { get; set; }

        #endregion

        public AddEffectOperation(IMiplImage image, uint adjustmentLayerID, uint effectID, string effectName, IEnumerable<EffectDTO> parameters = null)
        {
            AdjustmentLayerID = adjustmentLayerID;
            EffectID = effectID;
            EffectName = effectName;
            Image = image;

            // The incoming sequence is copied into a new list, so later changes to the caller's
            // collection do not alter this operation. A null argument gives an empty list, so the
            // loop runs zero times.
            if (parameters != null)
            {
                Parameters = new List<EffectDTO>(parameters);
            }
            else
            {
                Parameters = new List<EffectDTO>();
            }
        }
        /// <summary> 
        /// Добавляет эффект в слой корректировок
        /// </summary>
        /// <param name="processingManager"></param>
        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager == null)
                return;

            //Добавялем сам эффект
            processingManager.AddEffect(Image, AdjustmentLayerID, EffectID, EffectName);

            //Ставим какие-то не значения по умолчанию для эффекта
            for (var i = 0; i < Parameters.Count; i++)
            {
                var param = Parameters[i];

                // A parameter whose Value equals its Default is not sent. For example, a Value of
                // 0.5 with a Default of 0.5 is skipped, while a Value of 0.7 is sent as
                // GetValue().
                if (!param.Value.Equals(param.Default))
                {
                    processingManager.SetEffectParameter(AdjustmentLayerID, EffectID, param.ParamName, param.GetValue());
                }

                // Optional data is checked separately from the value, so one parameter can send
                // both. Only the Image and ArrayReal data types are forwarded; any other type with
                // changed data is ignored.
                if (param.OptionalData != param.OptionalDataDefault)
                {
                    switch (param.OptionalDataType)
                    {
                        case OptionalDataTypes.Image:
                        case OptionalDataTypes.ArrayReal:
                            processingManager.SetParameterOptionalData(AdjustmentLayerID, EffectID, param.ParamName, param.OptionalData);

                            break;
                    }
                }
            }
        }
    }
}
