/*
 * Declares the electronics panel's actions: adding, renaming, selecting and disconnecting devices,
 * and collapsing the panel. It also covers showing device errors, placing system widgets on a
 * dashboard and returning a selection result.
 */
using BelnoVia.Dto;
using EvmeVo.Dtos;
using BelnoVia.Mvvm.Models;
using System.Threading.Tasks;
using GeneralModuleUi.Mvvm.Platform;
using GeneralModuleUi.Dto;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public interface IElectronicsViewExecutor : IViewExecutor<ElectronicsModel>
    {
        void RenameSelectedElectronic(ElectronicItemState selectedElectronic);

        Task AddElectronic();

        Task DisconnectAll();

        void SelectedElectronicChanged(ElectronicItemState selectedElectronics);

        void ToggleElectronicsCollapse();

        /// <summary>
        /// removeWidgets defaults to true, so callers that omit it also ask for the device's
        /// widgets to be removed.
        /// </summary>
        Task Disconnect(ElectronicItemState selected, bool removeWidgets = true);

        void AddNotExistingWidget(SystemState selectedSystem);

        void AddWidgetToDashboard(SystemState selectedSystem, ElectronicItemState selectedElectronics, ProductItemState selectedProducts, long dashboardId = -1);

        void ShowErrorWindow(ElectronicItemState electronic);

        ElectronicSelectionResult GetElectronicSelectionResult();
    }
}
