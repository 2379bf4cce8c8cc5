/*
 * Base widget model that adds a ChangeForbidden flag, set to false by its parameterless
 * constructor.
 */
using GeneralModuleUi.Mvvm.Module.Model;

namespace MrE2Module.Mvvm.Models
{
    public abstract class AbstractSeparateChannelsModel : AbstractWidgetModel
    {
        public bool ChangeForbidden { get; set; }
        
        public AbstractSeparateChannelsModel() : base()
        {
            ChangeForbidden = false;
        }
    }
}
