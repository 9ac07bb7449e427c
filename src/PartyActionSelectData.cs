/*
 * Turns an angle into one of six sector indexes, keeping both the angle and the index.
 */
using Game;

/// <summary>
/// 戦闘中のパーティー制御操作選択プロトコル
/// </summary>
public struct PartyActionSelectData
{
    public int Index;
    public float Angle;
    public PartyActionSelectData(float angle)
    {
        Angle = angle;
        Index = 0;

        // Tests 30, 90, 150, 210, 270 and 330 in turn with width 30; the first match sets Index
        // (150 gives 2), and no match leaves 0.
        var targetAngle = 30f;
        int index = 0;
        while (targetAngle <= 360)
        {
            if (Direction.IsInAngleRange(angle, targetAngle, 30f))
            {
                Index = index;
                return;
            }
            targetAngle += 60f;
            index++;
        }
    }
}
