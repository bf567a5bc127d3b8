namespace Installer.Helpers
{
    using Unity;

    /// <summary>
    /// Holds the installer's one container, handed over by the program at start.
    /// </summary>
    public static class IoCContainer
    {
        private static IUnityContainer _container;

        public static void Init(IUnityContainer container)
        {
            _container = container;
        }

        public static T Resolve<T>()
        {
            return _container.Resolve<T>();
        }
    }
}
