/// <summary>
/// The base of the popup dialogs.
/// </summary>
public class BasePopupUI : BaseUI
{
}
