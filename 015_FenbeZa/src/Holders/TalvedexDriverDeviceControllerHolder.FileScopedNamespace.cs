/*
 * Keeps driver device controllers keyed by entity id, using the shared holder base, and adds a
 * named lookup for callers that hold an electronics id.
 */
using GeneralModuleUi.Holders;
using ZalvaNex.Device;
using LorsaLix.Dtos;

namespace FenbeZa.Holders;

public interface ITalvedexDriverDeviceControllerHolder : IHolder<EntityId, ITalvedexDriverDeviceController>
{
  ITalvedexDriverDeviceController GetController(EntityId electronicsId);
}

public class TalvedexDriverDeviceControllerHolder : AbstractHolder<EntityId, ITalvedexDriverDeviceController>, ITalvedexDriverDeviceControllerHolder
{
  /// <summary>
  /// Only renames the base Get call, so missing-key behavior is whatever Get does.
  /// </summary>
  public ITalvedexDriverDeviceController GetController(EntityId electronicsId)
  {
    return Get(electronicsId);
  }
}
