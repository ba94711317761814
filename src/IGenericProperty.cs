/// <summary>
/// Exposes a read-only property name string to any implementer.
/// </summary>
public interface IGenericProperty
{
	string propertyName { get; }
}
