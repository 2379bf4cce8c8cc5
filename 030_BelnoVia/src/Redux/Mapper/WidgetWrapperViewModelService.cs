/*
 * Builds a widget wrapper view model from the platform resolver for a given wrapper id.
 */
using GeneralModuleUi.Dto;
using BelnoVia.Mvvm.ViewModel;
using EvmeVo.Services;
using Unity;
using Unity.Resolution;
using BelnoVia.Services;

namespace BelnoVia.Redux.Mapper
{
    /// <summary>
    /// Service for creating WidgetWrapper ViewModels.
    /// </summary>
    public class WidgetWrapperViewModelService : IWidgetWrapperViewModelService
    {
        private IPlatformContextResolver _contextResolver;

        [Dependency]
        public IPlatformContextResolver ContextResolver
        {
            set { _contextResolver = value; }
        }

        public WidgetWrapperViewModel Create(WidgetWrapperId id)
        {
            // The id reaches the view model's constructor through an override of the parameter
            // named "widgetWrapperIdId"; Unity matches the override by that exact parameter name.
            return _contextResolver.Resolve<WidgetWrapperViewModel>(
                new ParameterOverride("widgetWrapperIdId", id));
        }
    }
}
