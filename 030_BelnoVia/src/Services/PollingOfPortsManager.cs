/*
 * Keeps a list of electronics, filled and emptied by the connection manager's port events, and
 * polls it every two seconds in a loop started by Initialize. Each poll drops a port whose
 * controller is missing or disconnected and refreshes products when the controller allows it. It
 * also reports through ErrorDetected either the most severe current error or that the errors have
 * cleared. The list is guarded by a lock and copied before each poll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvmeVo;
using EvmeVo.Dtos;
using EvmeVo.Services;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Unity;

namespace BelnoVia.Services;

public class PollingOfPortsManager : IPollingOfPortsManager, IInitializationManager
{
    private IDeviceControllerLookupService _deviceControllerLookupService;
    private IConnectionManager _connectionManager;
    /// <summary>
    /// Guards _electronics against changes from port events while the polling loop reads it.
    /// </summary>
    private readonly object _lock = new();
    private readonly CancellationTokenSource _pollingCancellationTokenSource = new();
    private IList<ElectronicItemState> _electronics = new List<ElectronicItemState>();
    /// <summary>
    /// Holds the last error list seen for each electronic, which is an empty list once errors
    /// clear; this lets None be raised only on the first clean poll.
    /// </summary>
    private Dictionary<ElectronicItemState, List<IDeviceErrorState>> _previousDeviceErrors = new();

    public event Action<ElectronicItemState, EDeviceErrorType>? ErrorDetected;

    [Dependency]
    public IConnectionManager ConnectionManager
    {
        set { _connectionManager = value; }
    }

    [Dependency]
    public IDeviceControllerLookupService DeviceControllerLookupService
    {
        set { _deviceControllerLookupService = value; }
    }

    [Dependency]
    public BelnoVia.Mvvm.ViewExecutors.IProductViewExecutor ProductViewExecutor { private get; set; }

    /// <summary>
    /// Initializes the PollingOfPortsManager.
    /// </summary>
    public void Initialize()
    {
        _connectionManager.Initialize();
        _connectionManager.PortAdded += AddPolling;
        _connectionManager.PortRemoved += RemovePolling;

        // Started without awaiting; the loop runs until the token source is canceled.
        _ = PollPortsAsync(_pollingCancellationTokenSource.Token);
    }

    /// <summary>
    /// Removes an electronic from polling.
    /// </summary>
    private void RemovePolling(ElectronicItemState device)
    {
        lock (_lock)
        {
            if (_electronics.Contains(device))
            {
                _electronics.Remove(device);
            }
        }
    }

    /// <summary>
    /// Adds an electronic to polling.
    /// </summary>
    private void AddPolling(ElectronicItemState device)
    {
        lock (_lock)
        {
            _electronics.Add(device);
        }
    }

    /// <summary>
    /// Periodically polls the ports for device state updates (errors, warnings, connection loss).
    /// </summary>
    private async Task PollPortsAsync(CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            PollPortsIteration();

            try
            {
                // Canceling the token during the delay throws TaskCanceledException, which ends
                // the loop instead of escaping it.
                await Task.Delay(2000, cancellationToken);
            }
            catch (TaskCanceledException)
            {
                break;
            }
        }
    }

    private void PollPortsIteration()
    {
        // A copy taken under the lock, so that ports added by events or removed by RemovePolling
        // do not change the collection being iterated.
        var electronics = GetElectronicsSnapshot();

        foreach (var port in electronics)
        {
            var controller = _deviceControllerLookupService.GetController(port);
            if (controller == null || !controller.IsConnected())
            {
                RemovePolling(port);
                RaiseErrorDetected(port, EDeviceErrorType.ConnectionError);
                return;
            }

            if (controller.IsProductRefreshAllowed())
            {
                ProductViewExecutor.PeriodicProductRefresh(port);
            }

            var errors = controller.GetDeviceErrorsAndWarnings().ToList();
            if (errors.Any())
            {
                RaiseErrorDetected(port, CheckDeviceErrors(errors));
            }
            else if (_previousDeviceErrors.ContainsKey(port) && _previousDeviceErrors[port].Count > 0)
            {
                // After the device error cleared, raise a None-type error so subscribers can process it
                RaiseErrorDetected(port, EDeviceErrorType.None);
            }

            // Errors are stored even when the list is empty, which stops None from being raised
            // again on later clean polls. For example, polls with errors, then clean, then clean
            // raise the worst type, then None, then nothing.
            StorePreviousErrors(port, errors);
        }
    }

    private IList<ElectronicItemState> GetElectronicsSnapshot()
    {
        lock (_lock)
        {
            return _electronics.ToList();
        }
    }

    private void StorePreviousErrors(ElectronicItemState port, List<IDeviceErrorState> errorList)
    {
        if (_previousDeviceErrors.ContainsKey(port))
        {
            _previousDeviceErrors[port] = errorList;
        }
        else
        {
            _previousDeviceErrors.Add(port, errorList);
        }
    }

    /// <summary>
    /// Determines the most significant error type from a list of device errors.
    /// </summary>
    private EDeviceErrorType CheckDeviceErrors(List<IDeviceErrorState> errorList)
    {
        // Max compares the enum by its underlying value, so the type with the highest value wins.
        // The list is never empty here because the caller checks Any first.
        return errorList.Select(error => error.ErrorType).Max();
    }

    /// <summary>
    /// Raises the error detection event on a thread pool thread.
    /// </summary>
    private void RaiseErrorDetected(ElectronicItemState port, EDeviceErrorType errorType)
    {
        // The handler is copied to a local so that an unsubscribe between the null check and the
        // call cannot leave a null delegate.
        var errorDetected = ErrorDetected;
        if (errorDetected == null)
        {
            return;
        }

        // Handlers run on a thread pool thread and are not awaited, so polling goes on without
        // waiting for them.
        _ = Task.Run(() => errorDetected(port, errorType));
    }
}
