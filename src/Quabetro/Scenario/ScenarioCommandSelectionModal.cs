/*
 * Builds a choice dialog from one sheet row. The optional Text cell is the prompt, and each
 * argument cell holds a "message,returnValue" pair that becomes a SelectionButtonParam. The row
 * yields two to six buttons in column order.
 */
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using Utage;

namespace Quabetro.Scenario
{
    public class ScenarioCommandSelectionModal : AdvCommand
    {
        const char SPLIT_ARG_CHAR = ',';

        public string Text { get; private set; }
        public List<SelectionButtonParam> SelectionButtonParams { get; private set; } = new List<SelectionButtonParam>();

        public ScenarioCommandSelectionModal(StringGridRow row) : base(row)
        {
            if (TryParseCell<string>(AdvColumnName.Text, out var outText))
            {
                this.Text = outText;
            }

            var buttonArg1 = ParseCell<string>(AdvColumnName.Arg1);
            // Arg1 and Arg2 are required and must each contain a comma, since index 1 is read. For
            // "Yes,ok" the Message is "Yes" and the ReturnObject is "ok", and in "a,b,c" the "c"
            // is dropped.
            var buttonParams1 = buttonArg1.Split(SPLIT_ARG_CHAR);
            SelectionButtonParams.Add(new SelectionButtonParam
            {
                Message = buttonParams1[0]
                , ReturnObject = buttonParams1[1]
            });

            var buttonArg2 = ParseCell<string>(AdvColumnName.Arg2);
            var buttonParams2 = buttonArg2.Split(SPLIT_ARG_CHAR);
            SelectionButtonParams.Add(new SelectionButtonParam
            {
                Message = buttonParams2[0]
                , ReturnObject = buttonParams2[1]
            });

            var advColumNames = new List<AdvColumnName>()
            {
                AdvColumnName.Arg3
                , AdvColumnName.Arg4
                , AdvColumnName.Arg5
                , AdvColumnName.Arg6
            };
            foreach (var advColumName in advColumNames)
            {
                // Arg3 to Arg6 are optional, and a column that fails to parse is skipped without
                // leaving a gap. With Arg3 filled, Arg4 empty and Arg5 filled, Arg5 becomes the
                // fourth button.
                if (TryParseCell<string>(advColumName, out var buttonArg))
                {
                    var buttonParams = buttonArg.Split(SPLIT_ARG_CHAR);
                    SelectionButtonParams.Add(new SelectionButtonParam
                    {
                        Message = buttonParams[0]
                        , ReturnObject = buttonParams[1]
                    });
                }
            }

        }

        public override void DoCommand(AdvEngine engine)
        {
        }
    }
}
