/*
 * Base class for a validation rule on a named property: Apply checks an object, and Error builds
 * its message. The constructor throws ArgumentNullException when the name or the message builder
 * is null.
 */
using System;

namespace GeneralModuleUi.Dto.Validation
{
    public abstract class Rule<T>
    {
        public string PropertyName { get; }
        public Func<T, string> Error { get; }

        protected Rule(string propertyName, Func<T, string> error)
        {
            PropertyName = propertyName ?? throw new ArgumentNullException(nameof(PropertyName));
            Error = error ?? throw new ArgumentNullException(nameof(Error));
        }

        public abstract bool Apply(T obj);
    }
}
