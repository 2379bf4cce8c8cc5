/*
 * Declares an immutable request describing one product whose type must be chosen, and a contract
 * that lists such requests for an entity and applies the chosen type by serial number.
 */
using System.Collections.Generic;
using LorsaLix.Dtos;

namespace LorsaLix.Services;

public class UnknownProductSelectionRequest
{
    public UnknownProductSelectionRequest(
        string productSerialNumber,
        string currentType,
        IList<string> availableTypes,
        string? suggestedType = null)
    {
        ProductSerialNumber = productSerialNumber;
        CurrentType = currentType;
        AvailableTypes = availableTypes;
        // Stays null when the caller gives no suggestion.
        SuggestedType = suggestedType;
    }

    public string ProductSerialNumber { get; }

    public string CurrentType { get; }

    /// <summary>
    /// Holds the caller's list itself, not a copy.
    /// </summary>
    public IList<string> AvailableTypes { get; }

    public string? SuggestedType { get; }
}

public interface IUnknownProductSelectionService
{
    IList<UnknownProductSelectionRequest> GetUnknownProductSelectionRequests(EntityId electronicId);

    void ApplyUnknownProductSelection(EntityId electronicId, string productSerialNumber, string selectedType);
}
