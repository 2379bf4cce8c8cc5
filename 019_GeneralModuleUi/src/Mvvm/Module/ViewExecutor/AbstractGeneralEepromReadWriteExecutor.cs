/*
 * Base for widget executors that read and write an EEPROM image shown as a paged table of
 * fixed-length rows. Reads run on a background task: the requested range is clamped, fetched in
 * chunks of BytesPerMessage bytes through GetEepromBytes, cut into rows, CRC-checked against the
 * full image and handed to DispatchChangeEepromDataAction. Writes ask for confirmation, then
 * unlock, write, pause polling, reparse, wait, reload the CRC-updated rows, lock and resume
 * polling. Progress, finished flags and the visible page live on the shared Model, and each change
 * is pushed with PropagateModelChange.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using GeneralModuleCore.Resources;
using GeneralModuleCore.Services;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Redux;
using GeneralModuleUi.Resources;
using Localization = GeneralModuleUi.Resources.Localization;
using GeneralModuleUi.Services;
using LorsaLix.Dtos;
using Unity;
using Unity.Interception.Utilities;

namespace GeneralModuleUi.Mvvm.Module.ViewExecutor;

public abstract class AbstractGeneralEepromReadWriteExecutor<TModel> : AbstractWidgetViewExecutor<TModel>
    where TModel : AbstractEepromReadWriteModel
{
    /// <summary>
    /// Exclusive upper bound of EEPROM addresses: row reads stop at this address and the last row
    /// is clipped to it.
    /// </summary>
    protected int MaxEepromIndex;
    protected readonly int EepromRowLength;
    protected readonly int ReparseEepromInterval;
    /// <summary>
    /// Largest number of bytes fetched or written per device call; reads buffer this many bytes and
    /// serve several rows from each buffer.
    /// </summary>
    protected readonly int BytesPerMessage;

    /// <summary>
    /// Set by Unity property injection; the write path uses it to pause and restart polling of this
    /// widget's electronic while the EEPROM is reparsed.
    /// </summary>
    [Dependency]
    public IPollingPauseManager PollingPauseManager { private get; set; }

    protected AbstractGeneralEepromReadWriteExecutor(int maxEepromIndex, int eepromRowLength, 
        int reparseEepromInterval, int bytesPerMessage)
    {
        MaxEepromIndex = maxEepromIndex;
        EepromRowLength = eepromRowLength;
        ReparseEepromInterval = reparseEepromInterval;
        BytesPerMessage = bytesPerMessage;
    }

    protected void ShowExportFailOrSuccessNotification(bool success)
    {
        if (success)
        {
            ShowNotification(Localization.ExportSuccess, ENotificationType.Success);
        }
        else
        {
            ShowNotification(Localization.ExportFailed, ENotificationType.Failed);
        }
    }

    /// <summary>
    /// Rows always hold 8 bytes here, except a shorter last one: 20 bytes give rows at 0, 8 and 16
    /// holding 8, 8 and 4 bytes.
    /// </summary>
    protected IEnumerable<EepromDataRow> BytesToEepromDataRows(IList<byte> eepromData)
    {
        for (var index = 0; index < eepromData.Count; index += 8)
            yield return new EepromDataRow(index, 
                eepromData.Skip(index)
                    .Take(Math.Min(8, eepromData.Count - index)).ToArray());
    }

    public void UpdateMaxEepromIndex(int maxEepromIndex)
    {
        MaxEepromIndex = maxEepromIndex;
    }

    /// <summary>
    /// Builds a new collection with every row not equal to any row in deleteRows.
    /// </summary>
    public void DeleteRows(List<EepromDataRow> deleteRows)
    {
        Model.EepromData = new ObservableCollection<EepromDataRow>(Model.EepromData.Where(p =>
            deleteRows.All(p2 => !p2.Equals(p))));
        
        PropagateModelChange(Model);
    }

    public void InsertRow(EepromDataRow? selectedRow)
    {
        if (selectedRow == null)
        {
            // Appending continues the address sequence: after a last row at 48 with 16-byte rows
            // the new zero-filled row gets Index 64; an empty table starts at 0.
            Model.EepromData.Add(new EepromDataRow(Model.EepromData.Count != 0 
                    ? Model.EepromData.Last().Index + EepromRowLength 
                    : 0, 
                new byte[EepromRowLength]));
        }
        else
        {
            // The new zero-filled row goes right after the first row equal to selectedRow and
            // reuses its Index. If no row matches, IndexOf gets null and returns -1, so the row is
            // inserted first.
            Model.EepromData.Insert(Model.EepromData.IndexOf(
                    Model.EepromData.FirstOrDefault(row => row.Equals(selectedRow))) + 1, 
                new EepromDataRow(selectedRow.Index, new byte[EepromRowLength]));
        }
        
        PropagateModelChange(Model);
    }

    public void ReadEeprom(int startIndex, int numberOfRows)
    {
        startIndex = CropStartIndex(startIndex);
        numberOfRows = CropNumberOfRows(numberOfRows);
        
        // The table is cleared and progress reset before the background read, so the view shows an
        // empty, unfinished state. On success ReadEepromBytes sets IsRwFinished; only the catch
        // block does it on failure.
        Model.EepromData = new ObservableCollection<EepromDataRow>();
        UpdateRenderedEepromData();
        Model.Progress = 0;
        Model.IsRwFinished = false;
        PropagateModelChange(Model);
        Task.Run(() =>
        {
            try
            {
                ReadEepromBytes(startIndex, numberOfRows);
            }
            catch (Exception e)
            {
                ShowNotification(e.Message, ENotificationType.Failed);
                Model.IsRwFinished = true;
                PropagateModelChange(Model);
            }
        });
    }

    /// <summary>
    /// Crop number of rows that is sent to the EEPROM read method
    /// </summary>
    private int CropNumberOfRows(int numberOfRows)
    {
        // Caps the row count at the number of whole rows in the EEPROM: with MaxEepromIndex 256
        // and 16-byte rows at most 16 rows are read.
        numberOfRows = numberOfRows > MaxEepromIndex / EepromRowLength ? MaxEepromIndex / EepromRowLength : numberOfRows;
        return numberOfRows;
    }

    /// <summary>
    /// Crop start index parameter that is sent to the EEPROM read method
    /// </summary>
    private int CropStartIndex(int startIndex)
    {
        // Clamps to the range 0 to MaxEepromIndex - EepromRowLength so at least one full row fits:
        // with 256 and 16, a start of 300 becomes 240 and -5 becomes 0.
        startIndex = startIndex < 0 ? 0 : startIndex;
        startIndex = startIndex > MaxEepromIndex - EepromRowLength 
            ? MaxEepromIndex - EepromRowLength : startIndex;
        return startIndex;
    }

    private void ReadEepromBytes(int startIndex,  int numberOfRows)
    {
        var data = GetEepromRow(numberOfRows, startIndex).ToList();

        // The CRC covers the whole image, so the rows just read are reused only when they start at
        // 0 and cover every row; otherwise the full EEPROM is read again, which restarts the
        // progress bar from 0.
        var validationData = startIndex == 0 && numberOfRows >= MaxEepromIndex / EepromRowLength 
            ? data 
            : GetEepromRow(MaxEepromIndex / EepromRowLength, 0).ToList();
        
        ValidateEepromCrc(EepromDataRowsToBytes(validationData));
        
        DispatchChangeEepromDataAction(data);
        UpdateRenderedEepromData();
        
        Model.IsRwFinished = true;
        PropagateModelChange(Model);
    }

    /// <summary>
    /// Rows with null Bytes are skipped when flattening rows back into one byte list.
    /// </summary>
    protected static List<byte> EepromDataRowsToBytes(List<EepromDataRow> validationData) =>
        validationData.Where(row => row.Bytes != null).SelectMany(row => row.Bytes).ToList()!;

    protected void ValidateEepromCrc(IList<byte> eepromData)
    {
        if (!IsEepromCrcValid(eepromData))
        {
            ShowNotification(Localization.EepromCrcViolation, ENotificationType.Failed);
        }
    }

    public void ChangeVectorValuesRowsPerPage(int eepromDataRowsPerPage)
    {
        Model.EepromDataRowsPerPage = eepromDataRowsPerPage;
        UpdateRenderedEepromData();
        
        PropagateModelChange(Model);
    }

    /// <summary>
    /// Lazy iterator: device reads and progress updates happen only while the caller enumerates it.
    /// A null buffer from GetEepromBytes ends the sequence early.
    /// </summary>
    protected IEnumerable<EepromDataRow> GetEepromRow(int numberOfRows, int startIndex)
    {
        Model.Progress = 0;
        PropagateModelChange(Model);
        // Each yielded row adds this share, so all rows together reach 100.
        var onePercentDivide = 100d / numberOfRows; // For controlling of progress bar 
        var dataSize = EepromRowLength;
        var bytesReceivedStartIndex = startIndex; // To calculate eeprom row index
        var eepromBytes = GetEepromBytes(startIndex, BytesPerMessage)!;
        if (eepromBytes is null) yield break;
        
        for (var i = 0; i < numberOfRows; i++)
        {
            var currentIndex = startIndex + i * EepromRowLength;
            if (currentIndex >= MaxEepromIndex) yield break;
            // Download new data, if current index is bigger than the received data bytes last index
            if (bytesReceivedStartIndex + BytesPerMessage - EepromRowLength < currentIndex)
            {
                bytesReceivedStartIndex = currentIndex;
                eepromBytes = GetEepromBytes(currentIndex, 
                    Math.Min(BytesPerMessage, (numberOfRows - i) * EepromRowLength));
                if (eepromBytes is null) yield break;
            }
            
            // A row crossing MaxEepromIndex copies only the bytes below it, leaving the rest zero,
            // and setting i to numberOfRows ends the loop after this row.
            if (currentIndex + dataSize > MaxEepromIndex)
            {
                dataSize = MaxEepromIndex - currentIndex;
                i = numberOfRows;
            }

            Model.Progress += onePercentDivide;
            PropagateModelChange(Model);
            var eepromRow = new byte[EepromRowLength];
            // An empty buffer makes the row itself empty instead of copying from it.
            if (eepromBytes!.Length == 0)
            {
                eepromRow = eepromBytes;
            }
            else
            {
                Array.Copy(eepromBytes, currentIndex - bytesReceivedStartIndex, eepromRow, 0, dataSize);
            }
                            
            
            yield return new EepromDataRow(currentIndex, eepromRow);
        }
    }

    /// <summary>
    /// Returns up to length bytes from currentIndex; null stops the row iterator.
    /// </summary>
    protected abstract byte[] GetEepromBytes(int currentIndex, int length );
    
    public void WriteEeprom(bool isCrcUpdate)
    {
        // Confirmation is asked only when there is data; with an empty table the task still runs
        // but WriteNewEepromValues does nothing.
        if (Model.EepromData.Any() && !IsWritingConfirmed()) return;

        Model.Progress = 0;
        Task.Run(() =>
        {
            // Whether the write succeeds or throws, IsRwFinished ends true and the do-not-turn-off
            // message is collapsed.
            Model.IsRwFinished = false;
            PropagateModelChange(Model);
            try
            {
                WriteNewEepromValues(isCrcUpdate);
            }
            catch (Exception e)
            {
                ShowNotification(e.Message, ENotificationType.Failed);
            }
            Model.IsRwFinished = true;
            Model.IsDoNotTurnOffMessageCollapsed = true;
            PropagateModelChange(Model);
        });
    }

    private void WriteNewEepromValues(bool isCrcUpdate)
    {
        if (Model.EepromData.Any())
        {
            // Clearing this flag shows the do-not-turn-off message for the duration of the write.
            Model.IsDoNotTurnOffMessageCollapsed = false;
            PropagateModelChange(Model);
            UnlockEepromWriting();
            WriteNewEepromValuesWithCrc(isCrcUpdate);
            // Polling is paused between the write and the read-back so the reparse and the reload
            // of CRC-updated data are not interleaved with polling requests. The 0.5, 1 and 0.5
            // progress steps add the 2 points that WriteValues leaves below 100.
            PollingPauseManager.PausePolling(WidgetId.ElectronicId);
            ReparseEeprom();
            Model.Progress += 0.5;
            // ReparseEepromInterval is in milliseconds and gives the reparse time to finish before
            // the data is read back.
            Thread.Sleep(ReparseEepromInterval);
            Model.Progress += 1;
            UpdateRenderedDataWithCrc();
            Model.Progress += 0.5;
            LockEepromWriting();
            PollingPauseManager.RestartPolling(WidgetId.ElectronicId);
        }
    }

    private void UpdateRenderedDataWithCrc()
    {
        var data = GetEepromDataWithUpdatedCrcAfterWrite();
            
        DispatchChangeEepromDataAction(data);
        UpdateRenderedEepromData();
    }

    protected abstract void UpdateEepromCrc(IEepromStructure eepromStructure);

    protected abstract void SetEepromBytes(int index, byte[] bytes);

    protected abstract void ReparseEeprom();

    public abstract void ToggleSettingsVisible();

    protected abstract void DispatchChangeEepromDataAction(List<EepromDataRow> eepromData);

    public abstract bool IsEepromCrcValid(IList<byte> eepromData);
    
    public abstract List<EepromDataRow> GetEepromDataWithUpdatedCrcAfterWrite();
    
    public abstract void LockEepromWriting();
    
    public abstract void UnlockEepromWriting();
    
    public abstract void WriteNewEepromValuesWithCrc(bool isCrcUpdate);

    private bool IsWritingConfirmed()
    {
        // The active window, or else the main window, owns the dialog; without either the box is
        // shown ownerless. Only Yes counts as confirmation.
        var window =
            Application.Current?.Windows.OfType<Window>()
                .FirstOrDefault(window => window.IsActive) 
            ?? Application.Current?.MainWindow;
        return window != null
            ? MessageBox.Show(window, Localization.ConfirmEepromRewriteMessage,
                Localization.ConfirmEepromRewriteHeader,
                MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes
            : MessageBox.Show(Localization.ConfirmEepromRewriteMessage,
                Localization.ConfirmEepromRewriteHeader,
                MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes;
    }

    protected void WriteValues()
    {
        Model.Progress = 0;
        PropagateModelChange(Model);
        // About 98 points are spread over the messages, using the row count divided by rows per
        // message as the message count.
        var onePercentDivide = 98d / (Model.EepromData.Count / ((double) BytesPerMessage / EepromRowLength));
        var eepromData = new byte[Model.EepromData.Count * EepromRowLength];
        // A single row is sent as its own byte array, which may be shorter than EepromRowLength.
        if (Model.EepromData.Count == 1)
        {
            eepromData = Model.EepromData.First().Bytes;
        }
        else
        {
            // Each row is copied to its Index relative to the first row, and writes are offset by
            // the first row's Index.
            Model.EepromData.ForEach(eepromRow => Array.Copy(eepromRow.Bytes, 0, eepromData,
                eepromRow.Index - Model.EepromData.First().Index, eepromRow.Bytes.Length));
        }

        var dataIndex = Model.EepromData.First().Index;
        // Data goes out in BytesPerMessage chunks at addresses offset by the first row's Index: 80
        // bytes with 32 per message from Index 16 are sent to 16, 48 and 80 as 32, 32 and 16
        // bytes.
        for (var i = 0; i < eepromData.Length; i+= BytesPerMessage)
        {
            Model.Progress += onePercentDivide;
            PropagateModelChange(Model);
            SetEepromBytes(dataIndex + i, i + BytesPerMessage > eepromData.Length
                ? GeneralModuleCoreConstants.SubArray(eepromData, i, eepromData.Length - i)
                : GeneralModuleCoreConstants.SubArray(eepromData, i, BytesPerMessage));
        }
    }

    public void EepromDataNextPage()
    {
        // A negative offset disables paging in both directions.
        if (Model.EepromDataPageOffset < 0) return;
        
        var nextPage = Model.EepromDataPageOffset + Model.EepromDataRowsPerPage;
        // Moving is refused when the next page would start past the last row, so the offset always
        // points at an existing row.
        if (nextPage >= Model.EepromData.Count) return;

        Model.EepromDataPageOffset = nextPage;
        UpdateRenderedEepromData();
        PropagateModelChange(Model);
    }
    
    public void EepromDataPreviousPage()
    {
        if (Model.EepromDataPageOffset < 0) return;
        
        var previousPageOffset = Model.EepromDataPageOffset - Model.EepromDataRowsPerPage;

        // Going back from a partial first page clamps the offset to 0.
        Model.EepromDataPageOffset = previousPageOffset >= 0 ? previousPageOffset : 0;
        UpdateRenderedEepromData();
        PropagateModelChange(Model);
    }

    private void UpdateRenderedEepromData()
    {
        // The visible page is the slice of EepromDataRowsPerPage rows starting at
        // EepromDataPageOffset; the total count is stored for the pager.
        Model.RenderedEepromData = new ObservableCollection<EepromDataRow>(Model.EepromData
            .Skip(Model.EepromDataPageOffset)
            .Take(Model.EepromDataRowsPerPage).ToList());
            
        Model.EepromDataNumberOfRows = Model.EepromData.Count;
    }
}
