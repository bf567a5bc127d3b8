using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Нажатие на space на первом уровне КУ.
    /// </summary>
    public class PreviewSpaceKeyDownEvent : PubSubEvent { }
}
