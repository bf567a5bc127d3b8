/*
 * Spins a rotating figure with a dispatcher timer that starts when the control becomes visible and
 * stops when it is hidden or unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Common.Styles.UserControls
{
	public partial class SimpleLoadingSpinner : UserControl
	{
		private const double FramesPerSecond = 1.0f;

		private DispatcherTimer _animationTimer;

		public SimpleLoadingSpinner()
		{
			InitializeComponent();
			Init();
		}

		private void Init()
		{
			_animationTimer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher) { Interval = TimeSpan.FromMilliseconds(100d) };
		}

		private void HandleAnimationTick(object sender, EventArgs e)
		{
			// Turns back 36 degrees per 100 ms tick, so a turn takes ten ticks. C# remainder keeps
			// the sign, so the angle runs from -36 to -324, then -360 % 360 brings it back to 0.
			SpinnerRotate.Angle = (SpinnerRotate.Angle - 36) % 360;
		}

		private void CanvasUnloaded(object sender, RoutedEventArgs e)
		{
			StopSpinning();
		}

		private void ControlVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if ((bool)e.NewValue)
			{
				StartSpinning();
			}
			else
			{
				StopSpinning();
			}
		}

		private void StartSpinning()
		{
			_animationTimer.Tick += HandleAnimationTick;
			_animationTimer.Start();
		}

		private void StopSpinning()
		{
			_animationTimer.Stop();
			_animationTimer.Tick -= HandleAnimationTick;
		}
	}
}
