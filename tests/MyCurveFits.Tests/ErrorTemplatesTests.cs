using System;
using System.Collections.Generic;
using NormeRex.ExcelAddins.MyCurveFits;
using Xunit;

namespace MyCurveFits.Tests
{
    public class ErrorTemplatesTests
    {
        [Fact]
        public void Initialize_ReadsTheCustomMessagesOfRowsPast100()
        {
            var sheet = new Worksheet();
            for (var row = 2; row <= 150; row++)
            {
                sheet[row, 1].Value = "Message " + row;
                sheet[row, 2].Value = "Custom " + row;
            }

            var templates = new ErrorTemplatesMcfWorksheet(new DefaultErrorTemplateProvider(), new McfErrorMarker(), new Workbook(sheet));
            templates.Initialize();

            Assert.Equal("Custom 150", templates.FindByMessage("Message 150"));
        }

        private class Workbook : IWorkbook
        {
            private readonly IWorksheet _sheet;

            public Workbook(IWorksheet sheet) => _sheet = sheet;

            public string Name => "Book1.xlsx";

            public IWorksheet CreateSheet(string name) => throw new NotSupportedException();

            public IWorksheet GetSheet(string name) => _sheet;
        }

        /// <summary>Cells by row and column; a range such as "A1:A100" lists the cells of one column.</summary>
        private class Worksheet : IWorksheet
        {
            private readonly Dictionary<(int, int), Cell> _cells = new Dictionary<(int, int), Cell>();

            public WorksheetVisibility Visibility { get; set; }

            public IWorksheetColumns Columns => null;

            public bool CellsLocked { get; set; }

            public event Action<IEnumerable<IWorksheetCell>> CellsUpdated { add { } remove { } }

            public event Action BeforeDelete { add { } remove { } }

            public void Select()
            {
            }

            public void Delete()
            {
            }

            public void Protect()
            {
            }

            public IEnumerable<IWorksheetCell> this[string range]
            {
                get
                {
                    var corners = range.Split(':');
                    var column = corners[0][0] - 'A' + 1;
                    for (var row = int.Parse(corners[0].Substring(1)); row <= int.Parse(corners[1].Substring(1)); row++)
                    {
                        yield return this[row, column];
                    }
                }
            }

            public IWorksheetCell this[int row, int column]
            {
                get
                {
                    if (!_cells.TryGetValue((row, column), out var cell))
                    {
                        _cells[(row, column)] = cell = new Cell(row, column);
                    }

                    return cell;
                }
            }

            public void Dispose()
            {
            }
        }

        private class Cell : IWorksheetCell
        {
            public Cell(int row, int column) => (Row, Column) = (row, column);

            public int Row { get; }

            public int Column { get; }

            public object Value { get; set; }

            public bool Locked { get; set; }

            public bool Bold { get; set; }

            public bool Italic { get; set; }

            public bool WrapText { get; set; }

            public void Activate()
            {
            }

            public void AutoFitRow()
            {
            }
        }
    }
}
