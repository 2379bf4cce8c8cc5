using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml.Linq;
using ExcelDna.Integration.CustomUI;
using ExcelDna.Integration;
using Microsoft.Office.Interop.Excel;
using NormeRex.ExcelAddins.MyCurveFits;
using NormeRex.ExcelAddins.MyCurveFits.Core;
using NormeRex.ExcelAddins.MyCurveFits.Core.Functions;
using NormeRex.ExcelAddins.MyCurveFits.Licensing;
using Xunit;

namespace MyCurveFits.Tests
{
    /// <summary>
    /// Calls the worksheet functions the way Excel-DNA does: ranges as object[,], omitted
    /// arguments as ExcelMissing, with a stand-in host answering the caller's selection.
    /// </summary>
    public class MyCurveFitsTests
    {
        private const string Mark = "\u00A0";
        private static readonly object Missing = ExcelMissing.Value;
        private static readonly double[] Xs = { 0.5, 1, 2, 4, 8, 16, 32, 64, 128 };
        private static ExcelReference _caller = new ExcelReference(0, 0, 0, 0);

        static MyCurveFitsTests()
        {
            ExcelDnaUtil.Application = new ExcelApplication().GetTransparentProxy();
            XlCall.Host = (function, args) =>
                function == XlCall.xlfCaller ? _caller
                : function == XlCall.xlSheetNm ? "[Book1.xlsx]Sheet1"
                : function == 614 ? (object) true
                : throw new XlCallException($"Function {function} is not supported.");
        }

        private static double FourPl(double x) => 2.5 + (0.1 - 2.5) / (1 + Math.Pow(x / 12, 1.8));

        private static object[,] Column(IEnumerable<object> values)
        {
            var list = values.ToList();
            var range = new object[list.Count, 1];
            for (var i = 0; i < list.Count; i++)
                range[i, 0] = list[i];
            return range;
        }

        private static object[,] Column(IEnumerable<double> values) => Column(values.Cast<object>());

        private static T Resolve<T>() => NormeRex.ExcelAddins.MyCurveFits.DependencyContainer.Instance.Resolve<T>();

        private static FunctionArgument Arg(object value) => new FunctionArgument("arg", "1", value);

        private static FunctionArgument Orientation(object value) =>
            new FunctionArgument("orientation", "3", value, new[] { "0/1", "FALSE/TRUE", "Horizontal/Vertical" });

        private static CurveFitFunctions LicensedFits() =>
            new CurveFitFunctions(Resolve<IExcelManager>(), new ValidLicense(), Resolve<IErrorBuilder>());

        private static CurveInterpolationFunctions LicensedCalcs() =>
            new CurveInterpolationFunctions(new ValidLicense(), Resolve<IErrorBuilder>());

        [Fact]
        public void WorksheetFunctions_AnswerInvalidLicense_WhileNoLicenceIsFound()
        {
            var result = MyCurveFitFunctions.FourPL(Column(Xs), Column(Xs.Select(FourPl)), Missing, Missing, Missing);

            Assert.Equal("Invalid License." + Mark, result);
            Assert.Equal("Invalid License." + Mark, MyCurveFitFunctions.GaussianCalcY(Column(new[] { 1.0, 2, 3 }), 1.0));
        }

        [Fact]
        public void VersionAndDynamicArrayProbe_NeedNoLicence()
        {
            Assert.Equal(typeof(MyCurveFitFunctions).Assembly.GetName().Version.ToString(), MyCurveFitFunctions.Version());
            Assert.Equal(true, MyCurveFitFunctions.SupportsDynamicArrays());
        }

        [Fact]
        public void FunctionAttributes_TakeNamesAndDescriptionsFromTheEmbeddedXml()
        {
            var method = typeof(MyCurveFitFunctions).GetMethod(nameof(MyCurveFitFunctions.ExponentialDecay));

            var function = (ExcelFunctionAttribute) method.GetCustomAttributes(typeof(ExcelFunctionAttribute), false).Single();
            var argument = (ExcelArgumentAttribute) method.GetParameters()[0].GetCustomAttributes(typeof(ExcelArgumentAttribute), false).Single();

            Assert.Equal(("ExponentialProportional", "MyCurveFit"), (function.Name, function.Category));
            Assert.EndsWith("!0", function.HelpTopic);
            Assert.Equal(("X", "The x values, at least 2 cells."), (argument.Name, argument.Description));
        }

        [Fact]
        public void FourPL_SpillsCoefficientNamesAndValues_ForASingleCellCaller()
        {
            _caller = new ExcelReference(0, 0, 0, 0);

            var result = (object[,]) LicensedFits().FourPL(Arg(Column(Xs)), Arg(Column(Xs.Select(FourPl))),
                Orientation(Missing), Arg(Missing), Arg(Missing));

            Assert.Equal(new object[] { "InitialValue", "HillSlope", "Center", "FinalValue", "SME", "R2", "SSE" },
                Enumerable.Range(0, 7).Select(c => result[0, c]));
            Assert.Equal(new[] { 0.1, 1.8, 12, 2.5 }, Enumerable.Range(0, 4).Select(c => Math.Round((double) result[1, c], 4)));
        }

