// A component that reacts to a click on the button it sits on.
using UnityEngine;

public interface IButtonBehaviour
{
    void OnClick(GameObject g);
}
