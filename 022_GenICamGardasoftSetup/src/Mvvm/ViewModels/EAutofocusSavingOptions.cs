/*
 * Saving choices for an autofocus run, with explicit values zero to two.
 */
namespace GenICamGardasoftSetup.Mvvm.ViewModels;

public enum EAutofocusSavingOptions
{
    None = 0,
    SaveResult = 1,
    SaveAllImages = 2
}
