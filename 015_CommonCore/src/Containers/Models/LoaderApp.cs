using Common.Core.Containers.Interfaces;
using Common.Core.MiplModels;
using SharpGL.WPF;

namespace Common.Core.Containers.Models
{
	/// <summary>
	/// Holds OpenGL startup state and creates the shared app storages.
	/// </summary>
	public class LoaderApp : ILoaderApp
	{
		public bool IsOpenGLSupported { get; set; }

		/// <summary>
		/// Проинициализирвоаны ли ресурсы OpenGL.
		/// </summary>
		/// <remarks>
		/// <para>До установки данного флага создать окно OpenGL будет неверно.</para>
		/// </remarks>
		public bool IsOpenGLLoaded { get; set; }

		/// <summary>
		/// Replaces any OpenGLContext and factory already stored in AppStorages.
		/// </summary>
		public void InitAppStorages()
		{
			AppStorages.OpenGLContext = new OpenGLContext();
			AppStorages.EffectParameterFactory = new EffectParameterFactory();
		}
	}
}
