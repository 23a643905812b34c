/// <summary>
/// An empty interface, the type passed to IOnButtonSelected.OnSelected.
/// </summary>
public interface IButtonSelectListenner
{
}
