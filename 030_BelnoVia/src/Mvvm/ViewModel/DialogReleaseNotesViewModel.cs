/*
 * Fills a list of release notes from a CSV text resource while the dialog view model is
 * constructed, and exposes a command that hands opening the website to the view executor.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GeneralModuleUi.Mvvm;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.ViewExecutors;
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.State;
using Prism.Commands;
using EvmeVo.Dtos;

namespace BelnoVia.Mvvm.ViewModel;

public class DialogReleaseNotesViewModel : AbstractDialogViewModel<IDialogReleaseNotesViewExecutor, DialogReleaseNotesModel, ReduxState>
{
    public ObservableCollection<DialogReleaseNotesModel> NotesModel { get; set; }
    public override string Title => BelnoVia.Resources.Localization.Localization.ReleaseNotes;
    public ICommand GoToWebsiteCommand { get; set; }
    public DialogReleaseNotesViewModel()
    {
        GoToWebsiteCommand = new DelegateCommand(() => ViewExecutor.GoToWebSite());
        // NotesModel is still unset here, so the list is created and loaded once per instance.
        if (NotesModel == null)
        {
            NotesModel = new ObservableCollection<DialogReleaseNotesModel>();
            LoadReleaseNotes();
        }
    }

    protected override void OnViewExecutorChange(DialogReleaseNotesModel model)
    {
    }

    private void LoadReleaseNotes()
    {
        // Splits on any line-ending style and drops blank lines, so they never become rows.
        var splitReleaseNotes = Properties.Resources.ReleaseNotes.Split(new[] {"\r\n", "\r", "\n"}, StringSplitOptions.RemoveEmptyEntries);

        foreach (var splitReleaseNote in splitReleaseNotes.ToList().Skip(1))
        {
            // Columns are date, version and notes. Text after a third comma is dropped, a row with
            // fewer than three fields throws IndexOutOfRangeException, and each literal
            // backslash-n in the notes becomes a line break.
            var noteString = splitReleaseNote.Split(',');
            NotesModel.Add(new DialogReleaseNotesModel()
            {
                Date = noteString[0], Version = noteString[1], ReleaseNotes = noteString[2].Replace("\\n", "\n")
            });
        } //Skip(1) to skip the heading of the csv
    }
}
