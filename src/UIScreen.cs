/// <summary>
/// Ecran de menu tenu par ApplicationManager (scene de boot), affiche par LoadScreen.
/// </summary>
public class UIScreen : AbstractScreen
{
}
