/// <summary>
/// Interface whose implementers expose only a read-only property name string.
/// </summary>
public interface IGenericProperty
{
	string propertyName { get; }
}
