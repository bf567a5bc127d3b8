/*
 * Shows a busy indicator of eight dots on a circle: construction places each dot, and a dispatcher
 * timer turns the ring while the control is visible, stopping when it is hidden or unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Common.Styles.UserControls
{
	public partial class LoadingSpinner
	{
		private const int EllipsesCount = 8;
		private const double FramesPerSecond = 1.0f;

		private DispatcherTimer _animationTimer;

		public LoadingSpinner()
		{
			InitializeComponent();
			Init();
		}

		private void Init()
		{
			// Runs on the control's dispatcher, so each tick updates the rotation on the UI
			// thread.
			_animationTimer = new DispatcherTimer(DispatcherPriority.Normal, Dispatcher) { Interval = TimeSpan.FromMilliseconds(100d) };

			SetPosition(C0, 0);
			SetPosition(C1, 1);
			SetPosition(C2, 2);
			SetPosition(C3, 3);
			SetPosition(C4, 4);
			SetPosition(C5, 5);
			SetPosition(C6, 6);
			SetPosition(C7, 7);
		}

		private void HandleAnimationTick(object sender, EventArgs e)
		{
			// Steps 45 degrees, which is the gap between dots, so a full turn takes eight 100 ms
			// ticks.
			SpinnerRotate.Angle = (SpinnerRotate.Angle + 360d / EllipsesCount) % 360;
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

		private void SetPosition(Ellipse ellipse, double sequence)
		{
			// Dot s sits on a radius-50 circle around (50,50), 45 degrees from its neighbours: s=0
			// gives (50,0) and s=2 gives (0,50).
			var x = 50 + (50 * Math.Sin(Math.PI + (sequence * (Math.PI / 4))));
			var y = 50 + (50 * Math.Cos(Math.PI + (sequence * (Math.PI / 4))));
			ellipse.SetValue(Canvas.LeftProperty, x);
			ellipse.SetValue(Canvas.TopProperty, y);
		}
	}
}
