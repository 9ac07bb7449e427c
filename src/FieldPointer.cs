/*
 * Marks a figure on the injected game board: choosing a target id places the marker 0.2 units
 * above that figure, then each frame it follows the figure's x and z. It starts hidden.
 */
using UnityEngine;
using Zenject;

public class FieldPointer : MonoBehaviour
{
    [Inject] GameBoard gameBoard_;

    int targetFigureId_;
    Vector3 offset_ = new Vector3(0, 0.2f, 0);

    void Start()
    {
        gameObject.SetActive(false);
    }

    private void doChangeInstructionTarget(int targetFigureId)
    {
        // An unknown id leaves both the previous target and the position unchanged.
        if (gameBoard_.TryGetFigure(targetFigureId, out var target)) {
            targetFigureId_ = targetFigureId;
            transform.position = target.Transform.position + offset_;
        }
    }

    void Update()
    {
        if (gameBoard_.TryGetFigure(targetFigureId_, out var target))
        {
            var pos = target.Transform.position;
            // The height set from the offset is kept, so a moving figure is only tracked
            // horizontally.
            transform.position = new Vector3(pos.x, transform.position.y, pos.z);
        }
    }
}
