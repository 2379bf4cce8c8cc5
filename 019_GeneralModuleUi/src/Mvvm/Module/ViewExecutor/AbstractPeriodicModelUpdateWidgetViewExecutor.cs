/*
 * Runs the subclass's PeriodicUpdateModel repeatedly on a thread-pool task, sleeping
 * _sleepInterval milliseconds between passes, until cancelled. StartUpdatingModel,
 * StopUpdatingModel and RestartUpdatingModel coordinate through _updateLock, and each run gets a
 * fresh CancellationTokenSource so that stopping one run cannot affect the next. The semaphore
 * lets only one update pass execute at a time. Exceptions from a pass are shown as a single
 * notification until a later pass succeeds.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using GeneralModuleUi.Mvvm.Module.Model;
using LorsaLix.Dtos;

namespace GeneralModuleUi.Mvvm.Module.ViewExecutor;

public abstract class AbstractPeriodicModelUpdateWidgetViewExecutor<TModel> : AbstractWidgetViewExecutor<TModel>, 
    IPeriodicModelUpdateWidgetViewExecutor<TModel> where TModel : AbstractWidgetModel
{
    /// <summary>
    /// Guards _updateTask and _cancellationTokenSource, which both the callers and the loop's
    /// cleanup touch.
    /// </summary>
    private readonly object _updateLock = new();
    private readonly SemaphoreSlim _updateSemaphore = new(1, 1);
    private readonly int _sleepInterval;
    private Task _updateTask = Task.CompletedTask;
    private CancellationTokenSource? _cancellationTokenSource;

    protected AbstractPeriodicModelUpdateWidgetViewExecutor(int sleepInterval)
    {
        _sleepInterval = sleepInterval;
    }

    public void StartUpdatingModel()
    {
        lock (_updateLock)
        {
            // Starting while an uncancelled loop is still running does nothing.
            if (_updateTask != null && !_updateTask.IsCompleted
                                    && _cancellationTokenSource != null
                                    && !_cancellationTokenSource.IsCancellationRequested)
            {
                return;
            }

            // Cancels the previous source before replacing it, so an older loop still finishing
            // sees its own token cancelled.
            _cancellationTokenSource?.Cancel();
            _cancellationTokenSource = new CancellationTokenSource();

            // The token is captured locally so each loop reacts only to the source it was started
            // with.
            var cancellationToken = _cancellationTokenSource.Token;
            _updateTask = Task.Run(() => UpdateModel(cancellationToken), cancellationToken);
        }
    }

    private async Task UpdateModel(CancellationToken cancellationToken)
    {
        // Reports one notification per run of consecutive failures rather than one per failed
        // pass.
        var updateFailureReported = false;

        try
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                await _updateSemaphore.WaitAsync(cancellationToken);
                try
                {
                    if (cancellationToken.IsCancellationRequested)
                    {
                        break;
                    }

                    try
                    {
                        PeriodicUpdateModel();
                        updateFailureReported = false;
                    }
                    catch (Exception ex)
                    {
                        if (!updateFailureReported)
                        {
                            ShowNotification(ex.Message, ENotificationType.Failed);
                            updateFailureReported = true;
                        }
                    }
                }
                finally
                {
                    _updateSemaphore.Release();
                }

                // The delay observes the token, so a stop ends the wait early by throwing
                // OperationCanceledException, which is caught below.
                await Task.Delay(_sleepInterval, cancellationToken);
            }
        }
        catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
        {
            // Stop requested.
        }
        finally
        {
            lock (_updateLock)
            {
                // Only the loop whose token is still current resets _updateTask. An old loop that
                // ends after a restart therefore leaves the newer task in place.
                if (_cancellationTokenSource != null
                    && _cancellationTokenSource.Token == cancellationToken)
                {
                    _updateTask = Task.CompletedTask;
                }
            }
        }
    }

    protected abstract void PeriodicUpdateModel();

    public void StopUpdatingModel()
    {
        // Only requests cancellation; it does not wait for the loop to finish.
        lock (_updateLock)
        {
            _cancellationTokenSource?.Cancel();
        }
    }

    public void RestartUpdatingModel()
    {
        // Start sees the cancelled source and launches a new loop at once, even while the old one
        // may still be winding down.
        StopUpdatingModel();
        StartUpdatingModel();
    }
}
