using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;
using MiplWrapper;

namespace Common.Core.DataModels.History
{
	/// <summary>
	/// Describes one history step that is stored as a single file.
	/// </summary>
	public class HistoryStepInfo : IHistoryStepInfo
	{
		/// <summary>
		/// Название самого шага
		/// </summary>
		public string StepName { get; }

		/// <summary>
		/// Уникальный Guid шага. 
		/// </summary>
		/// <remarks>
		/// В качестве guid выбран просто путь к файлу, так как шаг представлен одним файлом.
		/// </remarks>
		public string Guid { get; }

		/// <summary>
		/// Дополнительная информация для шага.
		/// </summary>
		public string StepInfo { get; }

		/// <summary>
		/// Уникальный Guid состояния. 
		/// </summary>
		public string Hash { get; }

		public ResourcesInfo Resources { get; }

		public bool IsOriginal { get; }

		public string SerializedCropNode { get; }

		public ImageOrientationEnum ImageOrientation { get; }

		/// <summary>
		/// fileName, stepName and stepInfo must not be null; cropNode may be.
		/// </summary>
		public HistoryStepInfo(string fileName, string stepName, string stepInfo, ResourcesInfo resources, string cropNode,
			ImageOrientationEnum imageOrientation, string hash = "", bool isOriginal = false)
		{
			Guid = fileName.OrThrowIfNull(nameof(fileName));
			StepName = stepName.OrThrowIfNull(nameof(stepName));
			StepInfo = stepInfo.OrThrowIfNull(nameof(stepInfo));
			SerializedCropNode = cropNode;
			ImageOrientation = imageOrientation;

			// A null resources value becomes an empty ResourcesInfo, so Resources is never null.
			if (resources != null)
				Resources = resources;
			else
				Resources = new ResourcesInfo(string.Empty, null);

			// An original step always has an empty Hash, whatever hash was passed in.
			Hash = isOriginal ? string.Empty : hash;
			IsOriginal = isOriginal;
		}
	}
}
