/// <summary>
/// Page options extended with the modal flags DenyGoTo and CloseWhenShow.
/// </summary>
public class ModalOption : PageOption
{
  public bool DenyGoTo;
  public bool CloseWhenShow = false;
}
