using Extreme.Mathematics;
using Extreme.Mathematics.Generic;
using Extreme.Statistics;
using System;
using System.ComponentModel;

namespace Extreme
{
    // A PropertyDescriptor provides information about a property. 
    // Abstractly, a property on a component is a named attribute 
    // of that component, and may be accompanied by one or more attributes
    // that are used by the at-design property browser. 

    internal class VariablePropertyDescriptor : System.ComponentModel.PropertyDescriptor
    {

        private Variable variable;

        // The property is named after the variable and has no attributes.
        internal VariablePropertyDescriptor(Variable var)
            : base(var.Name, null)
        {
            // Values are read and set on observations by this variable's name, so the name must
            // stay unique.
            variable = var;
        }

        // Return the Type of the Component class ('this' object in code)
        // where this property is defined. 
        public override Type ComponentType
        {
            get { return typeof(Observation); }
        }

        // Return false if the Property is editable, true if Read-Only
        public override bool IsReadOnly
        {
            get { return false; }
        }

        // Return the Type of the Property... 

        public override Type PropertyType
        {
            // Numerical variables show as double, date/time variables as DateTime, everything else
            // as object.
            get
            {
                if (variable is NumericalVariable)
                    return typeof(double);
                if (variable is DateTimeVariable)
                    return typeof(DateTime);

                return typeof(object);
            }
        }

        // Called to set the value of the attribute...  
        public override void SetValue(Object component, Object value)
        {
            Observation obs = (Observation)component;

            // Changes the observation's value and then raises ValueChanged so bound controls
            // refresh.
            obs[variable.Name] = value;

            OnValueChanged(component, EventArgs.Empty);
        }

        // Called to get the current value of the Property.  
        public override Object GetValue(Object component)
        {
            Observation obs = (Observation)component;

            return obs[variable.Name];
        }

        // Provides a mechanism to clear or unset the Property, and to restore the default. 
        public override void ResetValue(Object component)
        {

        }

        // Return true if resetting the Property changes its value.
        public override bool CanResetValue(Object component)
        {
            // Resetting has no effect, so the value can never be reset.
            return false;
        }

        // Return true to show the Property in a property browser.
        public override bool IsBrowsable
        {
            get { return true; }
        }

        // Return true if the Value of the Property should be visibly Serialized. 
        public override bool ShouldSerializeValue(Object component)
        {
            // Values are never marked for serialization.
            return false;
        }

    } // PropertyDesc
}