        [Fact]
        public void UserDefinedAdvanced_FillsTheSelectedCells_AndPadsWithNA()
        {
            _caller = new ExcelReference(0, 1, 0, 3);
            var xs = new[] { 1.0, 2, 3, 4, 5, 6 };
            var estimates = new object[,] { { 1.0, ExcelEmpty.Value, ExcelEmpty.Value }, { ExcelEmpty.Value, 0.0, 1.0 } };

            var result = (object[,]) LicensedFits().UserDefinedAdvanced(Arg(Column(xs)),
                Arg(Column(xs.Select(x => 3 * Math.Exp(-0.4 * x)))), Arg("y = a*exp(-b*x)"), Arg(estimates),
                Orientation(Missing), Arg(Missing), Arg(Missing));

            Assert.Equal(new object[] { "a", "b", "SME", "R2" }, Enumerable.Range(0, 4).Select(c => result[0, c]));
            Assert.Equal(new[] { 3, 0.4 }, Enumerable.Range(0, 2).Select(c => Math.Round((double) result[1, c], 6)));
            Assert.Equal(2, result.GetLength(0));
        }

        [Fact]
        public void FitWithUnequalRanges_AnswersTheLengthMessage()
        {
            var result = LicensedFits().Gaussian(Arg(Column(new[] { 1.0, 2, 3 })), Arg(Column(new[] { 1.0, 2 })),
                Orientation(Missing), Arg(Missing), Arg(Missing));

            Assert.Equal("There must be an equal number of x and y values." + Mark, result);
        }

        [Fact]
        public void FourPLCalcX_InvertsFourPLCalcY()
        {
            var coefficients = Arg(Column(new[] { 0.1, 1.8, 12, 2.5 }));

            var y = (double) LicensedCalcs().FourPLCalcY(coefficients, Arg(20.0));

            Assert.Equal(FourPl(20), y, 12);
            Assert.Equal(20, (double) LicensedCalcs().FourPLCalcX(coefficients, Arg(y)), 9);
        }

        [Fact]
        public void CalcXOutsideTheCurve_AnswersTheCurvesMessage_AndWrongCoefficientCountIsRefused()
        {
            var calcs = LicensedCalcs();

            Assert.Equal("No x value gives y = 3 on this curve." + Mark, calcs.FourPLCalcX(Arg(Column(new[] { 0.1, 1.8, 12, 2.5 })), Arg(3.0)));
            Assert.Equal("There must be no more than 2 data points." + Mark, calcs.MichaelisMentenCalcY(Arg(Column(new[] { 1.0, 2, 3 })), Arg(1.0)));
        }

        [Fact]
        public void UserDefinedCoeffsAndCalcY_UseTheEquationsCoefficientsInNameOrder()
        {
            _caller = new ExcelReference(0, 0, 0, 2);
            var informational = new InformationalFunctions(Resolve<IExcelManager>(), new ValidLicense(), Resolve<IErrorBuilder>());

            var names = (object[,]) informational.GetUserDefinedCoeffs(Arg("y = m*x + c"));
            var y = LicensedCalcs().UserDefinedCalcY(Arg(Column(new[] { 1.0, 2 })), Arg(3.0), Arg("y = m*x + c"));

            Assert.Equal(new[] { "c", "m", (object) ExcelError.ExcelErrorNA }, new[] { names[0, 0], names[0, 1], names[0, 2] });
            Assert.Equal(7.0, y);
        }

        [Fact]
        public void Ribbon_BindsEveryCallbackByName_AndHidesDeactivateWithoutALicence()
        {
            var ribbon = new MyCurveFitRibbon();
            var callbacks = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Excel.Workbook")).Descendants()
                .SelectMany(e => e.Attributes()).Where(a => a.Name.LocalName.StartsWith("on") || a.Name.LocalName.StartsWith("get"));

            ribbon.Ribbon_Load(new RibbonUI());

            Assert.All(callbacks, a => Assert.NotNull(typeof(MyCurveFitRibbon).GetMethod(a.Value)));
            Assert.True(ribbon.GetIsActivateLicenseButtonVisible(null));
            Assert.False(ribbon.GetIsDeactivateLicenseButtonVisible(null));
            Assert.False(ribbon.GetIsCustomErrorsGroupVisible(null));
            Assert.NotNull(ribbon.GetAboutImage(null));
        }

        private class RibbonUI : IRibbonUI
        {
            public void Invalidate()
            {
            }
        }

        private class ValidLicense : ILicenseValidation
        {
            public bool GetIsLicenseValid() => true;
        }

        /// <summary>Excel with no workbook open: every property reads null, events are accepted.</summary>
        private class ExcelApplication : RealProxy
        {
            public ExcelApplication() : base(typeof(Application))
            {
            }

            public override IMessage Invoke(IMessage msg) => new ReturnMessage(null, null, 0, null, (IMethodCallMessage) msg);
        }
    }
}
