using System;
using EvmeVo.Services;

namespace BelnoVia.Services;

/// <summary>
/// Cleans up electronic devices when the application is closing.
/// </summary>
public class ExitCleanUpManager
{
    private readonly IDeviceControllerLookupService _deviceControllerLookupService;
    private readonly IProductManager _productManager;

    public ExitCleanUpManager(IDeviceControllerLookupService deviceControllerLookupService,
        IProductManager productManager)
    {
        _deviceControllerLookupService = deviceControllerLookupService;
        _productManager = productManager;
    }

    /// <summary>
    /// Cleans up all connected electronic devices.
    /// </summary>
    public void CleanUpDevices()
    {
        foreach (var electronicDevice in _productManager.GetAllElectronics())
        {
            _deviceControllerLookupService.GetController(electronicDevice).CleanUpDevice();
        }
    }

    /// <summary>
    /// EventHandler for Application.Exit event to perform device cleanup.
    /// </summary>
    public void OnApplicationExitCleanUp(object? sender, EventArgs e) => CleanUpDevices();
}
