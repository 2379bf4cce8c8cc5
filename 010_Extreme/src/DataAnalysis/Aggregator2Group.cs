/*
 * An abstract named group that subclasses turn into an IAggregator2 for a requested element type
 * through TrySpecialize. By default, empty groups report no value.
 */
namespace Extreme.DataAnalysis
{
    using System;

    public abstract class Aggregator2Group
    {
        String _name;

        public abstract bool TrySpecialize(Type type, out IAggregator2 aggregator);

        protected Aggregator2Group(String name)
        {
            _name = name;
        }

        public String Name
        { get { return _name; } }

        public virtual bool EmptyGroupsHaveValue
        { get { return false; } }
    }    
}
