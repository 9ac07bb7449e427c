using System.Collections.Generic;

/// <summary>
/// A test of EqsMove: scores every item of the query into its TestResults[currentTest]; higher is better.
/// </summary>
public abstract class EnvQueryTest : BehaviorDesigner.Runtime.Tasks.Action
{
    public bool IsActive = true;

    protected FigureAi figureAi_;

    public override void OnAwake()
    {
        // The tree's "InitFigureAi" variable wins, as in ConditionalBase; else the FigureAi of the owner.
        var shared = Owner.GetVariable("InitFigureAi") as SharedFigureAi;
        figureAi_ = shared != null && shared.Value ? shared.Value : GetComponent<FigureAi>();
    }

    public abstract void RunTest(int currentTest, List<EnvQueryItem> envQueryItems);
}
