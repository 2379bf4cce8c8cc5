// Namespaces that the files name only in using lines; declaring them lets those lines stand. No type is added.
namespace GeneralModuleUi.Post { }
namespace GeneralModuleUi.ExecutorMechanism { }
namespace GeneralModuleUi.Mvvm.Base.ViewModel { }
namespace CylaTo.Logging { }
namespace LorsaLix.UI { }
