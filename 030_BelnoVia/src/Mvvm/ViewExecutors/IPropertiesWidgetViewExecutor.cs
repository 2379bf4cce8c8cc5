/*
 * Declares a properties widget action that loads properties for a given electronic and product
 * type.
 */
using BelnoVia.Mvvm.Models;
using LorsaLix.Dtos;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public interface IPropertiesWidgetViewExecutor : IWidgetViewExecutor<PropertiesWidgetModel>
    {
        void LoadProperties(ElectronicType propertiesType, ProductType productType);
    }
}
