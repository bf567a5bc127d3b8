/*
 * Turns key events reaching the KeysManager overrides into aggregator events: Alt presses and
 * releases are published with their KeyEventArgs, and Space presses are published with no payload.
 */
using Common.Infrastructure.Events;
using Common.UserControls.Managers;
using System.Windows.Input;

namespace Sydalin.Infrastucture.Common
{
    /// <summary>
    /// Publishes Alt down/up like SydalinKeysManager, and also announces space bar presses.
    /// </summary>
    public class SydalinExpressKeysManager : KeysManager
    {
        protected override void LastKeyDownChanged(KeyEventArgs args)
        {
            var key = args.Key;

            // WPF reports Alt, and keys pressed while Alt is held, as Key.System, so that value
            // counts as Alt too.
            if ((key == Key.LeftAlt) || (key == Key.RightAlt) || (key == Key.System))
            {
                _eventAggregator.GetEvent<AltKeyDownEvent>().Publish(args);
            }
            else if (key == Key.Space)
            {
                // Only presses are announced; a Space release publishes nothing.
                _eventAggregator.GetEvent<PreviewSpaceKeyDownEvent>().Publish();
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
