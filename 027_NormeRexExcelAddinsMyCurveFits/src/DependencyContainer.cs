/*
 * Builds the add-in's service container lazily on first access of Instance and registers the Excel
 * manager, licensing, error marking, error template lookup, result formatting and worksheet
 * function services. Every registration except the template provider uses RegisterSingleton; the
 * template provider is built by a factory that combines a sheet-based provider with the default
 * provider.
 */
using System;
using NormeRex.ExcelAddins.MyCurveFits.Core.Formatting;
using NormeRex.ExcelAddins.MyCurveFits.Core.Functions;
using NormeRex.ExcelAddins.MyCurveFits.Licensing;
using NormeRex.PlugIns;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    public class DependencyContainer
    {
        /// <summary>
        /// Lazy&lt;T&gt; with its default thread-safety mode runs BuildContainer once, even when
        /// several threads read Instance at the same time.
        /// </summary>
        private static readonly Lazy<IDependencyContainer> LazyInstance = new Lazy<IDependencyContainer>(BuildContainer);
        public static IDependencyContainer Instance => LazyInstance.Value;

        private static IDependencyContainer BuildContainer()
        {
            var container = new NormeRex.DependencyContainer();

            container.RegisterSingleton<IExcelManager, ExcelManager>();

            // LicenseManagement is registered under its concrete type and under both licensing
            // interfaces, so each of these types can be resolved.
            container.RegisterSingleton<LicenseManagement>();
            container.RegisterSingleton<ILicenseManagement, LicenseManagement>();
            container.RegisterSingleton<ILicenseValidation, LicenseManagement>();

            container.RegisterSingleton<IMcfErrorMarker, McfErrorMarker>();

            container.RegisterSingleton<IDefaultErrorTemplateProvider, DefaultErrorTemplateProvider>();

            // The sheet-based provider is passed before the default provider; the composite
            // receives them in that order.
            container.RegisterFactory<IErrorTemplateProvider>(c =>
                new CompositeErrorTemplateProvider(
                    c.Resolve<SheetErrorTemplateProvider>(),
                    c.Resolve<IDefaultErrorTemplateProvider>()));

            container.RegisterSingleton<IErrorBuilder, ErrorBuilder>();

            container.RegisterSingleton<ICurveFitResultFormatterFactory, CurveFitResultFormatterFactory>();

            container.RegisterSingleton<CurveFitFunctions>();
            container.RegisterSingleton<CurveInterpolationFunctions>();
            container.RegisterSingleton<InformationalFunctions>();

            return container;
        }
    }
}
