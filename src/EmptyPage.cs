// The blank page the Browser shows when no menu is open.
public class EmptyPage : Page
{
}
