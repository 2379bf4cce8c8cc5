/*
 * Contract for running autofocus with the basic-camera parameter set.
 */
using PelmeTia;

namespace GeneralAutofocusSetup.Services
{
  public interface IAutofocusBasicCamServiceManager
  {
    AutofocusResults Autofocus(AutofocusBasicCamParameters autofocusParameters);
  }
}
