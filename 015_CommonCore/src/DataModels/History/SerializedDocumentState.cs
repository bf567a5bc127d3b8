using PListNet.Nodes;
using System.Collections.Generic;
using System.Drawing;

namespace Common.Core.DataModels.History
{
	/// <summary>
	/// Carries one document state between serialization and the undo-redo manager.
	/// </summary>
	public class SerializedDocumentState
	{
		/// <summary>
		/// Сам шаг истории.
		/// </summary>
		/// <remarks>
		/// Так как данный класс используется для передачи материала из одного места в другое,
		/// UndoRedo-менеджер лежит в ядре и необходим передавать только геометрию, то достаточно
		/// данного словаря.
		/// </remarks>
		public DictionaryNode StateNode { get; set; }

		/// <summary>
		/// Блок параметров со значениями crop-прямоугольника
		/// </summary>
		public DictionaryNode CropNode { get; set; }

		/// <summary>
		/// Путь к базовому документу
		/// </summary>
		/// <remarks>
		/// Путь требуется, чтобы заново загрузить изображение и применить данные шага.
		/// </remarks>
		public string PathToStateFile { get; set; }

		/// <summary>
		/// Имя файла в формате unicode для вставки в .plist
		/// </summary>
		internal string OriginalFileName { get; set; }

		/// <summary>
		/// Starts as an empty list rather than null.
		/// </summary>
		internal List<string> CachedFilesNames { get; set; }

		internal string StepHash { get; set; }

		internal Size ImageSize { get; set; }

		public SerializedDocumentState()
		{
			CachedFilesNames = new List<string>();
		}
	}
}
