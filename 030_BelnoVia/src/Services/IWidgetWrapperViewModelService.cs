/*
 * Declares a factory that builds a widget wrapper view model for a given wrapper id.
 */
using LorsaLix.Dtos;
using BelnoVia.Mvvm.ViewModel;
using GeneralModuleUi.Dto;

namespace BelnoVia.Services
{
    public interface IWidgetWrapperViewModelService
    {
        WidgetWrapperViewModel Create(WidgetWrapperId id);
    }
}
