using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Selectors;

/// <summary>
/// Represents a selector class that implements the
/// <see cref="ISplashScreenSelector"/> interface. This class is responsible for selecting a list of
/// application content status.
/// </summary>
public class SplashScreenSelector : ISplashScreenSelector
{
    /// <summary>
    /// Does not derive from AbstractSelector and ignores the state.
    /// </summary>
    public SplashScreenModel SelectModel(ReduxState state)
    {
        return new SplashScreenModel();
    }
}
