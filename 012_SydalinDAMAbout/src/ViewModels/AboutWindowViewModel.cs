/*
 * Backs an About window: name and translated version text come from ApplicationHelper on each
 * read, and closing runs the action the view passed in.
 */
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using System;

namespace Sydalin.DAM.About.ViewModels;

public class AboutWindowViewModel : ObservableItem
{
    private readonly Action _closeAction;

    public AboutWindowViewModel(Action closeAction)
    {
        _closeAction = closeAction;
    }

        #region PublicProperties

    public string AppName => ApplicationHelper.Instance.AppInfo.AppName;
    public string ProductVersion => $"{"Version".Translate()} {ApplicationHelper.Instance.GetAboutVersion()}";
        #endregion

        #region Commands

    /// <summary>
    /// Each read builds a new command; a null action makes it do nothing.
    /// </summary>
    public DelegateCommand CloseWindowCommand => new(CloseWindow);

        #endregion

    private void CloseWindow()
    {
        _closeAction?.Invoke();
    }

}
