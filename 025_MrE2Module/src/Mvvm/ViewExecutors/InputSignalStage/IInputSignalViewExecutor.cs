/*
 * Declares the calls an input-signal view makes: choosing a mode for an axis, toggling real-time
 * mode, paging, editing and clearing arbitrary vector values, and reading device values or
 * switching an axis to analog input. The last two return tasks to await.
 */
using System.Threading.Tasks;
using MrE2ModuleSdk.Dto;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models.InputSignalStage;

namespace MrE2Module.Mvvm.ViewExecutors.InputSignalStage
{
    public interface IInputSignalViewExecutor :
        IWidgetViewExecutor<InputSignalModel>
    {
        /// <summary>
        /// The mode arrives as a string, so the implementation, not the type system, must match it.
        /// </summary>
        void SelectionChanged(string selectedMode, EAxis axis);
        void ToggleRealTime(bool isRealTime);
        void ReadArbitraryVectorValues();
        void EditArbitraryVectorValues(bool persistence);
        void CloseArbitraryVectorEditing();
        void ClearArbitraryVectorValues();
        void VectorValuesNextPage();
        void VectorValuesPreviousPage();
        void ChangeVectorValuesRowsPerPage(int numberOfRows);
        Task GetValuesFromDevice();
        Task ChangeSystemToAnalogInput(EAxis axis);
        bool IsYChannelEnabled();
    }
}
