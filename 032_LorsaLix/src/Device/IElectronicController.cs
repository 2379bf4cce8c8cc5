/*
 * Exposes the electronic properties that identify which electronics type a controller handles.
 */
using LorsaLix.Dtos;

namespace LorsaLix.Device;

public interface IElectronicController
{
    ElectronicProperties ElectronicsType { get; }
}
