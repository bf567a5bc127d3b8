/*
 * Static holders shared across the application for the loader, settings, OpenGL context and effect
 * parameter factory; each stays null until something assigns it.
 */
using Common.Core.Containers.Interfaces;
using Common.Core.Interfaces.Filters;
using SharpGL.WPF;

namespace Common.Core.Containers
{
	public static class AppStorages
	{
		public static ILoaderApp LoaderApp { get; set; }

		public static IAppSettings AppSettings { get; set; }

		public static OpenGLContext OpenGLContext { get; set; }

		public static IEffectParameterFactory EffectParameterFactory { get; set; }
	}
}
