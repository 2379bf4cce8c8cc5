/*
 * Validation rule whose check is a caller-supplied predicate; the constructor rejects a null
 * predicate with ArgumentNullException.
 */
namespace GeneralModuleUi.Dto.Validation;

public sealed class DelegateRule<T> : Rule<T>
{
	private readonly Func<T, bool> _rule;

	public DelegateRule(string propertyName, Func<T, string> error, Func<T, bool> rule) : base(propertyName, error)
		=> _rule = rule ?? throw new ArgumentNullException(nameof(_rule));

	public override bool Apply(T obj)
		=> _rule(obj);
}
