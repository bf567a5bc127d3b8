using Common.Core.Interfaces;

namespace Common.Core.Controllers
{
    public class UIController : IUIController
    {
    }
}
