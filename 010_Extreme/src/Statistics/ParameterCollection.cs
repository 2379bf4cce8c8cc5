/*
 * Stores a model's parameters as a list and adds lookup by name.
 */
using System.Collections.Generic;

namespace Extreme.Statistics
{
    public class ParameterCollection : List<Parameter>
    {
        #region Fields

        private Model m_Model;

        #endregion

        #region Constructor

        internal ParameterCollection(Model model)
        {
            m_Model = model;
        }

        #endregion

        #region Public Members

        #region Indexer

        public Parameter this[string name]
        {
            get
            {
                // Linear scan in list order; with duplicate names the first match wins.
                foreach (Parameter p in this)
                    if (p.Name == name)
                        return p;

                // An absent name, or an empty list, throws instead of returning null.
                throw new KeyNotFoundException();
            }
        }

        #endregion

        #endregion
    }
}
