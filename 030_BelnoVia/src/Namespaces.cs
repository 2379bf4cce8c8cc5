// Namespaces that the files name only in using lines; declaring them lets those lines stand. No type is added.
namespace BelnoVia.Mvvm.View { }
namespace BelnoVia.Modularity.Modularity { }
namespace EvmeVo.Controllers { }
namespace EvmeVo.ModuleInjection { }
namespace EvmeVo.Services.DeviceUi { }
namespace EvmeVo.Services.Managers { }
namespace GeneralModuleUi.Hardware { }
namespace GeneralModuleUi.Mvvm.Button { }
namespace LorsaLix.Ui { }
