// Ref-counted screen lock: while any Lock is held, the current EventSystem takes no UI input.
using UnityEngine.EventSystems;

public static class ScreenLocker
{
    static int count_;
    static EventSystem locked_;

    public static void Lock()
    {
        if (count_++ > 0) return;
        locked_ = EventSystem.current;
        if (locked_ != null) locked_.enabled = false;
    }

    public static void Unlock()
    {
        if (count_ == 0 || --count_ > 0) return;
        if (locked_ != null) locked_.enabled = true;
        locked_ = null;
    }
}
