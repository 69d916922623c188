/// <summary>
/// The in-game pause menu; PopUpMesgCollider hides it while a message shows.
/// </summary>
public class PauseMenuCanvas2 : BaseCanvas
{
}
