// Namespaces that the files name only in using lines; declaring them lets those lines stand. No type is added.
namespace CylaTo.Collapsion { }
namespace CylaTo.Collections { }
namespace CylaTo.Crash { }
namespace CylaTo.FOV { }
namespace CylaTo.Logging { }
namespace CylaTo.Sis { }
namespace EvmeVo.Businesses { }
namespace EvmeVo.Helpers { }
namespace LorsaLix.Device.Exceptions { }
