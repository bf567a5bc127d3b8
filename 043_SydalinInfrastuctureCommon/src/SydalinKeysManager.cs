/*
 * Publishes Alt presses and releases, passing on the original KeyEventArgs, through the inherited
 * event aggregator; every other key is ignored.
 */
using Common.Infrastructure.Events;
using Common.UserControls.Managers;
using System.Windows.Input;

namespace Sydalin.Infrastucture.Common
{
    public class SydalinKeysManager : KeysManager
    {
        protected override void LastKeyDownChanged(KeyEventArgs args)
        {
            var key = args.Key;

            // Key.System is checked because WPF can report Alt key events under that value rather
            // than LeftAlt or RightAlt.
            if ((key == Key.LeftAlt) || (key == Key.RightAlt) || (key == Key.System))
            {
                _eventAggregator.GetEvent<AltKeyDownEvent>().Publish(args);
            }
        }

        protected override void LastKeyUpChanged(KeyEventArgs args)
        {
            var key = args.Key;

            if ((key == Key.LeftAlt) || (key == Key.RightAlt) || (key == Key.System))
            {
                _eventAggregator.GetEvent<AltKeyUpEvent>().Publish(args);
            }
        }
    }
}
